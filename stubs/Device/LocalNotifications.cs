// Stand-in for the device's local notifications: the scheduled ones (id, title, body, fire time),
// kept in a file in the app's data folder as a device keeps them across restarts (in memory while
// that file cannot be written: a full disk)
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Device
{
    public class ScheduledNotification
    {
        public int Id;
        public string Title;
        public string Body;
        public DateTime FireTime;
    }

    /// <summary>
    /// The device shows nothing: it keeps what was scheduled until it is cancelled.
    /// </summary>
    public static class LocalNotifications
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "LocalNotifications.json");

        /// <summary>
        /// Per file that could not be written (a full disk): the scheduled ones, kept in memory.
        /// </summary>
        static readonly Dictionary<string, List<ScheduledNotification>> Unwritten = new Dictionary<string, List<ScheduledNotification>>();

        public static List<ScheduledNotification> Scheduled =>
            Unwritten.TryGetValue(FilePath, out var kept) ? new List<ScheduledNotification>(kept) :
            File.Exists(FilePath) ? JsonConvert.DeserializeObject<List<ScheduledNotification>>(File.ReadAllText(FilePath)) : new List<ScheduledNotification>();

        public static void Schedule(int id, string title, string body, int delaySeconds)
        {
            var list = Scheduled;
            list.Add(new ScheduledNotification { Id = id, Title = title, Body = body, FireTime = DateTime.UtcNow.AddSeconds(delaySeconds) });
            Write(list);
        }

        public static void Cancel(int id)
        {
            var list = Scheduled;
            list.RemoveAll(n => n.Id == id);
            Write(list);
        }

        public static void CancelAll() => Write(new List<ScheduledNotification>());

        static void Write(List<ScheduledNotification> list)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(list));
                Unwritten.Remove(FilePath);
            }
            catch (IOException)
            {
                if (File.Exists(FilePath)) File.Delete(FilePath);
                Unwritten[FilePath] = list;
            }
        }
    }
}
