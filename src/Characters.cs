/*
 * Drags a carousel along one local axis by touch. A touch that begins on a layer 10 collider
 * tagged TagCollider turns dragging on. Each move then shifts the position and records the last
 * step as momentum, and while no finger is down the momentum decays and the carousel keeps
 * sliding. Every frame the position is clamped between MinX and 0 and written to localPosition,
 * unless DisableMovement or DisableForIAP has frozen it.
 */
using UnityEngine;

public class Characters : MonoBehaviour {
    private const float movementSpeed = 300f;


    public enum MovementAxis {
        x,
        y,
        z
    }

    /// <summary>
    /// A raycast hit must carry this tag for a touch to start a drag.
    /// </summary>
    public string TagCollider;
    public MovementAxis Axis;
    /// <summary>
    /// Lower bound on the chosen axis; the upper bound is always 0.
    /// </summary>
    public float MinX;

    private float momentum;
    private Vector3 position;
    private bool isDisabled;
    private bool moveEnabled;

    void OnEnable() {
    }
    void OnDisable() {
    }
    void DisableMovement() {
        isDisabled = true;
    }

    // Use this for initialization
    void Start() {
        this.position = this.transform.localPosition;
        this.momentum = 0;
    }

    // Update is called once per frame
    void Update() {
        if (isDisabled == true) {
            return;
        }

        if (Input.touches.Length > 0) {
            if (Input.touches[0].phase == TouchPhase.Began) {
                Ray ray = Camera.main.ScreenPointToRay(Input.touches[0].position);

                RaycastHit hit;
                // Only layer 10 is tested, up to 500 units away.
                if (Physics.Raycast(ray, out hit, 500f, 1 << 10)) {
                    if (hit.transform.tag == this.TagCollider) {
                        this.moveEnabled = true;
                    }
                }
            }
            else if (Input.touches[0].phase == TouchPhase.Moved) {
                if (moveEnabled == true) {
                    TouchMove();
                }
            }
            else if (Input.touches[0].phase == TouchPhase.Ended) {
                if (moveEnabled == true) {
                    this.moveEnabled = false;
                }
            }
        }
        else {
            // With no touch at all the carousel coasts. A finger held still applies neither a drag
            // step nor momentum.
            MomentumDeceleration();
        }

        ClampPosition();

        this.transform.localPosition = this.position;
    }

    /// <summary>
    /// Only x and z are handled; with Axis set to y nothing is clamped or moved.
    /// </summary>
    private void ClampPosition() {
        if (Axis == MovementAxis.x) {
            position.x = Mathf.Clamp(position.x, MinX, 0);
        }
        else if (Axis == MovementAxis.z) {
            position.z = Mathf.Clamp(position.z, MinX, 0);
        }
    }

    void TouchMove() {
        if (this.Axis == MovementAxis.x) {
            // Horizontal finger motion drives both axes. On z it is subtracted, and
            // MomentumDeceleration subtracts too, so coasting continues in the same direction.
            this.position.x += FixTouchDelta(Input.touches[0]).x * .016f;
            this.momentum = FixTouchDelta(Input.touches[0]).x * .016f;
        }
        else if (this.Axis == MovementAxis.z) {
            this.position.z -= FixTouchDelta(Input.touches[0]).x * .016f;
            this.momentum = FixTouchDelta(Input.touches[0]).x * .016f;
        }
    }

    void MouseMove() {
        if (this.Axis == MovementAxis.x) {
            this.position.x += Input.GetAxis("Mouse X") / Screen.width * movementSpeed;
        }
        else if (this.Axis == MovementAxis.z) {
            this.position.z -= Input.GetAxis("Mouse X") / Screen.width * movementSpeed;
        }
    }

    void MouseMomentum() {
        this.momentum = Input.GetAxis("Mouse X") / Screen.width * movementSpeed;
    }

    /// <summary>
    /// Each frame momentum loses 4 times the frame time's share of itself, so 0.5 at 0.0167 s
    /// becomes about 0.467. It is set to zero once it falls under 0.01.
    /// </summary>
    public void MomentumDeceleration() {
        // momentum decceleration
        this.momentum += (0f - this.momentum) * 4f * Time.deltaTime;
        // if momentum is above threshold
        if (Mathf.Abs(this.momentum) > 0.01f) {
            if (this.Axis == MovementAxis.x) {
                this.position.x += this.momentum;
            }
            else if (this.Axis == MovementAxis.z) {
                this.position.z -= this.momentum;
            }
        }
        else {
            this.momentum = 0;
        }
    }

    /// <summary>
    /// Freezes input and hides every active MeshRenderer under this object; EnableForIAP reverses
    /// both.
    /// </summary>
    public void DisableForIAP() {
        isDisabled = true;
        MeshRenderer[] meshes = GetComponentsInChildren<MeshRenderer>();
        for(int i = 0; i < meshes.Length; i++) {
            meshes[i].enabled = false;
        }
    }

    public void EnableForIAP() {
        isDisabled = false;
        MeshRenderer[] meshes = GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < meshes.Length; i++) {
            meshes[i].enabled = true;
        }
    }

    public static Vector2 FixTouchDelta(Touch touch) {
        // Rescales the touch delta to this frame's length: a frame of 0.033 s over a touch
        // interval of 0.0167 s doubles a 10 pixel move to 20. A zero touch time gives NaN or
        // infinity, and the ratio falls back to 1.
        float deltaTimeRatio = Time.deltaTime / touch.deltaTime;
        if (float.IsNaN(deltaTimeRatio) || float.IsInfinity(deltaTimeRatio))
            deltaTimeRatio = 1;
        return touch.deltaPosition * deltaTimeRatio;
    }
}
