using com.calnero.quests;
using UnityEngine;
using UnityEngine.UI;

public class NewQuestIcon : MonoBehaviour, IQuestSubscriber
{
    public Image image;
    
    void Start()
    {
        // Sets the badge once before subscribing so it is right before the first refresh; the
        // quest argument is ignored.
        QuestRefreshed(null);
        Subscribe();
    }
    
    void OnDestroy()
    {
        CancelSubscription();
    }
    
    public void CancelSubscription()
    {
        QuestManager.Instance.RemoveDelegate(this);
    }

    public void QuestRefreshed(ActiveQuest quest)
    {
        if(QuestManager.Instance.GetNewQuestIds().Count > 0)
        {
            BadgeManager.Instance.AddBadge("taskpopup.todo");
        }else
        {
            BadgeManager.Instance.ClearBadge("taskpopup.todo");
        }
    }

    public void Subscribe()
    {
        QuestManager.Instance.AddDelegate(this);
    }
   
}
