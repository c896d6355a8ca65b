/*
 * Slides this row of characters along x by setting its local x to the negated world x of the child
 * named by the saved "CurrentCharacter"; with no matching child the position is left unchanged.
 */
using UnityEngine;

public class LoadShoppingCharacter : MonoBehaviour
{
	private Vector3 position;
	
	void Awake() 
	{
		string currentCharacter = PlayerPrefs.GetString("CurrentCharacter", "Corgi");

		position = transform.localPosition;
		
		for(int i = 0; i < transform.childCount; i++)
		{
			Transform objectT = transform.GetChild(i);
			
			if(currentCharacter == objectT.name)
			{
				position.x = -objectT.position.x;
			}
		}
		
		transform.localPosition = position;
	}
}
