/*
 * On each corgi death, plays a shutter sound and requests a screen capture. When the bytes arrive,
 * it raises OnCaptureScreenshot, passes the bytes to ShareButton and shows them as a texture on
 * this object's renderer.
 */
using UnityEngine;

public class CaptureScreenshot : MonoBehaviour
{
    public AudioClip ShutterAudioClip;

    public delegate void CaptureScreenShotAction();
    public static event CaptureScreenShotAction OnCaptureScreenshot = null;

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable stops a disabled instance from reacting to
    /// the static death event.
    /// </summary>
    void OnEnable()
    {
        Corgi.OnCorgiDeath += CaptureTheMoment;
    }

    void OnDisable()
    {
        Corgi.OnCorgiDeath -= CaptureTheMoment;
    }

    void CaptureTheMoment()
    {
        AudioManager.Instance.PlayAudioClip(ShutterAudioClip, 1f, 0.6f);
        ReignServices.CaptureScreenShot(CaptureScreenshotCallback);
    }


    void CaptureScreenshotCallback(byte[] data)
    {
        if (OnCaptureScreenshot != null)
        {
            OnCaptureScreenshot();
        }
        ShareButton.ScreenShot = data;

        // LoadImage resizes the texture to fit the decoded image, so the half-screen size here is
        // only a starting size.
        Texture2D tex = new Texture2D(Screen.width / 2, Screen.height / 2);
        tex.LoadImage(data);
        tex.anisoLevel = 4;
        tex.wrapMode = TextureWrapMode.Clamp;
        tex.filterMode = FilterMode.Bilinear;

        Renderer r = GetComponent<Renderer>();
        r.material.mainTexture = tex;
        r.material.mainTextureScale = new Vector2(1, Camera.main.aspect);
        r.material.mainTextureOffset = new Vector2(0.0f, 0.2f);
    }
}
