/*
 * Plays a quick squash on click: the button shrinks by up to 0.2 in x and y along a half sine
 * wave, then returns to the scale saved at Start.
 */
using UnityEngine;
using System.Collections;

public class GameOverButton : MonoBehaviour 
{
	private Vector3 defaultScale;

	// Use this for initialization
	void Start () 
	{
		defaultScale = transform.localScale;
	}
	
	void OnMouseUpAsButton()
	{
		ButtonPress();
	}
	
	public void ButtonPress()
	{
		transform.localScale = defaultScale;

		StartCoroutine(ButtonPressRoutine());
	}
	
	IEnumerator ButtonPressRoutine()
	{
		float timer = 0.0f;
		Vector3 scale = transform.localScale;
		
		while(timer < Mathf.PI)
		{
			yield return null;
			// At 16 radians per second the half wave of pi lasts about 0.2 seconds.
			timer += Time.deltaTime * 16.0f;
			scale.x = defaultScale.x - Mathf.Sin(timer) * 0.2f;
			scale.y = defaultScale.y - Mathf.Sin(timer) * 0.2f;
			
			transform.localScale = scale;
		}
		
		scale.x = defaultScale.x;
		scale.y = defaultScale.y;
		transform.localScale = scale;
	}
}
