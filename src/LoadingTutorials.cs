/*
 * Shows either a random tutorial panel or the logo on the loading screen. Awake picks one child
 * tutorial area and gives it a random drop sprite; SetMode has to run before Start, which shows
 * the chosen area and hides the logo in tutorial mode, or the reverse.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingTutorials : MonoBehaviour
{
    [SerializeField]
    private Image Logo;
    [SerializeField]
    private List<Sprite> DropSprites;
    [SerializeField]
    private List<LoadingTutorialArea> TutorialAreas;
    private LoadingTutorialArea _selected;
    private bool _isTutorial;


    /// <summary>
    /// Refills the list from the children, inactive ones included, whenever the component is
    /// edited.
    /// </summary>
    private void OnValidate()
    {
        this.TutorialAreas = new List<LoadingTutorialArea>(this.GetComponentsInChildren<LoadingTutorialArea>(true));
    }


    private void Awake()
    {
        this._selected = this.TutorialAreas.GetRandomElement();
        this._selected.SetSprites(this.DropSprites.GetRandomElement());
    }


    public void SetMode(bool isTutorial)
    {
        this._isTutorial = isTutorial;
    }


    public void Start()
    {
        this._selected.gameObject.SetActive(this._isTutorial);
        this.Logo.enabled = !this._isTutorial;
    }
}
