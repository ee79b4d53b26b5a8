/*
 * Cheat for the spin feature. Prepare copies the current interval, reminder time and remaining
 * time into arguments and adds two buttons. One deletes the time entry, opens the spin popup and
 * hides the cheat popup; the other only deletes the time entry. ApplyCheat writes the three edited
 * values back.
 */
using com.calnero.managers;
using com.calnero.managers.cheatManager;
using com.calnero.managers.puzzleManager;
using com.calnero.managers.sceneManager;
using UnityEngine;
using Zenject;

public class CheatSpin : BaseCheat
{
    [Inject]
    private PopupManager _popupManager;

    [Inject]
    private SpinManager _spinManager;

    [Inject]
    private SpinNotificationSetter _spinNotificationSetter;

    public override void ApplyCheat()
    {
        _spinManager.SetTimeInterval(this.GetIntArgument("TimeIntervalAsSeconds").Value);
        _spinNotificationSetter.SetReminderTime(this.GetIntArgument("ReminderNotificationTime").Value);
        _spinManager.SetRemainingTime(this.GetFloatArgument("RemainingTime").Value);
    }

    public override void Prepare()
    {
        this.SetButtonArgument("Force Open", () =>
        {
            this._spinManager.DeleteTimeEntry();
            this._popupManager.Show<SpinPopup>();
            this._popupManager.Hide<CheatPopup>();
        });
        this.SetButtonArgument("Reset Time", () =>
        {
            this._spinManager.DeleteTimeEntry();
        });
        this.SetIntArgument("TimeIntervalAsSeconds", _spinManager.GetTimeInterval());
        this.SetIntArgument("ReminderNotificationTime", _spinNotificationSetter.GetReminderInterval());
        // The remaining time is cast to float to fit a float argument.
        this.SetFloatArgument("RemainingTime", (float)_spinManager.GetRemainingTime());
    }
}
