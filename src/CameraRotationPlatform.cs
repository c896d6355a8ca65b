/*
 * Landing here asks the main camera to roll 90° either way or 180° about z; leaving asks it to
 * restore its default view.
 */
using UnityEngine;

public class CameraRotationPlatform : Platform 
{	
	public override void JumpedOn (Corgi corgi)
	{
		base.JumpedOn(corgi);
		
		Vector3 rotation = Camera.main.transform.eulerAngles;
		
		// With int bounds the upper value 3 is excluded, so the three cases are equally likely.
		switch (Random.Range(0, 3))
		{
			case 0: 
				rotation.z += 90;
				break;
				
			case 1:
				rotation.z -= 90;
				break;
				
			case 2:
				rotation.z += 180;
				break;
		}
		
		Camera.main.SendMessage("SetDestinationRotation", rotation);
	}
	
	public override void JumpedOff (Corgi corgi)
	{
		base.JumpedOff(corgi);
		
		Camera.main.SendMessage("ResetDestinationRotation");
	}
}
