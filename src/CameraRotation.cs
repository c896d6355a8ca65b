/*
 * Eases the camera's Euler angles toward a target that other objects set by message, and returns
 * it to a fixed view when a screenshot is captured.
 */
using UnityEngine;

public class CameraRotation : MonoBehaviour
{
	public float RotationSpeed;

	Vector3 currentRotation;
	Vector3 destinationRotation;

	void OnEnable()
	{
		CaptureScreenshot.OnCaptureScreenshot += ResetDestinationRotation;
	}

	void OnDisable()
	{
		CaptureScreenshot.OnCaptureScreenshot -= ResetDestinationRotation;
	}

	// Use this for initialization
	void Start ()
	{
		currentRotation = transform.eulerAngles;
		destinationRotation = currentRotation;
	}

	void FixedUpdate ()
	{
		Vector3 distance = destinationRotation - currentRotation;

		// Each fixed step closes RotationSpeed × step of the gap (with 2 and a 0.02 s step, 4%);
		// once the squared gap is under 0.001 the angles snap to the target.
		if(distance.sqrMagnitude > 0.001f)
		{
			currentRotation += distance * RotationSpeed * Time.fixedDeltaTime;
		}
		else
		{
			currentRotation = destinationRotation;
		}
		
		transform.eulerAngles = currentRotation;
	}

	/// <summary>
	/// Called by name through SendMessage, so renaming it breaks those callers without a compile
	/// error.
	/// </summary>
	void SetDestinationRotation (Vector3 newDestinationRotation)
	{
		destinationRotation = newDestinationRotation;
	}

	void ResetDestinationRotation ()
	{
		destinationRotation = new Vector3(30f, 45f, 0f);	
	}
}
