/*
 * Does the same for chase objects along z, using the saved "CurrentChaseObject" with "Bone" as
 * default; with no matching child the position is left unchanged.
 */
using UnityEngine;

public class LoadShoppingChaseObject : MonoBehaviour 
{
	private Vector3 position;
	
	void Awake() 
	{
		string currentChaseObject = PlayerPrefs.GetString("CurrentChaseObject", "Bone");

		position = transform.localPosition;
		
		for(int i = 0; i < transform.childCount; i++)
		{
			Transform objectT = transform.GetChild(i);
			
			if(currentChaseObject == objectT.name)
			{
				position.z = -objectT.position.z;
			}
		}
		
		transform.localPosition = position;
	}
}
