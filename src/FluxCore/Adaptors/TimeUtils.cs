using System;

namespace FluxCore.Adaptors
{
    /// <summary>
    /// Conversions between the backend's times (whole seconds since 1970, UTC) and DateTime, and
    /// the clock text of remaining times.
    /// </summary>
    public static class TimeUtils
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static DateTime SecondsToDateTime(long seconds)
        {
            return Epoch.AddSeconds(seconds);
        }

        public static long DateTimeToSeconds(DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - Epoch).TotalSeconds;
        }

        /// <summary>
        /// "mm:ss" below an hour, "h:mm:ss" above; part seconds count as a whole second and a
        /// negative span shows as zero. For example 1199.5 s gives "20:00", 43200 s "12:00:00".
        /// </summary>
        public static string ToClockText(TimeSpan span)
        {
            var seconds = Math.Max(0, (long)Math.Ceiling(span.TotalSeconds));
            var hours = seconds / 3600;
            var minutes = seconds / 60 % 60;
            return hours > 0
                ? string.Format("{0}:{1:00}:{2:00}", hours, minutes, seconds % 60)
                : string.Format("{0:00}:{1:00}", minutes, seconds % 60);
        }
    }
}
