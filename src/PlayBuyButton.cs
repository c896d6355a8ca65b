/*
 * Drives the shop's combined play and buy button, whose state follows the selected character and
 * bone. SetCharacterState and SetBoneState update the summed price, and DetermineRotation picks
 * Play when both items are owned (preference value 1) or Buy otherwise; SetIAPState switches to a
 * real-money coin pack. Each change between Play and a buying state turns the button by 180
 * degrees, animated in FixedUpdate. A click saves the selection and raises OnPlayGame, buys both
 * items with coins and raises OnBuyCharacter, or starts the in-app purchase.
 */
using UnityEngine;

public class PlayBuyButton : MonoBehaviour 
{
	public delegate void PlayGame();
	public delegate void BuyCharacter();
	
	public static event PlayGame OnPlayGame;
	public static event BuyCharacter OnBuyCharacter;
	
	public TextMesh Price;
	public AudioClip BuyAudioClip;
	public AudioClip NotEnoughFundsAudioClip;
	
	public GameObject Coin;
	public GameObject CurrencyText;
	
	public Characters AllChaseObjects;
	public CharacterSelect CurrentCharacter;
	public ChaseObjectSelect CurrentChaseObject;
	
	/// <summary>
	/// Play and the two buy states are the two faces of the button; Buy and BuyIAP share the face
	/// reached by turning back 180 degrees.
	/// </summary>
	private enum PlayBuyState {Play, Buy, BuyIAP}
	private enum RotationState {None, Clockwise, CounterClockwise}
	private const float rotationSpeed = 1440.0f;
	
	private Vector3 rotation;
		
	/// <summary>
	/// Angle the turn animation moves toward; it starts at 225 and each state change adds or
	/// subtracts 180.
	/// </summary>
	private float targetYRotation;
	
	private CharacterModel selectedCharacter;
	private CharacterModel selectedBone;
	
	private InAppPurchaseInfo currentIAPInfo;
	
	private int currentPrice;
	
	private bool isExiting;
	
	/// <summary>
	/// Starting z of the coin icon and currency text; depending on whether a coin or real-money
	/// price is shown, one is put back to its starting z and the other moved to z 0.
	/// </summary>
	private float coinZPosition;
	private float currencyZPosition;
	
	private PlayBuyState playBuyState;
	private RotationState rotationState;
	
	
	void Start() 
	{
		isExiting = false;
		playBuyState = PlayBuyState.Play;
		rotationState = RotationState.None;
		
		rotation = transform.eulerAngles;
		rotation.y = 225.0f;
		
		targetYRotation = rotation.y;
		
		coinZPosition = Coin.transform.localPosition.z;
		currencyZPosition = CurrencyText.transform.localPosition.z;
		
		SpinMasterDJ.Instance.PlayWallpaper();
	}
	
	void OnMouseUpAsButton()
	{
		if(playBuyState == PlayBuyState.Play)
		{
			// isExiting stops a second click from raising OnPlayGame again before the scene
			// changes.
			if(!isExiting)
			{
				isExiting = true;
				
				PlayerPrefs.SetString("CurrentCharacter", selectedCharacter.Name);
				PlayerPrefs.SetString("CurrentChaseObject", selectedBone.Name);
				
				if(OnPlayGame != null)
				{
					OnPlayGame();
				}
			}
		}
		else if(playBuyState == PlayBuyState.Buy)
		{
			// Purchase deducts the summed price only if enough coins exist; on success both items
			// are saved as owned, so DetermineRotation will later treat them as bought.
			if(Coins.Instance.Purchase(currentPrice))
			{
				PlayerPrefs.SetInt(selectedCharacter.Name, 1);
				PlayerPrefs.SetInt(selectedBone.Name, 1);
				
				selectedCharacter.UnlockCharacter();
				selectedBone.UnlockCharacter();
				
				CurrentChaseObject.SendMessage("SetUnlocked", true);

				playBuyState = PlayBuyState.Play;
				
				RotateClockwise();
				
				AudioManager.Instance.PlayAudioClip(BuyAudioClip, 1.0f, 0.6f);
				
				if(OnBuyCharacter != null)
				{
					OnBuyCharacter();
				}
			}
			else
			{
				AudioManager.Instance.PlayAudioClip(NotEnoughFundsAudioClip, 1.0f, 0.6f);
			}
		}
		else if(playBuyState == PlayBuyState.BuyIAP)
		{
			// Only ItemID "200_coins" starts a purchase; other items do nothing on click.
			if(currentIAPInfo.ItemID == "200_coins")
			{
				InAppPurchasing.Instance.Buy200Coins();
			}
		}
	}
	
	void FixedUpdate() 
	{
		switch(rotationState)
		{
			case RotationState.None:
				break;
			case RotationState.Clockwise:
				RotationClockwise();
				break;
			case RotationState.CounterClockwise:
				RotationCounterClockwise();
				break;
		}
	}
	
