/*
 * Cheat that schedules one notification through the notification manager, built from its delay,
 * title and body arguments.
 */
using System;


using com.calnero.managers.cheatManager;
using com.calnero.notification;

using Zenject;

public class CheatNotification : BaseCheat
{
	#region Zenject
	[Inject] private NotificationManager _notificationManager;
	#endregion

	#region Public Methods
	public override void ApplyCheat()
	{
		// Returns without error while the manager is not ready.
		if (!_notificationManager.IsReady())
		{
			return;
		}
		int? delay = CheatArgumentHelper.GetIntArgument(this, "delay");
		string title = CheatArgumentHelper.GetStringArgument(this, "title");
		string body = CheatArgumentHelper.GetStringArgument(this, "body");
		// A missing or non-positive delay, or an empty title or body, throws instead of
		// scheduling.
		if ((delay == null) || delay.Value <= 0 || string.IsNullOrEmpty(body) || string.IsNullOrEmpty(title))
		{
			throw new ArgumentException("Parameters is not correct");
		}
		_notificationManager.AddNotification(new NotificationDataCheat(title, body, delay.Value));
	}

	public override void Prepare()
	{
		CheatArgumentHelper.SetIntArgument(this, "delay", 5);
		CheatArgumentHelper.SetStringArgument(this, "title", "Notification Title");
		CheatArgumentHelper.SetStringArgument(this, "body", "Notification Text");
	}
	#endregion
}
