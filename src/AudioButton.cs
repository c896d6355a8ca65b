/*
 * Toggles game audio between full volume and mute from a clickable mesh button, saving the choice
 * under the "Volume" preference and swapping the button mesh to show it.
 */
using UnityEngine;

public class AudioButton : MonoBehaviour 
{
	private bool isActive;
	
	public Mesh ActiveMaterial;
	public Mesh InActiveMaterial;
	
	private MeshFilter meshFilter;

	void Awake() 
	{
		meshFilter = GetComponent<MeshFilter>();
		
		AudioListener.volume = PlayerPrefs.GetFloat("Volume", 1.0f);
		
		// Stored volumes above 0.5 count as on; exactly 0.5 shows the muted mesh.
		if(AudioListener.volume > 0.5f)
		{
			isActive = true;
			meshFilter.mesh = ActiveMaterial;
		}
		else
		{
			isActive = false;
			meshFilter.mesh = InActiveMaterial;
		}
	}
	
	void OnMouseUpAsButton() 
	{
		if(isActive)
		{
			isActive = false;
			meshFilter.mesh = InActiveMaterial;
			PlayerPrefs.SetFloat("Volume", 0.0f);
			AudioListener.volume = 0.0f;
		}
		else
		{
			isActive = true;
			meshFilter.mesh = ActiveMaterial;
			PlayerPrefs.SetFloat("Volume", 1.0f);
			AudioListener.volume = 1.0f;
		}
	}
}