	public void SetCharacterState(CharacterModel selectedChar)
	{
		// Leaving the coin-pack state re-enables the chase object lists that SetIAPState disabled.
		if(playBuyState == PlayBuyState.BuyIAP)
		{
			AllChaseObjects.EnableForIAP();
			CurrentChaseObject.EnableForIAP();
		}
		
		SetCoinVisiblePosition();
		
		selectedCharacter = selectedChar;
		
		// The price sums both selections, or uses just one while the other is still null; e.g. 20
		// plus 5 shows "025".
		if(selectedBone != null)
		{
			currentPrice = selectedCharacter.Price + selectedBone.Price;
		}
		else
		{
			currentPrice = selectedCharacter.Price;
		}
		
		Price.text = currentPrice.ToString("000");
		
		DetermineRotation();
	}
	
	public void SetBoneState(CharacterModel selectedBone)
	{
		SetCoinVisiblePosition();

		this.selectedBone = selectedBone;
		
		if(selectedCharacter != null)
		{
			currentPrice = selectedCharacter.Price + this.selectedBone.Price;
		}
		else
		{
			currentPrice = this.selectedBone.Price;
		}
		
		Price.text = currentPrice.ToString("000");
		
		DetermineRotation();
	}
	
	private void DetermineRotation()
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, so an item never bought, or not yet
		// selected, counts as not owned.
		int characterBought = selectedCharacter != null ? PlayerPrefs.GetInt(selectedCharacter.Name) : 0;
		int boneBought = selectedBone != null ? PlayerPrefs.GetInt(selectedBone.Name) : 0;
		
		if(characterBought == 1 && boneBought == 1)
		{
			if(playBuyState == PlayBuyState.Buy || playBuyState == PlayBuyState.BuyIAP)
			{
				playBuyState = PlayBuyState.Play;

				RotateClockwise();
			}
		}
		else
		{
			// The button turns only when entering Buy from Play; moving between Buy and BuyIAP
			// keeps the same face.
			if(playBuyState == PlayBuyState.Play)
			{
				RotateCounterClockwise();
			}
			
			playBuyState = PlayBuyState.Buy;

		}
	}

	private void SetCoinVisiblePosition()
	{
		Vector3 coinPosition = Coin.transform.localPosition;
		coinPosition.z = coinZPosition;
		Coin.transform.localPosition = coinPosition;

		Vector3 currencyPosition = CurrencyText.transform.localPosition;
		currencyPosition.z = 0.0f;
		CurrencyText.transform.localPosition = currencyPosition;
	}
	
	private void SetCurrencyVisiblePositions()
	{
		Vector3 coinPosition = Coin.transform.localPosition;
		coinPosition.z = 0.0f;
		Coin.transform.localPosition = coinPosition;
		
		Vector3 currencyPosition = CurrencyText.transform.localPosition;
		currencyPosition.z = currencyZPosition;
		CurrencyText.transform.localPosition = currencyPosition;
	}
	
	public void SetIAPState(InAppPurchaseInfo iapInfo)
	{
		if(playBuyState == PlayBuyState.Play)
		{
			RotateCounterClockwise();
		}
		
		playBuyState = PlayBuyState.BuyIAP;
		
		SetCurrencyVisiblePositions();

		
		currentIAPInfo = iapInfo;
		float cost = iapInfo.Cost;
		
		if(iapInfo.ItemID == "200_coins")
		{
			Price.text = "$" + cost.ToString("0.00");
		}
		
		AllChaseObjects.DisableForIAP();
		CurrentChaseObject.DisableForIAP();
	}
	
	private void RotateClockwise()
	{
		rotationState = RotationState.Clockwise;
		// Targets accumulate without wrapping, e.g. 225 becomes 45 after a counter-clockwise turn
		// and 225 again after a clockwise one.
		targetYRotation += 180.0f;
	}
	
	private void RotateCounterClockwise()
	{
		rotationState = RotationState.CounterClockwise;
		targetYRotation -= 180.0f;
	}
	
	/// <summary>
	/// At 1440 degrees per second a 180 degree turn takes 0.125 seconds, 7 fixed steps of 0.02,
	/// with the last step clamped to the target.
	/// </summary>
	private void RotationClockwise()
	{
		if(rotation.y < targetYRotation){
			rotation.y += rotationSpeed * Time.fixedDeltaTime;
		}
		
		if(rotation.y >= targetYRotation){
			rotation.y = targetYRotation;
			rotationState = RotationState.None;
		}
		
		transform.eulerAngles = rotation;
	}
	
	private void RotationCounterClockwise()
	{
		
		if(rotation.y > targetYRotation){
			rotation.y -= rotationSpeed * Time.fixedDeltaTime;
		}
		
		if(rotation.y < targetYRotation){
			rotation.y = targetYRotation;
			rotationState = RotationState.None;
		}
		
		transform.eulerAngles = rotation;
	}
}
