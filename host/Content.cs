using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>Prefab content the popups cannot do without (the rest of each popup prefab is the engine's placeholders).</summary>
    public static class Content
    {
        /// <summary>The tasks popup with its "TasksTab" tab, whose rows are TaskItems.</summary>
        public static void TasksPopup(BasePopup popup)
        {
            var tab = EngineLoop.CreatePrefab("TasksTab", typeof(TasksTab)).GetComponent<TasksTab>();
            tab.transform.SetParent(popup.transform, false);
            Project.Set(popup, "Tabs", new List<BaseTab> { tab });
            Project.Set(tab, "TasksPopup", popup);
            var content = new GameObject("Content", typeof(RectTransform));
            content.transform.SetParent(tab.transform, false);
            var scroller = tab.gameObject.AddComponent<ScrollRect>();
            scroller.content = (RectTransform)content.transform;
            Project.Set(tab, "TaskScroller", scroller);
            Project.Set(tab, "TaskItemPrefab", Project.Prefab("TaskItem", typeof(TaskItem)).GetComponent<TaskItem>());
        }
    }
}
