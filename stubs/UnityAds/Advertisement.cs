// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service: Show plays no ad; the result
// of a rewarded placement arrives on a later frame, never inside Show. It is Finished unless a
// test set another one.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        /// <summary>What the next ads show; only tests change it.</summary>
        public static ShowResult nextResult { get; set; } = ShowResult.Finished;

        public static void Initialize(string gameId) { Player.Later(() => isInitialized = true); }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("[Ads] show " + placementId);
            var result = nextResult;
            Player.Later(() => showOptions.resultCallback(result));
        }

        internal static void Reset()
        {
            isInitialized = false;
            nextResult = ShowResult.Finished;
        }
    }
}
