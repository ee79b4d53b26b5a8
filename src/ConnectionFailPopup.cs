/*
 * Quits the application when the player clicks outside this popup.
 */
using UnityEngine;


public class ConnectionFailPopup : BasePopup
{
    public override void OnOutsideClick()
    {
        Application.Quit();
    }
}
