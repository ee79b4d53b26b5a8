// Stand-in for Firebase and Firebase.Analytics: dependencies always available, analytics settings
// kept in memory
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available}

    public class FirebaseApp
    {
        /// <summary>
        /// Always Available here; Firebase itself checks and can report missing services.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        internal static bool CollectionEnabled;
        internal static string UserId;

        public static void SetAnalyticsCollectionEnabled(bool enabled) { CollectionEnabled = enabled; }
        public static void SetUserId(string userId) { UserId = userId; }
    }
}
