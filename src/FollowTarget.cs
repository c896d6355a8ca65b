/*
 * From game start until the corgi dies, eases this object each fixed step toward a point one unit
 * below the tagged player.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour 
{	
	Transform target;
	public float MovementSpeed;
	
	Vector3 currentPosition;
	Vector3 targetPosition;

	bool isFollowingTarget;

	void OnEnable ()
	{
		Corgi.OnStartGame += StartFollowingTarget;
		Corgi.OnCorgiDeath += StopFollowingTarget;
	}

	void OnDisable ()
	{
		Corgi.OnStartGame -= StartFollowingTarget;
		Corgi.OnCorgiDeath -= StopFollowingTarget;
	}

	void StartFollowingTarget ()
	{
		isFollowingTarget = true;

		// Found by tag at game start, so the player must exist and be tagged by then.
		target = GameObject.FindGameObjectWithTag("Player").transform;
		targetPosition = target.position;
	}

	void StopFollowingTarget ()
	{
		isFollowingTarget = false;
	}
	
	// Use this for initialization
	void Start ()
	{
		currentPosition = transform.position;
	}
	
	void FixedUpdate ()
	{
		if(isFollowingTarget)
		{
			targetPosition = target.position;
			targetPosition.y -= 1;
			
			Vector3 distance = targetPosition - transform.position;
			
			// Moves MovementSpeed × step of the gap each step (with 3 and 0.02 s, 6%); within
			// about 0.03 units it holds still rather than snapping.
			if(distance.sqrMagnitude > 0.001f)
			{
				currentPosition += distance * MovementSpeed * Time.fixedDeltaTime;
			}
			
			transform.position = currentPosition;
		}
	}
}
