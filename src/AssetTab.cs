/*
 * Toggles a tab between a contacts panel and a cookbook panel, one button for each, and clears the
 * asset badge on start.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class AssetTab : BaseTab {

    [Inject] private BadgeManager _badgeManager;
    
    [SerializeField] private ContactsTab ContactsArea;
    [SerializeField] private CookbookTab CookbookArea;

    [SerializeField] private Button ContactButton = null;
    [SerializeField] private Button CookbookButton = null;

    /// <summary>
    /// Runs in the editor when the component is loaded or edited, leaving contacts as the default
    /// visible panel.
    /// </summary>
    private void OnValidate()
    {
        ContactsArea.gameObject.SetActive(true);
        CookbookArea.gameObject.SetActive(false);
    }

    void Start()
    {
        CookbookButton.onClick.AddListener(() => ChangeActiveTab(true));
        ContactButton.onClick.AddListener(() => ChangeActiveTab(false));

        _badgeManager.ClearBadge("taskpopup.asset");
    }

    /// <summary>
    /// Passing true shows the cookbook and hides contacts; false does the reverse.
    /// </summary>
    public void ChangeActiveTab(bool toCookbook)
    {
        CookbookArea.gameObject.SetActive(toCookbook);
        ContactsArea.gameObject.SetActive(!toCookbook);
    }
}
