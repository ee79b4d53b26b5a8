using Backend;
using Core.Client;
using UnityEngine;

namespace FluxCore.Adaptors
{
    /// <summary>
    /// The game server's time (UTC). Once FluxManager is ready its client asks the server for the
    /// time, which then runs on with the real time of this run. Until then, and while the server
    /// cannot be reached, the device clock stands in (the server is asked again after a few
    /// seconds).
    /// </summary>
    public static class Timestamp
    {
        private const float RetrySeconds = 5f;

        private static FluxManager _syncedBy;
        private static System.DateTime _serverTime;
        private static float _syncedAt;
        private static float _failedAt = float.MinValue;

        public static System.DateTime GetServerDateTime()
        {
            if (FluxManager.IsManagerActiveAndReady() && FluxManager.Instance != _syncedBy)
            {
                Sync(FluxManager.Instance);
            }

            return _syncedBy != null
                ? _serverTime.AddSeconds(Time.realtimeSinceStartup - _syncedAt)
                : System.DateTime.UtcNow;
        }

        public static long GetServerTimeInSeconds()
        {
            return TimeUtils.DateTimeToSeconds(GetServerDateTime());
        }

        private static void Sync(FluxManager manager)
        {
            if (Time.realtimeSinceStartup - _failedAt < RetrySeconds && Time.realtimeSinceStartup >= _failedAt)
            {
                return;
            }

            try
            {
                _serverTime = manager.client.Send(FluxCoreClients.FluxUserClient, GameServer.Ping);
                _syncedAt = Time.realtimeSinceStartup;
                _syncedBy = manager;
            }
            catch (ApiException)
            {
                _failedAt = Time.realtimeSinceStartup;
            }
        }
    }
}
