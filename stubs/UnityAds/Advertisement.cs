// Stand-in for the Unity Ads service: no ad is fetched or played. An ad is ready once the
// service is initialised while the setting HasFill (an ad to give) is on; Show hands the
// result to the caller's callback at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public bool pause;
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool allowPrecache;
        public static bool HasFill = true;
        public static int ShowCount;

        public static bool isSupported { get { return true; } }

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId)
        {
            isInitialized = !string.IsNullOrEmpty(gameId);
        }

        public static bool isReady(string zoneId = null)
        {
            return isInitialized && HasFill;
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            bool ready = isReady(zoneId);
            if (ready)
            {
                ShowCount++;
            }
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(ready ? ShowResult.Finished : ShowResult.Failed);
            }
        }
    }
}
