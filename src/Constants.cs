/// <summary>
/// Shared game constants: where atlases load from, the Facebook avatar size, character template
/// names, local notification ids, push and store setup keys, and the string keys for timing
/// measurements. All members are compile-time values, so code that reads them gets the literal
/// itself.
/// </summary>
public enum AtlasLoadSource
{
    /// <summary>
    /// Invalid is 0, so a new or unset AtlasLoadSource field reads as Invalid until it is assigned.
    /// </summary>
    Invalid,
    Resources,
    AssetBundles
}

public static class Constants
{
    public const int FacebookAvatarSize = 130;

    public const string CharacterTemplateMeg = "Meg";
    public const string CharacterTemplateBruno = "Bruno";
    public const string CharacterTemplateJanet = "Janet";

    /// <summary>
    /// Periodic reminders take ids 1 and 2, while every other notification sits from 1000 up, so
    /// the two groups never share an id.
    /// </summary>
    public const int NotificationIdPeriodicDay3 = 1;
    public const int NotificationIdPeriodicDay7 = 2;
    public const int NotificationIdCheat = 1000;
    public const int NotificationIdLifeFull = 1001;
    public const int NotificationIdSpinReady = 1002;
    public const int NotificationIdSpinForgotten = 1003;
    public const int NotificationIdSpecialOfferReminder = 1004;

    public const string FluxPlayerPushEnableKey = "playerPushEnabled";
    public const string OneSignalAppId = "YOUR_ONESIGNAL_APP_ID";
    public const string GoogleProjectNumber = "YOUR_GOOGLE_PROJECT_NUMBER";

    /// <summary>
    /// Timer keys are plain strings, so two constants with the same text would name one timer.
    /// </summary>
    public const string TimerKeyFluxInit = "FluxInit";
    public const string TimerKeyDataInit = "DataInit";
    public const string TimerKeyTotalDuration = "TotalDuration";
    public const string TimerKeyPrepareParameters = "PrepareParameters";
    public const string TimerKeyPrepareInjection = "PrepareInjection";
    public const string TimerKeyPauseDuration = "PauseDuration";
    public const string TimerKeyAreaLoad = "AreaLoad";
    /// <summary>
    /// TimerSubKey values name a step filed under a TimerKey, such as GetCompleted under AreaLoad.
    /// </summary>
    public const string TimerSubKeyAreaGetCompleted = "GetCompleted";
    public const string TimerKeyAreaInstantiate = "Instantiate";
    public const string TimerKeyAreaLoadLocator = "LoadLocator";
    public const string TimerSubKeyAreaProcess = "Process";
    public const string TimerSubKeyAreaTintColor = "TintColor";
    public const string TimerKeyComposeGraph = "ExtendedQuest_ComposeGraph";
    public const string TimerKeyMainScene = "MainScene";
    public const string TimerSubKeyMainSceneLoad = "LoadScene";
    public const string TimerSubKeyMainSceneActivate = "ActivateScene";
    public const string TimerSubKeyMainSceneWait = "WaitReady";
}
