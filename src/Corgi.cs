/*
 * Drops the player in from above, then each new touch casts a ray down from the chase object to
 * find a platform, sends JumpedOff and JumpedOn messages, and plays a coroutine hop; a miss ends
 * the run. Static events announce game start, each successful jump and death, and screenshot or
 * bone events start two different death animations.
 */
using UnityEngine;
using System.Collections;

public class Corgi : MonoBehaviour
{
	public delegate void DefaultAction ();
	public static event DefaultAction OnStartGame;
	public static event DefaultAction OnPlatformJump;
	public static event DefaultAction OnCorgiDeath;

	const float OffScreenY = 32f;
	const float FallSpeed = 5f;
	const float JumpSpeed = 5f;
	const float JumpScale = 0.25f;
	const float rayDistance = 1.2f;

	/// <summary>
	/// 256 is bit 8, so the ray only hits objects on layer 8.
	/// </summary>
	const int platformLayerMask = 256;

	Vector3 currentPosition;
	Vector3 destinationPosition;
	Quaternion currentRotation;
	Quaternion destinationRotation;
	Vector3 currentScale;

	bool isActive;
	/// <summary>
	/// The platform stood on; it gets JumpedOff before the next ray is cast.
	/// </summary>
	GameObject currentPlatform;
	
	Transform chaseObject;
	/// <summary>
	/// Null until TransitionIn finishes and finds it by tag.
	/// </summary>
	public Transform ChaseObject
	{
		get
		{
			return chaseObject;
		}
	}

	void OnEnable()
	{
		CaptureScreenshot.OnCaptureScreenshot += StartDeathAnimation;
		Bone.OnBoneDeath += StartBoneDeathAnimation;
	}

	void OnDisable()
	{
		CaptureScreenshot.OnCaptureScreenshot -= StartDeathAnimation;
		Bone.OnBoneDeath -= StartBoneDeathAnimation;
	}

	// Use this for initialization
	void Start ()
	{
		currentPosition = transform.localPosition;
		// Starts 32 units above its resting height; TransitionIn drops it to y 0.
		currentPosition.y += OffScreenY;
		transform.localPosition = currentPosition;

		currentRotation = transform.rotation;

		currentScale = transform.localScale;

		StartCoroutine(TransitionIn());
	}

	void Update ()
	{
		if(!isActive)
		{
			return;
		}
		
		// Every touch that began this frame triggers a jump until one misses, so two fingers in
		// one frame jump twice.
		for(int i = 0; isActive && i < Input.touches.Length; i++)
		{
			if(Input.touches[i].phase == TouchPhase.Began)
			{
				CalculateJump();
			}
		}
	}

	public void SetDestination (Vector3 destination)
	{
		destinationPosition = destination;
	}

	void CalculateJump ()
	{
		if(currentPlatform != null)
		{
			currentPlatform.SendMessage("JumpedOff", this);
			// Re-read because JumpedOff may unparent the corgi, which changes what its local
			// position means.
			currentPosition = transform.localPosition;
		}

		RaycastHit hit;
		Ray ray = new Ray(chaseObject.position, Vector3.down);
		
		// The ray reaches only 1.2 units; no platform below stops touch input and announces death.
		if(Physics.Raycast(ray, out hit, rayDistance, platformLayerMask))
		{
			currentPlatform = hit.transform.gameObject;
			currentPlatform.SendMessage("JumpedOn", this);
			// Re-read again because JumpedOn may parent the corgi and call SetDestination, so the
			// hop's start and end share that local space.
			currentPosition = transform.localPosition;
			destinationRotation = chaseObject.rotation;

			Jump();

			if(OnPlatformJump != null)
			{
				OnPlatformJump.Invoke();
			}
		}
		else
		{
			isActive = false;

			if(OnCorgiDeath != null)
			{
				OnCorgiDeath.Invoke();
			}
		}
	}

	IEnumerator TransitionIn ()
	{
		yield return new WaitForSeconds(0.6f);

		// Each fixed step closes FallSpeed × step of the remaining drop (10% at 0.02 s), snapping
		// to 0 within 0.1; only then are touches accepted and OnStartGame fired.
		float distance = 0 - currentPosition.y;

		while (Mathf.Abs(distance) > 0.1f) 
		{
			currentPosition.y += distance * FallSpeed * Time.fixedDeltaTime;
			transform.localPosition = currentPosition;

			distance = 0 - currentPosition.y;

			yield return new WaitForFixedUpdate();
		}

		currentPosition.y =  0;
		transform.localPosition = currentPosition;
		isActive = true;
		
		chaseObject = GameObject.FindGameObjectWithTag("ChaseObject").transform;

		if(OnStartGame != null)
		{
			OnStartGame.Invoke();
		}
	}

