/*
 * Reloads scene index 0 when clicked and also whenever the interstitial ad close event fires,
 * subscribing only while enabled.
 */
using UnityEngine;

public class RestartButton : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	void OnEnable()
	{
		AdvertisementInterstitial.OnAdClosed += RestartGameplay;
	}
	
	void OnDisable()
	{
		AdvertisementInterstitial.OnAdClosed -= RestartGameplay;
	}
	
	void OnMouseUpAsButton()
	{
		if(Score.Instance.ScoreValue >= 8)
		{
			RestartGameplay();
		}
		else
		{
			RestartGameplay();
		}
	}
	
	void RestartGameplay()
	{
		Application.LoadLevel(0);
	}
}
