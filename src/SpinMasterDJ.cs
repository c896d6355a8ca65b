/*
 * Keeps one music player across scenes that crossfades between three AudioSources. Each Play
 * method starts its song and fades it in while the others fade out after a half-second delay,
 * except the death song, which silences the others at once. A duplicate instance restarts the
 * first song on the surviving one and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class SpinMasterDJ : MonoBehaviour
{
    public enum Song { Carefree, Wallpaper, FluffingADuck };

    private static SpinMasterDJ instance;
    private Song currentSong;

    public AudioSource Carefree;
    public AudioSource Wallpaper;
    public AudioSource FluffinADuck;

    public static SpinMasterDJ Instance
    {
        get { return instance; }
    }

    public Song CurrentSong
    {
        get { return this.currentSong; }
    }
    
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            instance.PlayCarefree();
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(transform.gameObject);
    }

    void OnEnable()
    {
        Corgi.OnCorgiDeath += PlayFluffingADuck;
    }

    void OnDisable()
    {
        Corgi.OnCorgiDeath -= PlayFluffingADuck;
    }

    void Start()
    {
        this.currentSong = Song.Carefree;

        this.Carefree.volume = 1f;
        this.Wallpaper.volume = 0f;
        this.FluffinADuck.volume = 0f;
    }

    public void PlayCarefree()
    {
        this.currentSong = Song.Carefree;

        this.Carefree.Play();

        // Stopping earlier fades first keeps them from fighting the new ones over the same
        // volumes.
        StopAllCoroutines();
        StartCoroutine(this.FadeIn(this.Carefree));
        StartCoroutine(this.FadeOut(this.Wallpaper));
        StartCoroutine(this.FadeOut(this.FluffinADuck));
    }

    public void PlayWallpaper()
    {
        this.currentSong = Song.Wallpaper;

        this.Wallpaper.Play();

        StopAllCoroutines();
        StartCoroutine(this.FadeIn(this.Wallpaper));
        StartCoroutine(this.FadeOut(this.FluffinADuck));
        StartCoroutine(this.FadeOut(this.Carefree));
    }

    public void PlayFluffingADuck()
    {
        this.currentSong = Song.FluffingADuck;

        this.FluffinADuck.Play();

        // With volume already 1, the FadeIn loop is skipped and it only sets 1.
        this.FluffinADuck.volume = 1f;
        this.Carefree.volume = 0f;
        this.Wallpaper.volume = 0f;

        StopAllCoroutines();
        StartCoroutine(this.FadeIn(this.FluffinADuck));
    }

    IEnumerator FadeOut(AudioSource source)
    {
        yield return new WaitForSeconds(0.5f);

        // Volume falls by 1 per second, so a full source is silent about 1 second after the delay.
        while (source.volume > 0)
        {
            source.volume -= Time.deltaTime;
            yield return null;
        }

        source.volume = 0f;
    }

    IEnumerator FadeIn(AudioSource source)
    {
        while (source.volume < 1)
        {
            // Volume rises by 2 per second, so it goes from 0 to 1 in about half a second.
            source.volume += Time.deltaTime * 2f;
            yield return null;
        }

        source.volume = 1f;
    }
}
