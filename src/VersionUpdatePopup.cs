/*
 * Wires the update button so that a click logs action 10150 through the injected LogManager and
 * then opens the store link.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class VersionUpdatePopup : MonoBehaviour {
    [Inject]
    private LogManager _logManager;

    [SerializeField]
    protected Button UpdateButton;

    protected void Start()
    {
        UpdateButton.onClick.AddListener(OnUpdateClicked);
    }

    private void OnUpdateClicked()
    {
        _logManager.logAction(10150, 0);
        StoreHelper.OpenStoreLink();
    }
}
