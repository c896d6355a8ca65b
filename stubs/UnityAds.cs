// Plain stand-in for Unity Ads (rewarded video); not the real Unity Ads SDK.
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
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        private static bool initialized;

        public static bool isSupported
        {
            // Always true here; Unity Ads reports false on platforms it does not support.
            get { return true; }
        }

        public static void Initialize(string appId, bool testMode)
        {
            initialized = true;
        }

        public static bool IsReady(string zoneId)
        {
            return initialized;
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            // Plays nothing and always reports Finished at once; Unity Ads would play a real ad.
            Console.WriteLine("Video ad " + zoneId + " played to its end");
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(ShowResult.Finished);
            }
        }
    }
}
