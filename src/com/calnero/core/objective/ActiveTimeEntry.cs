using System;
using FluxCore.Adaptors;

namespace com.calnero.core.objective
{
    /// <summary>
    /// A timer of TimeManager: the owner's (object name) timer under key runs from beginDate for
    /// durationSeconds of server time. A frozen one does not run: durationSeconds is then what is
    /// left, and it runs on from when its owner binds it again.
    /// </summary>
    public class ActiveTimeEntry
    {
        public string owner { get; set; }
        public string key { get; set; }
        public DateTime beginDate { get; set; }
        public double durationSeconds { get; set; }
        public bool isFrozen { get; set; }

        public DateTime GetEndDate()
        {
            return beginDate.AddSeconds(durationSeconds);
        }

        /// <summary>
        /// Whole seconds left, rounded up; 0 once it ran out.
        /// </summary>
        public int GetSecondsToFinish()
        {
            var seconds = isFrozen ? durationSeconds : (GetEndDate() - Timestamp.GetServerDateTime()).TotalSeconds;
            return Math.Max(0, (int)Math.Ceiling(seconds));
        }
    }
}
