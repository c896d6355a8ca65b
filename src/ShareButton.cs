/*
 * When clicked, shares the last captured screenshot as a PNG with a message giving the current
 * score. The bytes stay null until a capture completes.
 */
using UnityEngine;

public class ShareButton : MonoBehaviour {

    public static byte[] ScreenShot;

    void OnMouseUpAsButton()
    {
        string message = "Corgi Popped to " + Score.Instance.ScoreValue + "! #CorgiPop";
        string title = "Share Your Corgi Pop";
        string description = "My Corgi Pop score.";

        Reign.SocialManager.Share(ShareButton.ScreenShot, "CorgiPop", message, title, description, Reign.SocialShareDataTypes.Image_PNG);
    }
}
