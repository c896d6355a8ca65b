using UnityEngine;

public class LoadGameplayChaseObject : MonoBehaviour 
{
	public GameObject[] ChaseObjects;
	
	void Awake() 
	{
		PlayerPrefs.SetInt("Bone", 1);
		
		string currentCharacter = PlayerPrefs.GetString("CurrentChaseObject", "Bone");

		for(int i = 0; i < ChaseObjects.Length; i++)
		{
			if(currentCharacter == ChaseObjects[i].name)
			{
				GameObject characterTemp = (GameObject)Instantiate(ChaseObjects[i]);
				characterTemp.transform.parent = transform;
				characterTemp.transform.localPosition = new Vector3(0.0f, 1.0f, 2.6f);
				characterTemp.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
			}
		}	
	}
}
