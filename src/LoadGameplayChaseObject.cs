/*
 * Spawns the saved chase object, "Bone" by default, as a child of this object at a fixed local
 * offset and scale 1.5, after marking "Bone" as owned. Names are matched against prefab names; no
 * match spawns nothing and duplicate names spawn several.
 */
using UnityEngine;

public class LoadGameplayChaseObject : MonoBehaviour 
{
	public GameObject[] ChaseObjects;
	
	void Awake() 
	{
		PlayerPrefs.SetInt("Bone", 1);
		
		string currentChaseObject = PlayerPrefs.GetString("CurrentChaseObject", "Bone");

		for(int i = 0; i < ChaseObjects.Length; i++)
		{
			if(currentChaseObject == ChaseObjects[i].name)
			{
				GameObject chaseObject = (GameObject)Instantiate(ChaseObjects[i]);
				chaseObject.transform.parent = transform;
				chaseObject.transform.localPosition = new Vector3(0.0f, 1.0f, 2.6f);
				chaseObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
			}
		}	
	}
}
