// Stand-in for Fabric Crashlytics and Answers: keeps what they are given in memory (nothing leaves
// the machine)
using System;
using System.Collections.Generic;

namespace Fabric.Crashlytics
{
    public class Crashlytics
    {
        // Crashlytics keeps a rolling log; this keeps the last entries. Not written to Debug.Log:
        // the game forwards every app log to Crashlytics.Log.
        internal const int MaxLogLines = 500;
        internal static readonly List<string> LogLines = new List<string>();
        /// <summary>
        /// The keys set, as the crash report would carry them (read by the tests).
        /// </summary>
        public static readonly Dictionary<string, string> Keys = new Dictionary<string, string>();
        internal static string UserIdentifier;

        public static void Log(string message)
        {
            lock (LogLines)
            {
                LogLines.Add(message);
                if (LogLines.Count > MaxLogLines) LogLines.RemoveAt(0);
            }
        }

        public static void SetKeyValue(string key, string value) { lock (Keys) Keys[key] = value; }

        public static void SetUserIdentifier(string identifier) { UserIdentifier = identifier; }

        /// <summary>
        /// Forces a crash: throws, as the native crash would end the running code.
        /// </summary>
        public static void Crash()
        {
            throw new InvalidOperationException("Crashlytics.Crash(): forced crash");
        }
    }
}

namespace Fabric.Answers
{
    public class Answers
    {
        /// <summary>
        /// The events logged, oldest first (read by the tests).
        /// </summary>
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events =
            new List<KeyValuePair<string, Dictionary<string, object>>>();

        private static void Record(string name, Dictionary<string, object> attributes)
        {
            lock (Events) Events.Add(new KeyValuePair<string, Dictionary<string, object>>(name, attributes));
        }

        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
        {
            Record(eventName, customAttributes != null ? new Dictionary<string, object>(customAttributes) : new Dictionary<string, object>());
        }

        public static void LogPurchase(decimal? price = null, string currency = null, bool? success = null, string itemName = null,
            string itemType = null, string itemId = null, Dictionary<string, object> customAttributes = null)
        {
            var attributes = customAttributes != null ? new Dictionary<string, object>(customAttributes) : new Dictionary<string, object>();
            attributes["price"] = price; attributes["currency"] = currency; attributes["success"] = success;
            attributes["itemName"] = itemName; attributes["itemType"] = itemType; attributes["itemId"] = itemId;
            Record("Purchase", attributes);
        }
    }
}
