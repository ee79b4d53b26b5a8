/*
 * Popup that opens a prefilled email asking to join testing. The player id, device model and OS
 * are appended to the body, and the popup then closes itself.
 */
using UnityEngine;
using UnityEngine.UI;
using FluxCore;
using Zenject;
using System.Text;
using Core;

public class BecomeTesterPopup : BasePopup
{
    [Inject]
    private FluxManager _fluxManager;

    public BecomeTesterPopup() : base()
    {

    }

    public void OnCloseButtonClicked()
    {
        PopupManager.Hide<BecomeTesterPopup>();
    }

    public void ApplyTester()
    {
        string email = "testers@studio.example";
        string subject = "I want to be tester!";

        string body =
            new StringBuilder()
            .Append("I want to be a tester.")
            .AppendLine().AppendLine()
            .AppendLine("---")
            .Append("PlayerId: ").AppendLine(_fluxManager.GetFluxAppUID())
            .Append("Device: ").AppendLine(SystemInfo.deviceModel.ToString())
            .Append("Os: ").AppendLine(SystemInfo.operatingSystem)
            .ToString();

        string mailto = "mailto:" + email + "?subject=" + EscapeString(subject) + "&body=" + EscapeString(body);
        Application.OpenURL(mailto);

        PopupManager.Hide<BecomeTesterPopup>();
    }

    private string EscapeString(string text)
    {
        // EscapeURL encodes spaces as plus signs, which a mailto body does not read as spaces, so
        // they become %20. A literal plus is already encoded as %2B, so it is not affected.
        return WWW.EscapeURL(text).Replace("+", "%20");
    }
}
