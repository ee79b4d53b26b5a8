/*
 * Load reads the record under the syncer key and keeps its data only when its period equals the
 * one from the current server time. It then starts the WatchPeriod coroutine on the owner, once.
 * SetData and the watcher both store data through Write, which saves the in-memory data with the
 * in-memory period. Every server call goes through FluxManager's client on the social channel and
 * may throw ApiException. A SetData before any Load stores period 0.
 */
using System;
using System.Collections;
using Backend;
using Core.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace FluxCore.Social
{
    /// <summary>
    /// Counters that start again every periodSeconds of server time (periods counted from 1970):
    /// their data is kept in the player's temporary server data under syncerKey together with its
    /// period. Data of an earlier period loads as new; while the owner lives, a new period calls
    /// onPeriodReset and saves the data it left.
    /// </summary>
    public class TmpCounterHelper
    {
        /// <summary>
        /// Real-time seconds between checks, so a new period is noticed up to about ten seconds
        /// late.
        /// </summary>
        private const float CheckPeriod = 10f;

        private class Record
        {
            public long Period;
            public JToken Data;
        }

        private readonly MonoBehaviour _owner;
        private readonly int _periodSeconds;
        private readonly string _syncerKey;
        private readonly Action _onPeriodReset;
        /// <summary>
        /// With periodSeconds 3600 and a server time of 7300 seconds, the period is 7300 / 3600 =
        /// 2.
        /// </summary>
        private long _period;
        private object _data;
        private Coroutine _watch;

        public TmpCounterHelper(MonoBehaviour owner, int periodSeconds, string syncerKey, Action onPeriodReset)
        {
            _owner = owner;
            _periodSeconds = periodSeconds;
            _syncerKey = syncerKey;
            _onPeriodReset = onPeriodReset;
        }

        public void Load<T>(Action<T> onLoaded, Action<ApiException> onError) where T : new()
        {
            T data;
            try
            {
                // A missing record (null) loads as new T().
                var json = Send(() => GameServer.GetTmpData(UserId, _syncerKey));
                var record = json == null ? null : JsonConvert.DeserializeObject<Record>(json);
                _period = CurrentPeriod();
                // A record from period 5 read in period 6 is dropped, and new T() is used instead.
                data = record != null && record.Period == _period && record.Data != null ? record.Data.ToObject<T>() : new T();
            }
            catch (ApiException e)
            {
                // On failure the held data stays as it was, no watcher starts and onLoaded is not
                // called.
                onError?.Invoke(e);
                return;
            }

            _data = data;
            if (_watch == null)
            {
                // Later Loads reuse the running watcher, which lives only as long as the owner
                // runs it.
                _watch = _owner.StartCoroutine(WatchPeriod());
            }

            onLoaded?.Invoke(data);
        }

        /// <summary>
        /// Saves data as this period's; onComplete gets the data once the server has it.
        /// </summary>
        public void SetData(object data, Action<object> onComplete)
        {
            // The data is held before writing, so even after a failed write the next period's
            // Write sends it.
            _data = data;
            try
            {
                Write();
            }
            catch (ApiException e)
            {
                LogManager.sendLogWarningEvent(_syncerKey + " not saved: " + e.Message, LogPriority.High, nameof(TmpCounterHelper), nameof(SetData));
                return;
            }

            // onComplete runs only after a successful write, with the object passed in.
            onComplete?.Invoke(data);
        }

        private IEnumerator WatchPeriod()
        {
            while (true)
            {
                yield return new WaitForSecondsRealtime(CheckPeriod);
                try
                {
                    var period = CurrentPeriod();
                    // Any change counts, not only a step forward.
                    if (period != _period)
                    {
                        // The period is advanced before the callback, so a SetData inside it saves
                        // under the new period.
                        _period = period;
                        _onPeriodReset?.Invoke();
                        // If this write fails, it is not retried until the next period or a
                        // SetData, because _period has already moved on.
                        Write();
                    }
                }
                catch (ApiException e)
                {
                    // The error is logged and the loop keeps checking.
                    LogManager.sendLogWarningEvent("Server time not read: " + e.Message, LogPriority.Standard, nameof(TmpCounterHelper), nameof(WatchPeriod));
                }
            }
        }

        private void Write()
        {
            // Null data is saved as a null Data, which loads back as new T().
            var json = JsonConvert.SerializeObject(new Record { Period = _period, Data = _data == null ? null : JToken.FromObject(_data) });
            Send(() => GameServer.SetTmpData(UserId, _syncerKey, json));
        }

        private long CurrentPeriod()
        {
            // Whole periods since time 0 of the server clock, by integer division.
            return GameServer.ToSeconds(Send(() => GameServer.Ping())) / _periodSeconds;
        }

        private static string UserId => SingletonComponent<FluxManager>.Instance.GetFluxAppUID();

        private static T Send<T>(Func<T> request)
        {
            return SingletonComponent<FluxManager>.Instance.client.Send(FluxCoreClients.FluxSocialClient, request);
        }

        private static void Send(Action request)
        {
            SingletonComponent<FluxManager>.Instance.client.Send(FluxCoreClients.FluxSocialClient, request);
        }
    }
}
