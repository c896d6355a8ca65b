/*
 * Wraps the Reign in-app purchase manager as a persistent singleton for one consumable coin pack.
 * Awake keeps the first instance across scene loads and destroys later copies; Start registers the
 * item and initializes the store, and once that finishes interrupted purchases are requested and
 * logged. Buy200Coins starts a purchase whose callback adds 200 coins to the Coins singleton on
 * success, and RestoreInAppPurchases shows a message box for restored items.
 */
using UnityEngine;
using System;

public class InAppPurchasing : MonoBehaviour 
{
	private static InAppPurchasing instance;
	
	/// <summary>
	/// Store identifier used both when registering the item and when buying it; it differs from the
	/// "200_coins" ItemID that PlayBuyButton matches.
	/// </summary>
	private string iap200Coins = "200_coins_corgipop";
	
	
	public static InAppPurchasing Instance
	{
		get
		{
			return instance;
		}
	}
	
	void Awake() 
	{
		// The first instance wins; a later copy, e.g. from reloading a scene that contains this
		// object, destroys itself and returns before DontDestroyOnLoad.
		if (instance == null)
		{
			instance = this;	
		}
		else
		{
			Destroy(gameObject);
			return;
		}
		
		DontDestroyOnLoad(gameObject);
	}
	
	void Start()
	{
		// Registered as a consumable priced 1.00 with a "$" symbol, so it can be bought
		// repeatedly.
		Reign.InAppPurchaseID ap1 = new Reign.InAppPurchaseID(iap200Coins, 
		                                                      1.00m, 
		                                                      "$",
		                                                       Reign.InAppPurchaseTypes.Consumable);
		
		
		
		// The same item list is supplied for the editor and for the Android Google Play store;
		// CreatedCallback runs when initialization finishes and reports the result as succeeded.
		Reign.InAppPurchaseManager.Init(new Reign.InAppPurchaseDesc(){ 
			
			Testing = false,
			
			ClearNativeCache = false,
                             
			Editor_InAppIDs = new Reign.InAppPurchaseID[] { ap1 },                 
			
			Android_InAppPurchaseAPI = Reign.InAppPurchaseAPIs.Android_Google_Play,
			
			Android_GooglePlay_InAppIDs = new Reign.InAppPurchaseID[] { ap1 },     
			
			Android_GooglePlay_Base64Key = "YOUR_GOOGLE_PLAY_BASE64_KEY",   
		}, 
			                           CreatedCallback);
		
	
		                                                              
	}
	
		
	private void CreatedCallback(bool succeeded)
	{
		Debug.Log("Init: " + succeeded + Environment.NewLine + Environment.NewLine);
		
		// After we are created, check if there are any interruption item purchases and award those.
		Reign.InAppPurchaseManager.MainInAppAPI.AwardInterruptedPurchases(AwardInterruptedPurchases);  
	}
	
	// Interrupted purchase callback.
	private void AwardInterruptedPurchases(string inAppID, bool succeeded)
	{
		int index = Reign.InAppPurchaseManager.MainInAppAPI.GetAppIndexForAppID(inAppID);
		
		if (index != -1)
		{
			Debug.Log("Interrupted Restore Status: " + inAppID + ": " + succeeded + " Index: " + index);
			Debug.Log(Environment.NewLine + Environment.NewLine);
		}
	}
		
	
	public void Buy200Coins()
	{
		Reign.InAppPurchaseManager.MainInAppAPI.Buy(iap200Coins, BuyCoinCallback);
	}
	
	public void RestoreInAppPurchases()
	{
		Reign.InAppPurchaseManager.MainInAppAPI.Restore(RestoreAppsCallback);
	}
	
	
	
	
	private void BuyCoinCallback(string inAppID, string receipt, bool succeeded)
	{
		// Coins are added only when the id resolves to an index other than -1 and succeeded is
		// true; an unresolved id is logged as failed, and a non-empty receipt is logged as is.
		int index = Reign.InAppPurchaseManager.MainInAppAPI.GetAppIndexForAppID(inAppID);
		
		if (index != -1)
		{
			Debug.Log("Buy Status: " + inAppID + ": " + succeeded + " Index: " + index);
			
			if (!String.IsNullOrEmpty(receipt))
			{
				Debug.Log(Environment.NewLine + Environment.NewLine);
				
				Debug.Log(receipt);          
			}
			
			if(succeeded)
			{
				Coins.Instance.AddCoins(200);
			}
		}
		else
		{
			Debug.Log("Failed: " + inAppID + Environment.NewLine);
		}
	}
	
	/// <summary>
	/// Same handling as BuyCoinCallback, without granting coins.
	/// </summary>
	private void BuyAdRemovalCallback(string inAppID, string receipt, bool succeeded)
	{
		int index = Reign.InAppPurchaseManager.MainInAppAPI.GetAppIndexForAppID(inAppID);
		
		if (index != -1)
		{
			Debug.Log("Buy Status: " + inAppID + ": " + succeeded + " Index: " + index);
			
			if (!String.IsNullOrEmpty(receipt))
			{
				Debug.Log(Environment.NewLine + Environment.NewLine);
				
				Debug.Log(receipt);          
			}
		}
		else
		{
			Debug.Log("Failed: " + inAppID + Environment.NewLine);
		}
	}
		
	private void RestoreAppsCallback(string inAppID, bool succeeded)
	{
		int index = Reign.InAppPurchaseManager.MainInAppAPI.GetAppIndexForAppID(inAppID);
		
		if (index != -1)
		{
			Debug.Log("Restore Status: " + inAppID + ": " + succeeded + " Index: " + index);
			Debug.Log(Environment.NewLine + Environment.NewLine);
			
			// A message box is shown each time this callback receives an id that resolves to an
			// index.
			Reign.MessageBoxManager.Show(String.Empty,
			                             "Your purchases have been restored.");
		}
		else
		{
			Debug.Log("Failed: " + inAppID + Environment.NewLine);
		}
	}

}
