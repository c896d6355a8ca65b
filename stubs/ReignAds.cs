// Plain stand-in for the Reign plug-in's ads (banner and interstitial); not the real plug-in.
using System;
using System.Collections.Generic;

namespace Reign
{
    public enum AdAPIs
    {
        MillennialMediaAdvertising,
        GoogleAdMob
    }

    public enum AdGravity
    {
        Bottom
    }

    public enum Android_AdMob_AdSize
    {
        Banner
    }

    /// <summary>Banner events; this stand-in never raises any.</summary>
    public enum AdEvents
    {
    }

    public class AdDesc
    {
        public bool Testing;
        public bool Visible;
        public Action<AdEvents, string> EventCallback;
        public bool UseClassicGUI;
        public bool GUIOverrideEnabled;
        public int UnityUI_SortIndex;

        public AdAPIs Editor_AdAPI;
        public AdGravity Editor_AdGravity;
        public float Editor_AdScale;
        public string Editor_MillennialMediaAdvertising_APID;
        public AdGravity Editor_MillennialMediaAdvertising_AdGravity;

        public AdAPIs Android_AdAPI;
        public string Android_AdMob_UnitID;
        public AdGravity Android_AdMob_AdGravity;
        public Android_AdMob_AdSize Android_AdMob_AdSize;
    }

    public class Ad
    {
        public bool Visible { get; set; }
    }

    public static class AdManager
    {
        /// <summary>Banners created and not yet disposed.</summary>
        public static List<Ad> Ads = new List<Ad>();

        public static Ad CreateAd(AdDesc desc, Action<bool> createdCallback)
        {
            // Creates no native banner: the ad IDs, gravity, size and EventCallback are ignored,
            // and createdCallback reports success at once, unlike the plug-in.
            Ad ad = new Ad();
            ad.Visible = desc.Visible;
            Ads.Add(ad);
            if (createdCallback != null)
            {
                createdCallback(true);
            }

            return ad;
        }

        public static void DisposeAd(Ad ad)
        {
            Ads.Remove(ad);
        }
    }

    public enum InterstitialAdAPIs
    {
        GoogleAdMob
    }

    public enum InterstitialAdEvents
    {
        Success,
        Closed,
        Clicked,
        Failed,
        ReceivedAd
    }

    public class InterstitialAdDesc
    {
        public bool Testing;
        public Action<InterstitialAdEvents, string> EventCallback;
        public InterstitialAdAPIs Android_AdAPI;
        public string Android_AdMob_UnitID;
    }

    public class InterstitialAd
    {
        private readonly InterstitialAdDesc desc;
        private bool cached;

        public InterstitialAd(InterstitialAdDesc desc)
        {
            this.desc = desc;
        }

        public void Cache()
        {
            // Loads nothing over the network; the ad counts as cached at once and Success is
            // raised synchronously.
            cached = true;
            Raise(InterstitialAdEvents.Success, null);
        }

        public void Show()
        {
            if (!cached)
            {
                Raise(InterstitialAdEvents.Failed, "Ad not cached");
                return;
            }

            Console.WriteLine("Interstitial ad shown");
            // Nobody is watching, so the ad closes at once.
            cached = false;
            Raise(InterstitialAdEvents.Closed, null);
        }

        private void Raise(InterstitialAdEvents adEvent, string message)
        {
            if (desc.EventCallback != null)
            {
                desc.EventCallback(adEvent, message);
            }
        }
    }

    public static class InterstitialAdManager
    {
        public static InterstitialAd[] CreateAd(InterstitialAdDesc[] descs, Action<bool> createdCallback)
        {
            InterstitialAd[] ads = new InterstitialAd[descs.Length];
            for (int i = 0; i < descs.Length; i++)
            {
                ads[i] = new InterstitialAd(descs[i]);
                if (createdCallback != null)
                {
                    createdCallback(true);
                }
            }

            return ads;
        }
    }
}
