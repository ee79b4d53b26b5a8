using System;

/// <summary>
/// Tracks whether the game server answers; onConnectionLoss fires once when it stops answering.
/// </summary>
public class ServerStatusHandler
{
    public static Action onConnectionLoss;

    /// <summary>
    /// True while the last server call failed to reach it.
    /// </summary>
    public static bool IsConnectionLost { get; private set; }

    public static void ReportUnreachable()
    {
        if (IsConnectionLost)
        {
            return;
        }

        IsConnectionLost = true;
        onConnectionLoss?.Invoke();
    }

    public static void ReportReachable()
    {
        IsConnectionLost = false;
    }
}
