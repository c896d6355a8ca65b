/*
 * Shows one digit by activating the object at that index in Digits and deactivating the one shown
 * before.
 */
using UnityEngine;

public class Digit : MonoBehaviour 
{
	public GameObject[] Digits;
	
	private int currentDigit;
	
	public void EnableDigit(int digit)
	{
		if(currentDigit != digit)
		{
			Digits[currentDigit].SetActive(false);
			Digits[digit].SetActive(true);

			currentDigit = digit;
		}
	}
}
