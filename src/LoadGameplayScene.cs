/*
 * Loads scene index 0 whenever the play event fires, subscribing only while enabled.
 */
using UnityEngine;

public class LoadGameplayScene : MonoBehaviour 
{
	void OnEnable()
	{
		PlayBuyButton.OnPlayGame += LoadGameplay;
	}
	
	void OnDisable()
	{
		PlayBuyButton.OnPlayGame -= LoadGameplay;
	}
	
	void LoadGameplay()
	{
		Application.LoadLevel(0);
	}
}
