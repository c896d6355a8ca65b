/*
 * Manages two interstitial ads created together in Start, text/image in slot 0 and video in slot
 * 1. CreatedCallback marks each slot usable, and each slot's event callback tracks whether its ad
 * is cached, resumes the game and raises the static events on close or click. Callers call a Cache
 * method first and a Show method later. Showing pauses time and audio until ResumeGame runs on
 * close, click or failure, and Update advances the timers that gate showing and video caching.
 */
using UnityEngine;

public class AdvertisementInterstitial : MonoBehaviour
{
    /// <summary>
    /// At zero, the text/image show interval never blocks a show once the ad is cached.
    /// </summary>
    private const float AdTimerRate = 0f;
    /// <summary>
    /// Seconds after a video show before the video ad may be cached again; videoTimer starts at
    /// this value so the first cache is allowed at once.
    /// </summary>
    private const float AdVideoTimerRate = 45f;

	public delegate void AdClosed();

    public static event AdClosed OnAdClosed;
    public static event AdClosed OnVideoAdCancelled;
    public static event AdClosed OnVideoAdClicked;

    private static Reign.InterstitialAd[] ads;

    private bool isTextImageAdCached;
    private bool isVideoAdCached;

    private float textImageTimer;
    private float videoTimer;

    /// <summary>
    /// Counts CreatedCallback calls and is used as the index into isCreated, so the first result
    /// marks slot 0 and the second slot 1.
    /// </summary>
    private static int numCreated;
    private bool[] isCreated;

    public static AdvertisementInterstitial Singleton
    {
        get;
        private set;
    }

    public bool IsVideoAdCached
    {
        get
        {
            return this.isVideoAdCached;
        }
    }

    /// <summary>
    /// Keeps only the first instance across scene loads; a later copy destroys its own GameObject
    /// and stops.
    /// </summary>
    void Awake()
    {
        if (AdvertisementInterstitial.Singleton != null)
        {
            Destroy(gameObject);
            return;
        }

        AdvertisementInterstitial.Singleton = this;

        DontDestroyOnLoad(this.gameObject);
    }

    void Start()
    {
        numCreated = 0;
        this.isCreated = new bool[2];
        this.isCreated[0] = false;
        this.isCreated[1] = false;

        this.isTextImageAdCached = false;
        this.isVideoAdCached = false;

        this.textImageTimer = 0f;
        this.videoTimer = AdvertisementInterstitial.AdVideoTimerRate;

        Reign.InterstitialAdDesc desc_TextImage = new Reign.InterstitialAdDesc();
        Reign.InterstitialAdDesc desc_Video = new Reign.InterstitialAdDesc();

        desc_TextImage.Testing = false;
        desc_TextImage.EventCallback = TextImageEventCallback;

        desc_Video.Testing = false;
        desc_Video.EventCallback = VideoEventCallback;

        desc_TextImage.Android_AdAPI = Reign.InterstitialAdAPIs.GoogleAdMob;
        desc_TextImage.Android_AdMob_UnitID = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";

        desc_Video.Android_AdAPI = Reign.InterstitialAdAPIs.GoogleAdMob;
        desc_Video.Android_AdMob_UnitID = "YOUR_ADMOB_VIDEO_UNIT_ID";

        // Both descriptions are passed in slot order, so slot 0 is the text/image ad and slot 1 the
        // video ad.
        ads = Reign.InterstitialAdManager.CreateAd(new Reign.InterstitialAdDesc[] { desc_TextImage, desc_Video }, CreatedCallback);
    }

    void Update()
    {
        this.textImageTimer += Time.deltaTime;
        this.videoTimer += Time.deltaTime;
    }

    /// <summary>
    /// A failure leaves its slot false but still advances the counter, so the next result goes to
    /// the next slot.
    /// </summary>
    void CreatedCallback(bool success)
    {
		Debug.Log ("********************CreatedCallback***********************");

        Debug.Log("Interstitial Ad Created: " + success);

        if (!success)
        {
            Debug.LogError("Failed to create InterstitialAd!");
        }
        else
        {
            this.isCreated[numCreated] = true;
        }

        numCreated++;
    }

