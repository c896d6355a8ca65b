/*
 * Slides back and forth along z at 3 units per second within 2 units of destinationPosition,
 * carrying the corgi as a child while it stands there; space markers at both turning points are
 * created at start and destroyed on transition out.
 */
using UnityEngine;

public class FrontToBackPlatform : Platform
{
	private enum MovementState
	{
		FrontToBack,
		BackToFront
	}
	
	MovementState movementState;

	const float movementSpeed = 3f;
	const float movementDistance = 2f;
	
	GameObject reservationSpaceFront;
	GameObject reservationSpaceBack;
	
	public override void Start ()
	{
		base.Start();
		
		movementState = MovementState.FrontToBack;
		
		// Markers are placed at the two turning points, after base.Start has run.
		Vector3 position = destinationPosition;
		position.z += movementDistance;
		reservationSpaceFront = Instantiate(PlatformSpaceReservation, position, Quaternion.identity) as GameObject;
		
		position = destinationPosition;
		position.z -= movementDistance;
		reservationSpaceBack = Instantiate(PlatformSpaceReservation, position, Quaternion.identity) as GameObject;
	}
	
	public override void Idle ()
	{
		base.Idle();
		
		if(movementState == MovementState.FrontToBack)
		{
			currentPosition.z -= movementSpeed * Time.fixedDeltaTime;
			
			// Past an end the position is clamped and the direction flips; the second check is not
			// an else, so a turn at the back also moves one step forward in the same call. A full
			// cycle covers 8 units, about 2.7 s.
			if(currentPosition.z < destinationPosition.z - movementDistance)
			{
				movementState = MovementState.BackToFront;
				currentPosition.z = destinationPosition.z - movementDistance;
			}
		}
		
		if(movementState == MovementState.BackToFront)
		{
			currentPosition.z += movementSpeed * Time.fixedDeltaTime;
			
			if(currentPosition.z > destinationPosition.z + movementDistance)
			{
				movementState = MovementState.FrontToBack;
				currentPosition.z = destinationPosition.z + movementDistance;
			}
		}
		
		transform.position = currentPosition;
	}
	
	public override void JumpedOn (Corgi corgi)
	{
		base.JumpedOn(corgi);
		
		// Parented, the corgi rides along, and its hop target (0, 0.6, 0) is in the platform's
		// local space, just above its centre.
		corgi.transform.parent = transform;
		corgi.SetDestination(new Vector3(0, 0.6f, 0));
	}
	
	public override void JumpedOff (Corgi corgi)
	{
		base.JumpedOff(corgi);
		
		// Unparented so its position is back in world space before the next hop.
		corgi.transform.parent = null;
	}
	
	public override void TriggerTransitionOut ()
	{
		base.TriggerTransitionOut();
		
		Destroy(reservationSpaceFront);
		Destroy(reservationSpaceBack);
	}
}
