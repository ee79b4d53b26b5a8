using System;

namespace com.calnero.utils
{
    public static class Utils
    {
        /// <summary>
        /// Escapes a value for use inside a URL query (spaces become %20).
        /// </summary>
        public static string EscapeURL(string url)
        {
            return Uri.EscapeDataString(url ?? string.Empty);
        }

        public static T GetRandomEnum<T>() where T : struct
        {
            var values = Enum.GetValues(typeof(T));
            return (T)values.GetValue(UnityEngine.Random.Range(0, values.Length));
        }
    }
}
