using System.Linq;
using Reign;
using UnityEngine;
using Xunit;

public class AdsAndBackgroundTests
{
    [Fact]
    public void TheBannerIsCreatedOnceShownAgainInAReloadedLevelAndRemovedByDestroyAd()
    {
        // Drives the whole game through TestGame scripts and the stub plug-ins to check four
        // areas: the banner, interstitial and video ads, the background flyers and clouds, and the
        // music and one-shot sounds. Each test starts a fresh game with TestGame.Start, then
        // alternates Run commands with asserts on scene objects and on the stubs' static state.
        // AdManager.Ads and the OnVideoAdCancelled event are static, so they outlive a single
        // test; the handler is removed in a finally so later tests are unaffected.
        TestGame.Start();
        TestGame.Run("wait 1");
        // Exactly one banner exists one second after start.
        Ad banner = Assert.Single(AdManager.Ads);
        Assert.True(banner.Visible);

        // Hiding the banner and reloading the level must reuse the same Ad object and make it
        // visible again, not create a second banner.
        banner.Visible = false;
        TestGame.Die(0);
        TestGame.Run("click RestartButton", "wait 1");
        Assert.Same(banner, Assert.Single(AdManager.Ads));
        Assert.True(banner.Visible);

        AdBanner.Singleton.DestroyAd();
        Assert.Empty(AdManager.Ads);
    }

    [Fact]
    public void InterstitialsPauseAndMuteWhileShownThenResumeAndVideosWaitFortyFiveSeconds()
    {
        TestGame.Start();
        TestGame.Run("wait 3");
        AdvertisementInterstitial ads = AdvertisementInterstitial.Singleton;
        // Nothing is cached yet, so the stub raises Failed and the show is refused.
        Assert.False(ads.ShowTextImageAd());
        PlayerPrefs.SetFloat("Volume", 0.5f);

        ads.CacheTextImageAd();
        // timeScale is set to 0.5 before the show; the stub interstitial closes at once, so the
        // asserts that follow check the state after the ad: time back at 1, volume taken from the
        // "Volume" pref of 0.5, and the score still 0.
        Time.timeScale = 0.5f;
        Assert.True(ads.ShowTextImageAd());
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.5f, AudioListener.volume);
        Assert.Equal(0, Score.Instance.ScoreValue);
        GameObject corgi = TestGame.Dog;
        TestGame.Run("wait 0.1");
        // Unity's overloaded == makes a destroyed object compare equal to null, so this checks the
        // dog was destroyed within a tenth of a second.
        Assert.True(corgi == null);
        ads.CacheTextImageAd();
        Assert.True(ads.ShowAdShopping());

