/*
 * One target row in the quit popup. It shows the target icon, a complete or incomplete marker, and
 * current/goal text whose current count is green once reached and red otherwise, e.g. 3/5 with the
 * 3 in red.
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;

public class LevelQuitPopupTargetItem : MonoBehaviour
{
    public Image completeIcon;
    public Image notCompleteIcon;
    public Text remainingGoal;
    public TargetItemViewUI targetView;

    private static readonly string failColor = "#D31111FF";
    private static readonly string successColor = "#289310FF";

    public void Init(TargetModel target)
    {
        targetView.SetDropType(target);
        completeIcon.gameObject.SetActive(target.current >= target.goal);
        notCompleteIcon.gameObject.SetActive(target.current < target.goal);

        if (target.current >= target.goal)
        {
            remainingGoal.text = $"<color={successColor}>{target.current}</color>/{target.goal}";
        }
        else
        {
            remainingGoal.text = $"<color={failColor}>{target.current}</color>/{target.goal}";
        }
    }

    void Update()
    {
        // Pins the world z position to 0 every frame while keeping x and y.
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
    }
}
