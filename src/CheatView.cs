/*
 * Builds a debug panel for one cheat. SetCheat injects the cheat's dependencies from the scene's
 * Zenject container, prepares the cheat, and then rebuilds one row per argument by matching each
 * argument's type to a prefab. The apply button runs the cheat, shows any exception in an error
 * popup, and then lets the exception propagate.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using System.Collections.Generic;
using com.calnero.managers.cheatManager;

public class CheatView : MonoBehaviour
{
    [Inject]
    private PopupManager _popupManager;
    
    [SerializeField] private Text CheatName;
    [SerializeField] private Transform ArgumentParent;
    [SerializeField] private Button ApplyButton;
    [SerializeField] private CheatArgumentViewInt ArgumentIntPrefab;
    [SerializeField] private CheatArgumentViewFloat ArgumentFloatPrefab;
    [SerializeField] private CheatArgumentViewString ArgumentStringPrefab;
    [SerializeField] private CheatArgumentViewBool ArgumentBoolPrefab;
    [SerializeField] private CheatArgumentViewButton ButtonPrefab;
    [SerializeField] private CheatArgumentViewDropdown DropdownPrefab;
    [SerializeField] private CheatArgumentViewInfo InfoPrefab;


    private Dictionary<string, CheatArgumentViewInputField> _argumentInputFields = new Dictionary<string, CheatArgumentViewInputField>();
    
    private BaseCheat _cheatInstance;
    private SceneContext _currentContext;

    public void Start()
    {
        // SetCheat uses this context, so it depends on Start having run first.
        _currentContext = FindObjectOfType<SceneContext>();
    }

    public void SetCheat(BaseCheat cheat)
    {
        _cheatInstance = cheat;
        CheatName.text = cheat.GetCheatName();

        // Old listeners are removed first so that each click applies the cheat once when the view
        // is reused for another cheat.
        ApplyButton.onClick.RemoveAllListeners();
        ApplyButton.onClick.AddListener(OnApplyCheatClicked);

        // Injection happens before Prepare so that the cheat's injected fields are already set
        // when Prepare runs.
        _currentContext.Container.Inject(_cheatInstance);
        _cheatInstance.Prepare();

        _argumentInputFields.Clear();

        // Unity's Destroy takes effect at the end of the frame, so the old rows remain alongside
        // the new ones until then.
        foreach (Transform child in ArgumentParent)
        {
            Destroy(child.gameObject);
        }

        // The first matching type wins, and a value of none of these types gets no row.
        foreach (KeyValuePair<string, object> keyValuePair in _cheatInstance.argumentDictionary)
        {
            if (keyValuePair.Value is CheatArgumentInt)
            {
                CheatArgumentViewInt cheatArgumentViewGO = Instantiate(ArgumentIntPrefab, ArgumentParent);
                cheatArgumentViewGO.SetTarget(keyValuePair.Value as CheatArgumentInt);
            }
            else if (keyValuePair.Value is CheatArgumentFloat)
            {
                CheatArgumentViewFloat cheatArgumentViewGO = Instantiate(ArgumentFloatPrefab, ArgumentParent);
                cheatArgumentViewGO.SetTarget(keyValuePair.Value as CheatArgumentFloat);
            }
            else if (keyValuePair.Value is CheatArgumentString)
            {
                CheatArgumentViewString cheatArgumentViewGO = Instantiate(ArgumentStringPrefab, ArgumentParent);
                cheatArgumentViewGO.SetTarget(keyValuePair.Value as CheatArgumentString);
            }
            else if (keyValuePair.Value is CheatArgumentBool)
            {
                CheatArgumentViewBool cheatArgumentViewGO = Instantiate(ArgumentBoolPrefab, ArgumentParent);
                cheatArgumentViewGO.SetTarget(keyValuePair.Value as CheatArgumentBool);
            }
            else if (keyValuePair.Value is CheatArgumentDropdown)
            {
                CheatArgumentViewDropdown cheatArgumentViewGO = Instantiate(DropdownPrefab, ArgumentParent);
                cheatArgumentViewGO.SetTarget(keyValuePair.Value as CheatArgumentDropdown);
            }
            else if (keyValuePair.Value is CheatArgumentButton)
            {
                // Button arguments use the dictionary key as their label and take the argument's
                // callback directly, with no SetTarget call.
                CheatArgumentViewButton cheatArgumentViewGO = Instantiate(ButtonPrefab, ArgumentParent);
                CheatArgumentButton cheatArgument = keyValuePair.Value as CheatArgumentButton;
                cheatArgumentViewGO.SetLabel(keyValuePair.Key);
                cheatArgumentViewGO.SetButtonCallback(cheatArgument.Callback);
            }
            else if (keyValuePair.Value is CheatArgumentInfo)
            {
                CheatArgumentViewInfo cheatArgumentViewGO = Instantiate(InfoPrefab, ArgumentParent);
                cheatArgumentViewGO.SetTarget(keyValuePair.Value as CheatArgumentInfo);
            }
        }
    }

    private void OnApplyCheatClicked()
    {
        try
        {
            _cheatInstance.ApplyCheat();
        }
        catch (System.Exception e)
        {
            // The popup shows the exception message under a "Cheat Error" title, and its accept
            // callback is empty.
            _popupManager.Show<ConfirmationPopup>(new ConfirmationPopupData("ConfirmationPopup", "Cheat Error", e.Message, null, AcceptCallback:() =>
            {
                
            }, AcceptText:"Ok"));
            // The exception is rethrown after the popup is shown, so it still reaches Unity's log
            // with its original stack trace.
            throw;
        }
    }
}