    void TextImageEventCallback(Reign.InterstitialAdEvents adEvent, string eventMessage)
    {
		Debug.Log ("********************TextImageEventCallback***********************");
        Debug.Log(adEvent);

        if (adEvent == Reign.InterstitialAdEvents.Success)
        {
            this.isTextImageAdCached = true;
        }

        if (adEvent == Reign.InterstitialAdEvents.Closed)
        {
			this.ResumeGame ();
            this.isTextImageAdCached = false;

            if (AdvertisementInterstitial.OnAdClosed != null)
            {
                AdvertisementInterstitial.OnAdClosed();
            }
        }

        // A click is handled like a close: the game resumes and OnAdClosed is raised, so listeners
        // cannot tell the two apart.
        if (adEvent == Reign.InterstitialAdEvents.Clicked)
        {
			this.ResumeGame ();
			this.isTextImageAdCached = false;

            if (AdvertisementInterstitial.OnAdClosed != null)
            {
                AdvertisementInterstitial.OnAdClosed();
            }
        }

        // Failure resumes the game as well, but raises no event.
        if (adEvent == Reign.InterstitialAdEvents.Failed)
        {
			this.ResumeGame ();
			this.isTextImageAdCached = false;
            Debug.LogError(eventMessage);
        }

		// ReceivedAd clears the cached flag; only Success makes the ad showable.
		if (adEvent == Reign.InterstitialAdEvents.ReceivedAd)
        {
            this.isTextImageAdCached = false;
        }
    }

    /// <summary>
    /// Follows the text/image handler for slot 1, but raises OnVideoAdCancelled on close and
    /// OnVideoAdClicked on click.
    /// </summary>
    void VideoEventCallback(Reign.InterstitialAdEvents adEvent, string eventMessage)
    {
		Debug.Log ("********************VideoEventCallback***********************");
        Debug.Log(adEvent);

        if (adEvent == Reign.InterstitialAdEvents.Success)
        {
            this.isVideoAdCached = true;
        }

        if (adEvent == Reign.InterstitialAdEvents.Closed)
        {
			this.ResumeGame ();
            this.isVideoAdCached = false;

            if (AdvertisementInterstitial.OnVideoAdCancelled != null)
            {
                AdvertisementInterstitial.OnVideoAdCancelled();
            }
        }

        if (adEvent == Reign.InterstitialAdEvents.Clicked)
        {
			this.ResumeGame ();
            this.isVideoAdCached = false;

            if (AdvertisementInterstitial.OnVideoAdClicked != null)
            {
                AdvertisementInterstitial.OnVideoAdClicked();
            }
        }

        if (adEvent == Reign.InterstitialAdEvents.Failed)
        {
			this.ResumeGame ();
			this.isVideoAdCached = false;
            Debug.LogError(eventMessage);
        }

		if (adEvent == Reign.InterstitialAdEvents.ReceivedAd)
        {
            this.isVideoAdCached = false;
        }
    }

    private void ResumeGame()
    {
        // Restores the volume stored under the Volume key in PlayerPrefs, or 1 if none is stored,
        // and unfreezes time.
        AudioListener.volume = PlayerPrefs.GetFloat("Volume", 1f);
        Time.timeScale = 1f;
    }

    private void PauseGame()
    {
        AudioListener.volume = 0f;
        Time.timeScale = 0f;
    }

    public void CacheTextImageAd()
    {
		Debug.Log ("********************CacheTextImageAd***********************");

        if (!this.isCreated[0])
        {
            return;
        }

		if (!isTextImageAdCached) 
		{
			ads [0].Cache ();
		}
    }

	public void CacheVideoAd()
	{
		Debug.Log ("********************CacheVideoAd***********************");

		if (!this.isCreated[1])
		{
			return;
		}

		// The video ad is cached only if it is not cached already and 45 seconds have passed since
		// the last video show, which reset videoTimer to 0.
		if (this.videoTimer >= AdvertisementInterstitial.AdVideoTimerRate && !this.isVideoAdCached)
		{
			ads[1].Cache();
		}
	}

	public bool ShowTextImageAd()
    {
		Debug.Log ("********************ShowTextImageAd***********************");

        if (!this.isCreated[0])
			return false;

        if (this.isTextImageAdCached && this.textImageTimer >= AdvertisementInterstitial.AdTimerRate)
        {
			this.PauseGame ();
			this.textImageTimer = 0f;
            ads[0].Show();
			return true;
        }

		return false;
    }

	public bool ShowVideoAd()
	{
		Debug.Log ("********************ShowVideoAd***********************");

		if (!this.isCreated[1])
			return false;

		if (this.isVideoAdCached)
		{
			this.PauseGame ();
			this.videoTimer = 0f;
			ads[1].Show();
			return true;
		}

		return false;
	}

	/// <summary>
	/// Shows the text/image ad like ShowTextImageAd but skips the timer check.
	/// </summary>
	public bool ShowAdShopping()
	{
		if (!this.isCreated[0])
			return false;

		if (this.isTextImageAdCached)
		{
			this.PauseGame ();
			this.textImageTimer = 0f;
			ads[0].Show();
			return true;
		}

		return false;
	}
}
