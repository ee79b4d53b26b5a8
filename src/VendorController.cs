using System;
using FluxCore;

/// <summary>
/// Hands the vendor connections started by the game to its IVendorHandler. autoConnect: linked
/// accounts log in again at start (SocialApiManager).
/// </summary>
public class VendorController
{
    public IVendorHandler Handler { get; private set; }
    public bool AutoConnect { get; private set; }

    public VendorController(IVendorHandler handler, bool autoConnect)
    {
        Handler = handler;
        AutoConnect = autoConnect;
    }

    /// <summary>
    /// Connects vendor through the controller added to SocialApiManager; onComplete runs after the
    /// result is shown.
    /// </summary>
    public static void StartVendorConnection(VendorType vendor, bool force, Action onComplete)
    {
        var manager = SocialApiManager.Instance;
        if (manager.Controller == null)
        {
            LogManager.sendLogErrorEvent("No vendor controller added", LogPriority.High, nameof(VendorController), nameof(StartVendorConnection));
            return;
        }

        manager.Controller.Handler.setOnComplete(onComplete);
        manager.Login(vendor, force, manager.Controller.Handler);
    }
}
