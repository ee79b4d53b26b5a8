/*
 * Popup that quits the application when its outside-click handler runs.
 */
using UnityEngine;

public class NoConnectionPopup : BasePopup
{
    public override void OnOutsideClick()
    {
        Application.Quit();
    }
}
