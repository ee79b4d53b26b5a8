/*
 * Unlocks a food item by id. Start opens the tasks popup on the asset tab and unlocks with true
 * once the popup calls back; ExecuteInstant unlocks with false and shows nothing.
 */
using Zenject;

public class StartFoodUnlockProcess : CutsceneCommand, IExecuteOnStartup
{
    [Inject]
    private PopupManager _popupManager;

    [Inject]
    private FoodManager _foodManager;

    public string _foodId;
    
    public override void Start()
    {
        base.Start();
        _popupManager.Show<TasksPopup>(new TasksPopupData("TasksPopup", "AssetTab", _foodId, () =>
        {
            _foodManager.AddTaskUnlockedFood(_foodId, true);
            Complete();
        }));
    }

    public void ExecuteInstant()
    {
        _foodManager.AddTaskUnlockedFood(_foodId, false);
    }

    public override void ProcessCommandData()
    {
        _foodId = commandData.GetParam("FoodId");
    }
}
