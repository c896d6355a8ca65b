using UnityEngine;

/// <summary>
/// Eases the orthographic size toward 16 after a screenshot capture, then stops updating.
/// </summary>
public class CameraZoomOut : MonoBehaviour
{
	public float TransitionSpeed;

	bool isZoomingOut;
	float currentDistance;
	float targetDistance;
	Camera cameraComponent;

	// Use this for initialization
	void Start ()
	{
		cameraComponent = GetComponent<Camera>();
		currentDistance = cameraComponent.orthographicSize;
		targetDistance = 16;
	}

	void OnEnable ()
	{
		CaptureScreenshot.OnCaptureScreenshot += ZoomOut;
	}

	void OnDisable ()
	{
		CaptureScreenshot.OnCaptureScreenshot -= ZoomOut;
	}
	
	void ZoomOut ()
	{
		isZoomingOut = true;
	}
	
	void FixedUpdate ()
	{
		if(isZoomingOut)
		{
			float distance = targetDistance - currentDistance;

			// Each step closes a TransitionSpeed fraction of the gap; without the snap the size
			// would approach 16 forever and never clear isZoomingOut.
			if(Mathf.Abs(distance) > 0.01f)
			{
				currentDistance += distance * TransitionSpeed * Time.fixedDeltaTime;
			}
			else
			{
				currentDistance = targetDistance;
				isZoomingOut = false;
			}

			cameraComponent.orthographicSize = currentDistance;
		}
	}
}
