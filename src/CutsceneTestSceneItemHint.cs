/*
 * Shows the details of the item last interacted with in a small panel. Clicking the panel's button
 * moves it between a lowered and a raised position. It listens to the item interaction manager's
 * signal from Start until OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using com.calnero.puzzlecafe;

public class CutsceneTestSceneItemHint : MonoBehaviour
{
    [Inject]
    ItemInteractionManager _itemInteractionManager;

    [SerializeField]
    private Text Id;
    [SerializeField]
    private Text Name;
    [SerializeField]
    private Text TemplateName;
    [SerializeField]
    private Text Price;
    [SerializeField]
    private Text AreaId;
    [SerializeField]
    private Text Skinable;
    [SerializeField]
    private Button Button;
    [SerializeField]
    private ItemData ItemData;


    /// <summary>
    /// Hides the inherited transform with the RectTransform set in Start, so the position code can
    /// use anchoredPosition.
    /// </summary>
    new RectTransform transform;
    bool _visible;

    void Start()
    {
        transform = base.transform as RectTransform;
        transform.anchoredPosition = new Vector3(-130f, 30f, 0);
        Button.onClick.AddListener(Show);
        _itemInteractionManager.interactionSignal += OnClick;
    }

    private void Show()
    {
        // Each click flips the state: the first click raises the panel to y 300, and the second
        // returns it to y 30.
        _visible = !_visible;

        if (_visible)
        {
            transform.anchoredPosition = new Vector3(-130f, 300f, 0);
        }
        else
        {
            transform.anchoredPosition = new Vector3(-130f, 30f, 0);
        }


    }

    private void OnClick( ItemInteractionData interactionData)
    {
        ItemData = interactionData.itemRegister.mainController.GetItemData();

        // When the clicked item has no data, the labels keep the previous item's values.
        if (ItemData != null)
        {

        
        Id.text = "Id:" + ItemData.id;
        Name.text = "Name:" + ItemData.name;
        TemplateName.text = "TemplateName:" + ItemData.templateName;
        Price.text = "Price:" + ItemData.price;
        AreaId.text = "AreaId:" + ItemData.areaId;
        Skinable.text = "Skinable:" + ItemData.skinnable;
        }
    }

    private void OnDestroy()
    {
        _itemInteractionManager.interactionSignal -= OnClick;
    }
}
