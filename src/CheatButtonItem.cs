/*
 * List entry for one cheat: it shows the cheat's name and, when clicked, hands that cheat to the
 * shared CheatView.
 */
using com.calnero.managers.cheatManager;
using UnityEngine;
using UnityEngine.UI;

public class CheatButtonItem : MonoBehaviour
{
    [SerializeField]
    private Text Label;

    [SerializeField]
    private Button Button;

    private BaseCheat _cheatInstance;

    private CheatView _cheatViewer;

    public void SetCheat(BaseCheat cheatInstance, CheatView cheatViewer)
    {
        _cheatInstance = cheatInstance;
        _cheatViewer = cheatViewer;
        Label.text = cheatInstance.GetCheatName();
        // Clearing listeners first keeps a reused item from also invoking the handler of a cheat
        // it showed earlier.
        Button.onClick.RemoveAllListeners();
        Button.onClick.AddListener(OnCheatSelected);
    }

    private void OnCheatSelected()
    {
        Debug.Log("active cheat changed " + Label.text);
        _cheatViewer.SetCheat(_cheatInstance);
    }
}
