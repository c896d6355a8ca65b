/*
 * Bobs an object up and down on a sine wave once StartHovering has been called and Delay seconds
 * have passed, centring the bob on the height captured when the delay ends.
 */
using UnityEngine;
using System.Collections;

public class ButtonHover : MonoBehaviour 
{
	private float timer;
	public float Delay;
	public float HeightOffset;
	public float Speed;
	
	private bool isHovering;
	
	private float positionY;

	// Use this for initialization
	void Start () {
	
		timer = 0.0f;
	}
	
	void StartHovering()
	{
		StartCoroutine(Hover());
	}
	
	IEnumerator Hover()
	{
		yield return new WaitForSeconds(Delay);
		positionY = transform.localPosition.y;
		isHovering = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(isHovering)
		{
			timer += Time.deltaTime * Speed;
			
			// Subtracting a full period keeps timer small without changing the sine value.
			if(timer > Mathf.PI * 2.0f)
			{
				timer -= Mathf.PI * 2.0f;	
			}
			
			Vector3 position = transform.localPosition;
			position.y = positionY + Mathf.Sin(timer) * HeightOffset;
			transform.localPosition = position;
		}
	}
}
