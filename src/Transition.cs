using UnityEngine;

/// <summary>
/// Drives one element through delay, slide and idle states in FixedUpdate; SetOffScreenPosition or
/// a trigger must run before a slide, since Awake leaves the destinations at zero.
/// </summary>
public class Transition : MonoBehaviour {
	
	// offsets, for start position
	public float offScreenX;
	public float offScreenY;
	public float rotationOffset;
	public float slideSpeed = 5f;
	public float deadZone = 0.01f;

	// keep track of target positions
	private TransitionState transitionState;
	private float timer;
	public float timeDelay;
	
	// vectors for transitions
	private Vector3 positionDestinationA;		// overshoot destination
	private Vector3 positionDestinationB;		// end destination
	private Vector3 currentPosition;
	private Vector3 currentRotation;
	private Vector3 rotationDestination;
	
	// overshoot increments over x and y
	public float overShootX;
	public float overShootY;

	// source position to derive offscreen and overshoot
	private Vector3 originalPosition;

	public enum TransitionState { 
		DelayIn, 
		TransitionIn, 
		Idle, 
		DelayOut,
		TransitionOut
	};

	public TransitionState CurrentState {
		get { 
			return transitionState;
		}
	}

	void Awake () {
		originalPosition = transform.localPosition;
		currentPosition = originalPosition;
		transitionState = TransitionState.Idle;
		timer = 0f;

		// Flipping the sign makes the overshoot point away from the off-screen side, so the
		// element passes its rest spot before settling back.
		if (offScreenX < 0f) {
			overShootX = -overShootX;
		}

		if (offScreenY < 0f) {
			overShootY = -overShootY;
		}
	}

	void FixedUpdate () {

		// finite state machine for different transition states
		switch (transitionState) {
				
		case TransitionState.DelayIn:
			UpdateDelayIn ();
			break;

		case TransitionState.TransitionIn:
			UpdateTransitionIn ();
			break;

		case TransitionState.TransitionOut:
			UpdateTransitionOut ();
			break;

		case TransitionState.Idle:
			UpdateIdle ();
			break;

		case TransitionState.DelayOut:
			UpdateDelayOut ();
			break;
		}
	}

	// waits until state timer expires
	void UpdateDelayIn () {
		timer += Time.fixedDeltaTime;
		
		if (timer >= timeDelay) {
			transitionState = TransitionState.TransitionIn;
		}
	}
	
	// moves image from off screen into second destination
	void UpdateTransitionIn () {
		// Each step closes a fraction of the gap, slideSpeed * fixedDeltaTime; at 5 and 0.02 that
		// is 10% per step.
		currentPosition += (positionDestinationA - currentPosition) * slideSpeed * Time.fixedDeltaTime;
		// The overshoot target itself eases toward the rest spot at three quarters of the slide
		// rate, so the element chases a moving point and curves in.
		positionDestinationA += (positionDestinationB - positionDestinationA) * slideSpeed * Time.fixedDeltaTime * 0.75f;

		// Euler angles are eased per axis, so a gap that crosses 0/360 turns the long way round.
		currentRotation += (rotationDestination - currentRotation) * slideSpeed * Time.fixedDeltaTime;

		// is the position close enough to destination?
		if (Vector3.Distance (currentPosition, positionDestinationB) < deadZone) {

			// set image to idle, at its destination
			// ( if we don't do this asymptotic x.0000001 values 
			// can build up in the image's position )
			ActivateIdle ();
		}

		// move the image to its current position
		transform.localPosition = currentPosition;
		transform.localEulerAngles = currentRotation;
	}


	public void ActivateIdle () {

		// snap to destination
		currentPosition = positionDestinationB;
		currentRotation = rotationDestination;
		transitionState = TransitionState.Idle;

		transform.localPosition = currentPosition;
		transform.localEulerAngles = currentRotation;
	}

	// sets up the original and off screen transitions
	public void SetOffScreenPosition () {

		// Resets the state so a slide already running stops here instead of pulling the element
		// back.
		transitionState = TransitionState.Idle;
		currentPosition = originalPosition;

		// set the off screen position for the image
		currentPosition.x += offScreenX;
		currentPosition.y += offScreenY;

		// add on the overshoot for the transition in
		positionDestinationA = originalPosition;
		positionDestinationA.x -= overShootX;
		positionDestinationA.y -= overShootY;

		// set the end position to the original position
		positionDestinationB = originalPosition;

		// Rotation rests at the current angles and starts offset on y only; calling this twice
		// stacks nothing, but a mid-rotation call takes the current angle as rest.
		currentRotation = transform.localEulerAngles;
		rotationDestination = transform.localEulerAngles;
		currentRotation.y += rotationOffset;

		// move and rotate it to the off screen starting position
		transform.localPosition = currentPosition;
		transform.localEulerAngles = currentRotation;
	}

	// wait for time delay and then transition in
	public void TriggerTransitionIn () {
		SetOffScreenPosition ();
		// The timer restarts after the state change so every element waits its full timeDelay.
		transitionState = TransitionState.DelayIn;
		timer = 0;
	}

	void UpdateIdle () {
	}

	// waits until state timer expires, then transitions out
	void UpdateDelayOut () {
		timer += Time.fixedDeltaTime;
		
		if (timer >= timeDelay) {
			timer = 0;
			transitionState = TransitionState.TransitionOut;
		}
	}

	public void TriggerTransitionOut () {
		transitionState = TransitionState.DelayOut;

		// store the current position
		currentPosition = transform.localPosition;
		// Out-slide targets are measured from where the element is now, not from originalPosition.
		positionDestinationB = currentPosition;
		positionDestinationB.x += offScreenX;
		positionDestinationB.y += offScreenY;

		// add on the overshoot for the transition out
		positionDestinationA = positionDestinationB;
		positionDestinationA.x -= overShootX;
		positionDestinationA.y -= overShootY;

		currentRotation = transform.localEulerAngles;
		rotationDestination = transform.localEulerAngles;
		rotationDestination.y += rotationOffset;

		// keep it at its current position and rotation
		transform.localPosition = currentPosition;
		transform.localEulerAngles = currentRotation;

		timer = 0;
	}

	public void TriggerIdle () {
		transitionState = TransitionState.Idle;
	}
	// moves image from its current position to off screen
	void UpdateTransitionOut () {
		currentPosition += (positionDestinationA - currentPosition) * slideSpeed * Time.fixedDeltaTime;
		// Outbound, the target moves faster than inbound, 1.25 versus 0.75, shortening the
		// overshoot.
		positionDestinationA += (positionDestinationB - positionDestinationA) * slideSpeed * Time.fixedDeltaTime * 1.25f;

		currentRotation += (rotationDestination - currentRotation) * slideSpeed * Time.fixedDeltaTime;
		
		// is the position close enough to destination?
		if (Vector3.Distance (currentPosition, positionDestinationB) < deadZone) {
			
			// set image to idle, at its destination
			// ( if we don't do this asymptotic x.0000001 values 
			// can build up in the image's position )
			ActivateIdle ();
		}
		
		// move the image to its current position
		transform.localPosition = currentPosition;
		transform.localEulerAngles = currentRotation;
	}

	/// <summary>
	/// Takes effect only at the next SetOffScreenPosition or TriggerTransitionIn.
	/// </summary>
	public void SetOriginalPosition (Vector3 newOriginalPosition) {
		originalPosition = newOriginalPosition;
	}
}