        int cancelled = 0;
        AdvertisementInterstitial.AdClosed count = () => cancelled++;
        AdvertisementInterstitial.OnVideoAdCancelled += count;
        try
        {
            ads.CacheVideoAd();
            Assert.True(ads.ShowVideoAd());
            // The handler counts each raise of OnVideoAdCancelled; the first video counts once.
            Assert.Equal(1, cancelled);
            ads.CacheVideoAd();
            // A second video right after the first is refused; it is still refused at 44 seconds
            // and allowed again at 46, so the gap lies between those two.
            Assert.False(ads.ShowVideoAd());
            TestGame.Run("wait 44");
            ads.CacheVideoAd();
            Assert.False(ads.ShowVideoAd());
            TestGame.Run("wait 2");
            ads.CacheVideoAd();
            Assert.True(ads.ShowVideoAd());
            Assert.Equal(2, cancelled);
        }
        finally
        {
            AdvertisementInterstitial.OnVideoAdCancelled -= count;
        }
    }

    static int Flyers()
    {
        // Sums the clone counts of the four flyer kinds.
        return new[] { "Balloon(Clone)", "FlyingPig(Clone)", "Duck(Clone)", "Airplane(Clone)" }.Sum(TestGame.Count);
    }

    [Fact]
    public void BackgroundObjectsComeAndGoAndCloudsGiveWayToNewOnes()
    {
        TestGame.Start();
        TestGame.Run("wait 3");
        Assert.Equal(1, Flyers());
        GameObject flyer = new[] { "Balloon(Clone)", "FlyingPig(Clone)", "Duck(Clone)", "Airplane(Clone)" }.SelectMany(TestGame.All).Single();
        Renderer cloud = GameObject.Find("Cloud").GetComponent<Renderer>();
        Assert.Equal(0.8f, cloud.material.color.a);
        float cloudZ = cloud.transform.position.z;
        for (int jumps = 1; jumps <= 4; jumps++)
        {
            TestGame.Jump();
        }
        // After four jumps there is one flyer if the first one has gone and two if it is still
        // there; either way a new one has appeared.
        Assert.Equal(flyer == null ? 1 : 2, Flyers());
        Assert.True(cloud.transform.position.z > cloudZ);

        BackgroundManager background = GameObject.Find("BackgroundManager").GetComponent<BackgroundManager>();
        GameObject balloon = (GameObject)Object.Instantiate(background.Balloon);
        GameObject wall = new GameObject("Wall");
        // The wall sits 10 units above the balloon with a 3 x 1 x 3 box collider; within a second
        // the balloon must be gone and a BalloonPop clone left behind, which itself is gone 4
        // seconds later.
        wall.transform.position = balloon.transform.position + new Vector3(0f, 10f, 0f);
        wall.AddComponent<BoxCollider>().size = new Vector3(3f, 1f, 3f);
        TestGame.Run("wait 1");
        Assert.True(balloon == null);
        GameObject pop = TestGame.All("BalloonPop(Clone)").Single();
        TestGame.Run("wait 4");
        Assert.True(pop == null);

        GameObject plane = (GameObject)Object.Instantiate(background.Airplane);
        while (!Engine.VisibleRenderers().Any(r => r.gameObject == plane)) Engine.Frame();
        while (Engine.VisibleRenderers().Any(r => r.gameObject == plane)) Engine.Frame();
        // Steps frame by frame until the plane has entered and then left the visible renderers; it
        // must still exist 2.9 seconds later and be gone by 3.1 seconds.
        TestGame.Run("wait 2.9");
        Assert.True(plane != null);
        TestGame.Run("wait 0.2");
        Assert.True(plane == null);

        TestGame.Miss();
        GameObject evilDuck = TestGame.All("EvilDuck(Clone)").Single();
        Vector3 start = evilDuck.transform.position;
        TestGame.Run("wait 1");
        // Positions are compared as strings, so only a move large enough to show in
        // Vector3.ToString counts.
        Assert.NotEqual(start.ToString(), evilDuck.transform.position.ToString());

        TestGame.Run("wait 25");
        // After 25 more seconds the first cloud is destroyed and three clouds exist in total,
        // original or cloned.
        Assert.True(cloud == null);
        Assert.Equal(3, TestGame.Count("Cloud") + TestGame.Count("Cloud(Clone)"));
    }

    [Fact]
    public void MusicFollowsTheGameAndOneShotSoundsRemoveThemselves()
    {
        TestGame.Start();
        TestGame.Run("wait 3");
        SpinMasterDJ dj = SpinMasterDJ.Instance;
        Assert.Equal(SpinMasterDJ.Song.Carefree, dj.CurrentSong);
        Assert.True(dj.Carefree.isPlaying);
        Assert.Equal(1f, dj.Carefree.volume);

        Assert.Contains("[sound] FluffingADuck", TestGame.Miss());
        // The volumes are Carefree, Wallpaper and FluffinADuck in that order: a miss leaves only
        // FluffinADuck at full volume.
        Assert.Equal(new[] { 0f, 0f, 1f }, new[] { dj.Carefree.volume, dj.Wallpaper.volume, dj.FluffinADuck.volume });
        Assert.Equal(1, TestGame.Count("AudioSourceInstance(Clone)"));
        TestGame.Run("wait 1");
        Assert.Equal(0, TestGame.Count("AudioSourceInstance(Clone)"));

        TestGame.Run("wait 3");
        // 2 * 44100 samples at 44100 Hz make a 2-second clip, long enough to outlast the change to
        // the shop screen.
        AudioManager.Instance.PlayAudioClipDontDestroy(AudioClip.Create("Fanfare", 2 * 44100, 1, 44100, false));
        TestGame.Run("click ShoppingButton", "wait 0.3");
        Assert.Equal(1, TestGame.Count("AudioSourceDontDestroy(Clone)"));
        Assert.Equal(SpinMasterDJ.Song.Wallpaper, dj.CurrentSong);
        // 0.3 seconds after the switch Wallpaper is still fading in, so only a range is checked;
        // after 2 more seconds it is at 1 and the fanfare's source has removed itself.
        Assert.InRange(dj.Wallpaper.volume, 0.5f, 0.7f);
        Assert.Equal(1f, dj.FluffinADuck.volume);
        TestGame.Run("wait 2");
        Assert.Equal(new[] { 0f, 1f, 0f }, new[] { dj.Carefree.volume, dj.Wallpaper.volume, dj.FluffinADuck.volume });
        Assert.Equal(0, TestGame.Count("AudioSourceDontDestroy(Clone)"));

        TestGame.Run("click BackButton", "wait 2");
        Assert.Equal(SpinMasterDJ.Song.Carefree, dj.CurrentSong);
        Assert.Equal(new[] { 1f, 0f, 0f }, new[] { dj.Carefree.volume, dj.Wallpaper.volume, dj.FluffinADuck.volume });
    }
}
