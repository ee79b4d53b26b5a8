using System;
using Backend;
using FluxCore;

/// <summary>
/// The user's session on the server. Starting one replaces the user's previous session; when the
/// server says another session started after ours, onMultipleSession fires (once).
/// </summary>
public class FluxSessionManager
{
    public static Action onMultipleSession;

    public static string SessionId { get; private set; }

    private static bool _replaced;

    public static void StartSession(FluxCoreClient client, string userId)
    {
        SessionId = client.Send(FluxCoreClients.FluxUserClient, () => GameServer.StartSession(userId));
        _replaced = false;
    }

    /// <summary>
    /// Forgets the session (the player goes on without the server, or the app ends).
    /// </summary>
    public static void EndSession()
    {
        SessionId = null;
        _replaced = false;
    }

    /// <summary>
    /// Asks the server whether our session is still the user's current one.
    /// </summary>
    public static void CheckSession(FluxCoreClient client, string userId)
    {
        if (SessionId != null && !client.Send(FluxCoreClients.FluxUserClient, () => GameServer.IsCurrentSession(userId, SessionId)))
        {
            ReportReplaced();
        }
    }

    public static void ReportReplaced()
    {
        if (_replaced)
        {
            return;
        }

        _replaced = true;
        LogManager.sendLogWarningEvent("Another session of this user started", LogPriority.High, nameof(FluxSessionManager), nameof(ReportReplaced));
        onMultipleSession?.Invoke();
    }
}
