/*
 * Creates one banner ad through the Reign ad manager the first time any AdBanner starts, and keeps
 * it in static fields so later instances only show it again. Singleton always points at the most
 * recently started instance. DestroyAd disposes the shared ad and clears it, and a later Start
 * will not recreate it because created stays true.
 */
using UnityEngine;

public class AdBanner : MonoBehaviour
{
    private static AdBanner singleton;
    private static bool created;
    private static Reign.Ad ad;

    public static AdBanner Singleton { get { return singleton; } }

    private void Start()
    {
        singleton = this;

        // A second or later Start reuses the existing banner and only makes it visible again, if
        // one still exists.
        if (created)
        {
            if (ad != null)
            {
                ad.Visible = true;
            }

            return;
        }

        created = true;

        Reign.AdDesc desc = new Reign.AdDesc();

        desc.Testing = false;
        desc.Visible = true;
        desc.EventCallback = eventCallback;
        desc.UseClassicGUI = false;
        desc.GUIOverrideEnabled = false;
        desc.UnityUI_SortIndex = 1000;

        desc.Editor_AdAPI = Reign.AdAPIs.MillennialMediaAdvertising;
        desc.Editor_AdGravity = Reign.AdGravity.Bottom;
        desc.Editor_AdScale = 2;
        desc.Editor_MillennialMediaAdvertising_APID = "";
        desc.Editor_MillennialMediaAdvertising_AdGravity = Reign.AdGravity.Bottom;

        desc.Android_AdAPI = Reign.AdAPIs.GoogleAdMob;
        desc.Android_AdMob_UnitID = "YOUR_ADMOB_BANNER_UNIT_ID";
        desc.Android_AdMob_AdGravity = Reign.AdGravity.Bottom;
        desc.Android_AdMob_AdSize = Reign.Android_AdMob_AdSize.Banner;

        ad = Reign.AdManager.CreateAd(desc, adCreatedCallback);
    }

    public void DestroyAd()
    {
        Reign.AdManager.DisposeAd(ad);
        ad = null;
    }

    private void adCreatedCallback(bool succeeded)
    {
    }

    private static void eventCallback(Reign.AdEvents adEvent, string eventMessage)
    { }
}
