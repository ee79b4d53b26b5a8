/*
 * Cutscene command that completes as soon as it starts. Its Start calls only base.Start and
 * Complete, so it never blocks the cutscene.
 */
using Zenject;

[System.Obsolete("StartFoodUnlockProcess yapıyor artık bunun işini. Data'dan silindiğinde class da silinebilir.")]
public class FoodUnlock : CutsceneCommand
{
    public string foodId;
    [Inject] private FoodManager foodManager;

    public override void Start()
    {
        base.Start();
        Complete();
    }

    public override void ProcessCommandData()
    {
      
    }

    public void ExecuteInstant()
    {
      
    }
}