	void Jump ()
	{
		StartCoroutine(AnimateJumpPosition());
		StartCoroutine(AnimateJumpScale());
	}

	IEnumerator AnimateJumpPosition ()
	{
		float timer = 0f;
		// Starting one step in: with JumpSpeed 5 and a 0.02 s step the timer runs 0.1, 0.2 … so
		// the hop takes about ten steps and peaks 1.75 units up at 0.5.
		timer += Time.fixedDeltaTime * JumpSpeed;
		float startingX = currentPosition.x;
		float startingY = currentPosition.y;
		float startingZ = currentPosition.z;

		Quaternion startingRotation = currentRotation;

		while (timer < 1f)
		{
			currentPosition.x = Mathf.Lerp(startingX, destinationPosition.x, timer);
			currentPosition.z = Mathf.Lerp(startingZ, destinationPosition.z, timer);

			float height = Mathf.Sin (timer * Mathf.PI) * 1.75f;
			currentPosition.y = startingY + height;

			transform.localPosition = currentPosition;
		
			currentRotation = Quaternion.Lerp(startingRotation, destinationRotation, timer);
			transform.rotation = currentRotation;

			timer += Time.fixedDeltaTime * JumpSpeed;

			yield return new WaitForFixedUpdate();
		}

		// Set outright because the loop stops before the timer reaches 1.
		currentPosition.x = destinationPosition.x;
		currentPosition.z = destinationPosition.z;
		currentPosition.y = startingY;
		transform.localPosition = currentPosition;

		currentRotation = destinationRotation;
		transform.rotation = currentRotation;
	}

	IEnumerator AnimateJumpScale ()
	{		
		float timer = 0f;
		timer += Time.fixedDeltaTime * JumpSpeed;

		// Runs to 2, so the sine stretches y to 1.25 during the hop, then squashes to 0.75 for as
		// long again, ending at scale one on every axis.
		while (timer < 2f)
		{
			float scale = 1 + Mathf.Sin (timer * Mathf.PI) * JumpScale;
			currentScale.y = scale;
			transform.localScale = currentScale;
			
			timer += Time.fixedDeltaTime * JumpSpeed;
			
			yield return new WaitForFixedUpdate();
		}
		
		currentScale = Vector3.one;
		transform.localScale = currentScale;
	}

	void StartDeathAnimation()
	{
		// Does nothing before the intro drop finishes, since chaseObject is still null.
		if(chaseObject != null)
		{	
			destinationPosition = chaseObject.position;
			destinationPosition.y = 0;
			destinationRotation = chaseObject.rotation;

			StartCoroutine(AnimateDeath());
		}
	}

	IEnumerator AnimateDeath ()
	{
		StartCoroutine(AnimateJumpScale());
		// Waits for the hop to land while the squash runs alongside.
		yield return StartCoroutine(AnimateJumpPosition());

		float timer = 0f;
		timer += Time.fixedDeltaTime * FallSpeed;
		
		// The timer grows 0.1 per 0.02 s step, so the fall lasts about 320 steps and ends near y
		// -160, turning 90° per second about x.
		while (timer < OffScreenY)
		{	
			currentPosition.y = (-timer * FallSpeed);
			transform.localPosition = currentPosition;
			
			transform.Rotate (90 * Time.fixedDeltaTime, 0, 0);

			timer += Time.fixedDeltaTime * FallSpeed;
			
			yield return new WaitForFixedUpdate();
		}
	}

	void StartBoneDeathAnimation ()
	{		
		isActive = false;
		
		// Leaving kinematic mode hands the body to physics, then a one-off torque spins it about
		// its own z.
		Rigidbody body = GetComponent<Rigidbody>();
		body.isKinematic = false;
		body.AddRelativeTorque(0, 0, 100, ForceMode.Impulse);

		if(OnCorgiDeath != null)
		{
			OnCorgiDeath.Invoke();
		}
	}
}
