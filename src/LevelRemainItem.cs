/*
 * Shows a target's progress as current/goal with the success or fail icon. Example: current 7,
 * goal 10 fails, so the fail icon shows and 7 is wrapped in the fail color tag.
 */
using UnityEngine;
using UnityEngine.UI;
using Match3;

public class LevelRemainItem : MonoBehaviour
{
    public GameObject successIcon;
    public GameObject failIcon;
    public Text text;

    static readonly string failColor = "#D31111FF";
    static readonly string successColor = "#289310FF";

    public void Init(TargetModel targetModel)
    {
        successIcon.SetActive(targetModel.current >= targetModel.goal);
        failIcon.SetActive(targetModel.current < targetModel.goal);

        if (targetModel.current >= targetModel.goal)
        {
            text.text = $"<color={successColor}>{targetModel.current}</color>/{targetModel.goal}";
        }
        else
        {
            text.text = $"<color={failColor}>{targetModel.current}</color>/{targetModel.goal}";
        }
    }
}
