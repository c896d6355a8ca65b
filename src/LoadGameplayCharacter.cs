/*
 * Spawns the chosen character prefab at the origin for gameplay, matching the saved
 * "CurrentCharacter" name against prefab names, after marking "Corgi" as owned so the default
 * counts as bought.
 */
using UnityEngine;

public class LoadGameplayCharacter : MonoBehaviour 
{
	public GameObject[] Characters;
	
	void Awake() 
	{
		PlayerPrefs.SetInt("Corgi", 1);
		
		string currentCharacter = PlayerPrefs.GetString("CurrentCharacter", "Corgi");

		for(int i = 0; i < Characters.Length; i++)
		{
			if(currentCharacter == Characters[i].name)
			{
				GameObject character = (GameObject)Instantiate(Characters[i]);
				character.transform.position = Vector3.zero;
			}
		}	
	}
}
