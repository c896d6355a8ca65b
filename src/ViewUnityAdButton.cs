/*
 * On click, shows a rewarded Unity Ads video if it is ready. Only a finished view rewards the
 * player, with four coins spawned half a second apart after a transition-out message. When
 * transitioning in with no ad ready, it asks the object's components to move the button off
 * screen.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;


public class ViewUnityAdButton : MonoBehaviour 
{
    private const string appID = "YOUR_UNITY_ADS_GAME_ID";
    private const string adID = "rewardedVideoZone";
 
    public GameObject Coin;

    void Awake()
    {
        if (Advertisement.isSupported)
        {
            // The second argument turns test mode off.
            Advertisement.Initialize(appID, false);
        }
        else 
        {
            Debug.Log("Platform not supported");
        }
    }

    void AddFourCoins ()
    {
        // SendMessage calls a method of that name on every component of this object.
        SendMessage ("TriggerTransitionOut");

        StartCoroutine (AddFourCoinsRoutine ());
    }

    IEnumerator AddFourCoinsRoutine ()
    {
        yield return new WaitForSeconds (0.5f);

        GameObject clone = Instantiate (this.Coin) as GameObject;
        clone.SendMessage ("AddCoinTop");

        yield return new WaitForSeconds (0.5f);

        clone = Instantiate (this.Coin) as GameObject;
        clone.SendMessage ("AddCoinTop");

        yield return new WaitForSeconds (0.5f);

        clone = Instantiate (this.Coin) as GameObject;
        clone.SendMessage ("AddCoinTop");

        yield return new WaitForSeconds (0.5f);

        clone = Instantiate (this.Coin) as GameObject;
        clone.SendMessage ("AddCoinTop");    
    }

    void OnMouseUpAsButton()
    {
        if (Advertisement.IsReady (adID))
        {
            var options = new ShowOptions {resultCallback = HandleShowResult};
            Advertisement.Show(adID, options);
        }
    }

    void HandleShowResult (ShowResult result)
    {
        // Skipped and failed views give nothing.
        if(result == ShowResult.Finished)
        {
            AddFourCoins();
        }
    }

    void TriggerTransitionIn()
    {
        if (!Advertisement.IsReady (adID))
        {
            SendMessage ("SetOffScreenPosition");
        }
    }
}
