// Stand-in for Firebase (Firebase, Firebase.Analytics), an analytics service: the dependencies are
// always available and enabling collection is written to the log.
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available }

    public class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() { return Task.FromResult(DependencyStatus.Available); }
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void SetAnalyticsCollectionEnabled(bool enabled) { Debug.Log("[Firebase] analytics collection enabled: " + enabled); }
    }
}
