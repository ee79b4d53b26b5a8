/*
 * Keeps at most one task menu open: Create loads the prefab from Resources and places it under the
 * object named Canvas, and Close destroys it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TaskMenu : MonoBehaviour
{
    private const string _ResourcePath = "Task/TaskMenu";

    private static TaskMenu instance;

    public static void Create()
    {
        if (instance == null)
        {
            instance = Instantiate(Resources.Load<TaskMenu>(_ResourcePath), GameObject.Find("Canvas").transform);
        }
    }

    public void Close()
    {
        if (instance != null)
        {
            Destroy(instance.gameObject);
            // Clearing the static reference lets Create build a fresh menu.
            instance = null;
        }
    }
}
