/*
 * Holds the player's coin total as a scene-wide singleton, loading it from and saving it to the
 * "Coins" preference on every change and showing it in a TextMesh padded to three digits. When the
 * screenshot capture event fires, it slides its text to a fixed local position.
 */
using UnityEngine;
using System.Collections;

public class Coins : MonoBehaviour 
{
	public static Coins Instance;
	
	private int coins = 0;
	
	private TextMesh textMesh;
	
	public int CoinValue
	{
		get
		{
			return coins;
		}
	}
	
	void OnEnable()
	{
		CaptureScreenshot.OnCaptureScreenshot += TransitionOut;
	}
	
	void OnDisable()
	{
		CaptureScreenshot.OnCaptureScreenshot -= TransitionOut;
	}
	
	void TransitionOut() 
	{
		StartCoroutine(TransitionOutRoutine());
	}
	
	IEnumerator TransitionOutRoutine() 
	{
		Vector3 destinationPosition = new Vector3(7.5f, 14.0f, 0.0f);
		Vector3 currentPosition = transform.localPosition;
		
		Vector3 deltaVector = destinationPosition - currentPosition;

		// Each step covers twice the remaining distance times fixedDeltaTime, so the slide eases
		// in, stops within 0.1 units (squared length 0.01) and then snaps to the destination.
		while(deltaVector.sqrMagnitude > .01f)
		{
			currentPosition += deltaVector * 2.0f * Time.fixedDeltaTime;
			transform.localPosition = currentPosition;

			deltaVector = destinationPosition - currentPosition;

			yield return new WaitForFixedUpdate();
		}
		
		
		currentPosition = destinationPosition;
		
		transform.localPosition = currentPosition;
	}
	
	
	void Awake()
	{
		Instance = this;
		
		coins = PlayerPrefs.GetInt("Coins", 0);
		
		textMesh = GetComponent<TextMesh>();
		
		textMesh.text = coins.ToString("000");
	}
	
	public bool Purchase(int cost)
	{
		if(coins >= cost)
		{
			coins -= cost;
			PlayerPrefs.SetInt("Coins", coins);
			
			textMesh.text = coins.ToString("000");
			return true;
		}
		print("Not enough coins");
		return false;
	}
	
	public void AddCoins(int addedCoins)
	{
		coins += addedCoins;
		
		// The total is capped at 9999; the "000" format pads values below 100 but prints four
		// digits for larger ones, e.g. 1234.
		if(coins > 9999)
		{
			coins = 9999;
		}
		
		PlayerPrefs.SetInt("Coins", coins);

		textMesh.text = coins.ToString("000");
	}
}
