// Stand-in for the Unity Ads service (UnityEngine.Advertisements): no ad network is reached; an ad
// shown prints "ad: ZONE" and is reported as watched to the end.
using System;

namespace UnityEngine.Advertisements {
    public enum ShowResult {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement {
        static bool initialized;

        public static bool isSupported { get { return true; } }

        public static void Initialize(string appId, bool testMode) {
            initialized = true;
        }

        /// <summary>Every zone is ready once the service is initialised.</summary>
        public static bool isReady(string zoneId) {
            return initialized;
        }

        public static void Show(string zoneId, ShowOptions options) {
            Console.WriteLine("ad: " + zoneId);
            options.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
