// Stand-in for the device's local notifications: the scheduled ones (id, title, body, fire time), kept in a file in the app's data folder as a device keeps them across restarts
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

        public static List<ScheduledNotification> Scheduled =>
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
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(list));
        }
    }
}
