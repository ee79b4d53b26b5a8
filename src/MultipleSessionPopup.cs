/*
 * Popup whose outside click quits the application instead of closing it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultipleSessionPopup : BasePopup
{
    public override void OnOutsideClick()
    {
        Application.Quit();
    }
}
