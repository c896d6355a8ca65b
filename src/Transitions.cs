using UnityEngine;

/// <summary>
/// Sends messages to this object and all its children; elements without the method are skipped.
/// </summary>
public class Transitions : MonoBehaviour {

	// Use this for initialization
	void Start () {

		// set this transitoin group off screen
		BroadcastMessage ("SetOffScreenPosition", SendMessageOptions.DontRequireReceiver); 
	}
	
	void BroadcastTransitionOut () {

		// tell all transitions to go off screen
		BroadcastMessage ("TriggerTransitionOut", SendMessageOptions.DontRequireReceiver); 

	}

	void BroadcastTransitionIn () {
	
		// tell all transitions to come onto the scren
		BroadcastMessage ("TriggerTransitionIn", SendMessageOptions.DontRequireReceiver); 

		// buttons start bobbing after their own delay, once they have slid in
		BroadcastMessage ("StartHovering", SendMessageOptions.DontRequireReceiver); 
	}

	void OnEnable () {

		// Elements come in on every screenshot capture; unsubscribing in OnDisable keeps a
		// disabled group from receiving it.
		CaptureScreenshot.OnCaptureScreenshot += BroadcastTransitionIn;
	}

	void OnDisable () {

		CaptureScreenshot.OnCaptureScreenshot -= BroadcastTransitionIn;
	}
}
