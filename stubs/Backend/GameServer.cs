// Stand-in for the game's backend server: users and devices, saved data sections (a new user's from
// new_user.json), settings, logs, inboxes, temporary key/value data, sessions and server time, in a
// folder on this machine
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Backend
{
    /// <summary>
    /// A failed server call. Code 0: the server was not reached; 404 unknown user; 409 revision
    /// conflict; 401 session replaced.
    /// </summary>
    public class ServerException : Exception
    {
        public readonly int Code;

        public ServerException(int code, string message) : base(message)
        {
            Code = code;
        }
    }

    public class ServerUser
    {
        public string Id;
        public string TestGroup;
        public bool Staff;
        public long Created;
        public string SessionId;
    }

    public class ServerSection
    {
        public int Revision;
        public string Json;
    }

    public class ServerMessage
    {
        public string Id;
        public string SenderId;
        public string ReceiverId;
        public string Body;
        public long Sent;
    }

    /// <summary>
    /// The server. Its folder is the environment variable GAME_BACKEND_PATH, else "backend" inside
    /// Application.persistentDataPath (so each data path has its own server). What one run saves,
    /// the next one reads. Every call fails with code 0 while the folder holds a file named
    /// "offline".
    /// </summary>
    public static class GameServer
    {
        public const string FolderVariable = "GAME_BACKEND_PATH";
        private static readonly string[] TestGroups = { "A", "B", "C", "D" };

        public static string Folder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable(FolderVariable);
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Application.persistentDataPath, "backend");
                }

                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>
        /// False makes every call fail as if the network were down (kept in the folder).
        /// </summary>
        public static bool Reachable
        {
            get => !File.Exists(Path.Combine(Folder, "offline"));
            set
            {
                var marker = Path.Combine(Folder, "offline");
                if (value) File.Delete(marker);
                else File.WriteAllText(marker, "");
            }
        }

        /// <summary>
        /// Server time (UTC): the system clock plus the offset set with SetTimeOffset.
        /// </summary>
        public static DateTime Now => DateTime.UtcNow.AddSeconds(Read<double>(Path.Combine(Folder, "clock.json")));

        public static void SetTimeOffset(TimeSpan offset) => Write(Path.Combine(Folder, "clock.json"), offset.TotalSeconds);

        /// <summary>
        /// Answers the server time; fails like every call when the server is not reachable.
        /// </summary>
        public static DateTime Ping()
        {
            Check();
            return Now;
        }

        public static string FindDeviceUser(string deviceId)
        {
            Check();
            string userId;
            return Read<Dictionary<string, string>>(DevicesFile).TryGetValue(deviceId, out userId) ? userId : null;
        }

        public static void BindDevice(string deviceId, string userId)
        {
            Check();
            var devices = Read<Dictionary<string, string>>(DevicesFile);
            devices[deviceId] = userId;
            Write(DevicesFile, devices);
        }

        /// <summary>
        /// A new user (with the given id, else a new one) with the starting sections of
        /// Backend/new_user.json; test groups are handed out in turn.
        /// </summary>
        public static ServerUser CreateUser(string userId = null)
        {
            Check();
            var count = GetUserIds().Count;
            var user = new ServerUser
            {
                Id = userId ?? Guid.NewGuid().ToString("N").Substring(0, 12),
                TestGroup = TestGroups[count % TestGroups.Length],
                Created = ToSeconds(Now)
            };
            SaveUser(user);
            var start = Path.Combine(AppContext.BaseDirectory, "Backend", "new_user.json");
            if (File.Exists(start))
            {
                var sections = JsonConvert.DeserializeObject<Dictionary<string, Newtonsoft.Json.Linq.JToken>>(File.ReadAllText(start));
                Write(UserPath(user.Id, "data.json"), sections.ToDictionary(p => p.Key, p => new ServerSection { Revision = 1, Json = p.Value.ToString(Formatting.None) }));
            }

            return user;
        }

        public static ServerUser GetUser(string userId)
        {
            Check();
            return File.Exists(UserFile(userId)) ? Read<ServerUser>(UserFile(userId)) : null;
        }

        public static void SaveUser(ServerUser user)
        {
            Check();
            Write(UserFile(user.Id), user);
        }

        public static List<string> GetUserIds()
        {
            Check();
            var users = Path.Combine(Folder, "users");
            return Directory.Exists(users) ? Directory.GetDirectories(users).Select(Path.GetFileName).OrderBy(id => id).ToList() : new List<string>();
        }

        /// <summary>
        /// Starts a new session of the user; the user's previous session may no longer save.
        /// </summary>
        public static string StartSession(string userId)
        {
            var user = RequireUser(userId);
            user.SessionId = Guid.NewGuid().ToString("N");
            SaveUser(user);
            return user.SessionId;
        }

        public static bool IsCurrentSession(string userId, string sessionId) => RequireUser(userId).SessionId == sessionId;

        public static Dictionary<string, ServerSection> GetSections(string userId)
        {
            RequireUser(userId);
            return Read<Dictionary<string, ServerSection>>(UserPath(userId, "data.json"));
        }

        /// <summary>
        /// Saves a section if the caller saw its latest revision and its session is the current
        /// one; returns the new revision.
        /// </summary>
        public static int PutSection(string userId, string sessionId, string key, string json, int baseRevision)
        {
            var user = RequireUser(userId);
            if (user.SessionId != sessionId)
            {
                throw new ServerException(401, "Another session of user " + userId + " started");
            }

            var sections = Read<Dictionary<string, ServerSection>>(UserPath(userId, "data.json"));
            ServerSection section;
            if (!sections.TryGetValue(key, out section))
            {
                sections[key] = section = new ServerSection();
            }

            if (section.Revision != baseRevision)
            {
                throw new ServerException(409, "Section " + key + " is at revision " + section.Revision + ", not " + baseRevision);
            }

            section.Revision++;
            section.Json = json;
            Write(UserPath(userId, "data.json"), sections);
            return section.Revision;
        }

        public static Dictionary<string, string> GetSettings()
        {
            Check();
            return Read<Dictionary<string, string>>(SettingsFile);
        }

        public static void SetSetting(string key, string value)
        {
            Check();
            var settings = Read<Dictionary<string, string>>(SettingsFile);
            settings[key] = value;
            Write(SettingsFile, settings);
        }

        public static void AppendLog(string userId, string entryJson)
        {
            RequireUser(userId);
            File.AppendAllText(UserPath(userId, "log.jsonl"), entryJson.Replace("\n", " ") + "\n");
        }

        public static List<string> ReadLog(string userId)
        {
            RequireUser(userId);
            var file = UserPath(userId, "log.jsonl");
            return File.Exists(file) ? File.ReadAllLines(file).ToList() : new List<string>();
        }

        /// <summary>
        /// Puts a message into the receiver's inbox.
        /// </summary>
        public static ServerMessage PostMessage(string senderId, string receiverId, string body)
        {
            RequireUser(senderId);
            RequireUser(receiverId);
            var message = new ServerMessage
            {
                Id = Guid.NewGuid().ToString("N"),
                SenderId = senderId,
                ReceiverId = receiverId,
                Body = body,
                Sent = ToSeconds(Now)
            };
            var inbox = Read<List<ServerMessage>>(UserPath(receiverId, "inbox.json"));
            inbox.Add(message);
            Write(UserPath(receiverId, "inbox.json"), inbox);
            return message;
        }

        public static List<ServerMessage> GetInbox(string userId)
        {
            RequireUser(userId);
            return Read<List<ServerMessage>>(UserPath(userId, "inbox.json"));
        }

        /// <summary>
        /// Removes a message from the user's own inbox; false when it is not there.
        /// </summary>
        public static bool DeleteMessage(string userId, string messageId)
        {
            var inbox = GetInbox(userId);
            var removed = inbox.RemoveAll(m => m.Id == messageId) > 0;
            Write(UserPath(userId, "inbox.json"), inbox);
            return removed;
        }

        /// <summary>
        /// The user's temporary value under key, or null.
        /// </summary>
        public static string GetTmpData(string userId, string key)
        {
            RequireUser(userId);
            string value;
            return Read<Dictionary<string, string>>(UserPath(userId, "tmp.json")).TryGetValue(key, out value) ? value : null;
        }

        public static void SetTmpData(string userId, string key, string value)
        {
            RequireUser(userId);
            var data = Read<Dictionary<string, string>>(UserPath(userId, "tmp.json"));
            data[key] = value;
            Write(UserPath(userId, "tmp.json"), data);
        }

        public static long ToSeconds(DateTime utc) => (long)(utc - DateTime.UnixEpoch).TotalSeconds;

        private static string DevicesFile => Path.Combine(Folder, "devices.json");
        private static string SettingsFile => Path.Combine(Folder, "settings.json");
        private static string UserFile(string userId) => UserPath(userId, "user.json");
        private static string UserPath(string userId, string file) => Path.Combine(Folder, "users", userId, file);

        private static void Check()
        {
            if (!Reachable)
            {
                throw new ServerException(0, "Server not reachable");
            }
        }

        private static ServerUser RequireUser(string userId)
        {
            var user = string.IsNullOrEmpty(userId) ? null : GetUser(userId);
            if (user == null)
            {
                throw new ServerException(404, "Unknown user " + userId);
            }

            return user;
        }

        private static T Read<T>(string file) where T : new()
        {
            return File.Exists(file) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(file)) ?? new T() : new T();
        }

        private static void Write(string file, object value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonConvert.SerializeObject(value, Formatting.Indented));
        }
    }
}
