/*
 * Keeps stopwatches in a static dictionary keyed by id and then by subId, with a null subId stored
 * under the empty-string key. StartTimer creates or restarts a timer, EndTimer stamps its end, and
 * GetTimesAsExtra turns the finished ones into milliseconds. The timers last for the whole process
 * until Clear empties them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.calnero.utils
{
    /// <summary>
    /// Named stopwatches on real time (e.g. how long the start took). A timer may have sub timers
    /// (id + subId); GetTimesAsExtra reports finished timers in milliseconds.
    /// </summary>
    public static class TimerHelper
    {
        private class Timer
        {
            public float Start;
            /// <summary>
            /// Null while the timer runs; GetTimesAsExtra skips such timers.
            /// </summary>
            public float? End;
        }

        private static readonly Dictionary<string, Dictionary<string, Timer>> Timers = new Dictionary<string, Dictionary<string, Timer>>();

        public static void StartTimer(string id, string subId = null)
        {
            Dictionary<string, Timer> timers;
            if (!Timers.TryGetValue(id, out timers))
            {
                Timers[id] = timers = new Dictionary<string, Timer>();
            }

            // Starting again replaces the earlier timer, so a restarted timer measures from the
            // new start.
            timers[subId ?? ""] = new Timer { Start = Time.realtimeSinceStartup };
        }

        public static void EndTimer(string id, string subId = null)
        {
            Dictionary<string, Timer> timers;
            Timer timer;
            // Ending a timer that was never started does nothing; ending it twice moves End to the
            // later time.
            if (Timers.TryGetValue(id, out timers) && timers.TryGetValue(subId ?? "", out timer))
            {
                timer.End = Time.realtimeSinceStartup;
            }
        }

        /// <summary>
        /// For each id: its duration in ms, or a dictionary subId -> ms when it has sub timers.
        /// Running timers are left out.
        /// </summary>
        public static Dictionary<string, object> GetTimesAsExtra(List<string> timerIds)
        {
            var result = new Dictionary<string, object>();
            foreach (var id in timerIds)
            {
                Dictionary<string, Timer> timers;
                if (!Timers.TryGetValue(id, out timers))
                {
                    continue;
                }

                Timer main;
                // Only a lone main timer is reported as a plain number; once a sub timer exists,
                // the main one goes into the sub dictionary under the id itself.
                if (timers.Count == 1 && timers.TryGetValue("", out main))
                {
                    if (main.End.HasValue)
                    {
                        result[id] = Milliseconds(main);
                    }

                    continue;
                }

                var subTimes = new Dictionary<string, object>();
                foreach (var sub in timers)
                {
                    if (sub.Value.End.HasValue)
                    {
                        subTimes[sub.Key == "" ? id : sub.Key] = Milliseconds(sub.Value);
                    }
                }

                // An id whose sub timers are all still running still gets an empty dictionary.
                result[id] = subTimes;
            }

            return result;
        }

        public static void Clear()
        {
            Timers.Clear();
        }

        private static long Milliseconds(Timer timer)
        {
            // Truncates toward zero: 1.2346 s gives 1234 ms.
            return (long)((timer.End.Value - timer.Start) * 1000);
        }
    }
}
