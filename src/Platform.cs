/*
 * Builds and retires a chain of platforms for the corgi to hop along. Each platform holds an index
 * counting how many steps it lies ahead of the current platform, and while that index is below 7
 * it spawns one successor. The successor's cell, its off-screen start and its score-weighted
 * prefab are chosen using layer 8 raycasts. FixedUpdate slides new platforms in, and once JumpedOn
 * pushes a platform's index below zero, sinks it and destroys it. Subclasses hook into Start,
 * Idle, the jump callbacks and TriggerTransitionOut.
 */
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class Platform : MonoBehaviour {
    /// <summary>
    /// Gap between neighbouring platform centres on x or z.
    /// </summary>
    private const float platformDistance = 2.4f;
    private const float transitionSpeed = 6.0f;
    /// <summary>
    /// How far away a platform starts before sliding in, and how far below it sinks when leaving.
    /// </summary>
    private const float offScreenDistance = 36f;
    /// <summary>
    /// A platform spawns a successor only while its index is below this, so the chain reaches index
    /// 7 at most.
    /// </summary>
    private const int maxPlatforms = 7;
    private const float transitionInRaycastDistance = 10f;
    /// <summary>
    /// Score thresholds for adding obstacle prefabs. fourthObstacle is compared with greater-than,
    /// the others with greater-or-equal.
    /// </summary>
    private const int firstObstacle = 1;
    private const int secondObstacle = 6;
    private const int thirdObstacle = 11;
    private const int fourthObstacle = 16;

    private enum PlatformState {
        Idle,
        TransitionIn,
        TransitionOut,
        ShrinkOut
    }

    private static int SpawnNumber = 0;

    private PlatformState currentState;

    public GameObject GenericPlatform;
    public GameObject SideToSidePlatform;
    public GameObject FrontToBackPlatform;
    public GameObject ReverseRotationPlatform;
    public GameObject SlowDownPlatform;
    public GameObject SpeedUpPlatform;
    public GameObject CameraRotationPlatform;

    public GameObject PlatformSpaceReservation;

    private float raycastDistance;
    private int   layerMask;
    /// <summary>
    /// Steps ahead of the platform the corgi last landed on: 0 is that platform, and negative means
    /// already passed.
    /// </summary>
    private int   index;

    private Vector3 spawnPosition;

    protected Vector3 destinationPosition;
    protected Vector3 currentPosition;
    private   Vector3 transitionOutPosition;

    /// <summary>
    /// Set once a successor is requested. It is cleared again after a dead end, so Idle retries on
    /// every fixed step.
    /// </summary>
    private bool spawnedNextPlatform;

    /// <summary>
    /// Marker instantiated at the destination in Start and destroyed when the platform starts
    /// leaving.
    /// </summary>
    private GameObject reservationSpace;

    private void Awake() {
        Platform.SpawnNumber++;
        this.index            = 0;
        this.layerMask        = (1 << 8);
        // Neighbour probes reach as far as the collider is wide on x.
        this.raycastDistance  = transform.GetComponent<Collider>().bounds.size.x;
        this.spawnedNextPlatform = false;
        this.currentState     = PlatformState.Idle;
        this.spawnPosition    = this.transform.position;
        this.currentPosition  = this.spawnPosition;
        this.destinationPosition = this.currentPosition;
        this.transitionOutPosition = this.currentPosition;
        // The target for leaving sits 36 units below the spawn point; SpawnIn replaces it for
        // spawned platforms.
        this.transitionOutPosition.y -= Platform.offScreenDistance;
    }

    public virtual void Start() {
        // destinationPosition is already set here, because SpawnIn runs right after Instantiate
        // and Unity calls Start later.
        this.reservationSpace = Instantiate(this.PlatformSpaceReservation, this.destinationPosition, Quaternion.identity) as GameObject;
        // Spawns the successor after 0.2 s. The flag set here stops Idle from spawning a second
        // one.
        if (this.index < Platform.maxPlatforms) {
            this.spawnedNextPlatform = true;
            StartCoroutine(this.Spawn());
        }
    }

    private System.Collections.IEnumerator Spawn() {
        yield return new WaitForSeconds(0.2f);
        this.SpawnNextPlatform();
    }

    private void SetIndex(int newIndex) {
        this.index = newIndex;
    }

    /// <summary>
    /// Called on a freshly instantiated platform to give it its place in the chain and start the
    /// slide. The slide begins from the instantiate position, which Awake recorded as
    /// currentPosition.
    /// </summary>
    public void SpawnIn(int index, Vector3 destination) {
        this.index = index;
        this.destinationPosition = destination;
        this.transitionOutPosition = destination;
        this.transitionOutPosition.y -= Platform.offScreenDistance;
        this.currentState = PlatformState.TransitionIn;
    }

    private void FixedUpdate() {
        switch(this.currentState) {
            case PlatformState.Idle : {
                this.Idle();
            } break;
            case PlatformState.TransitionIn : {
                this.TransitionIn();
            } break;
            case PlatformState.TransitionOut : {
                this.TransitionOut();
            } break;
        }
    }

    /// <summary>
    /// Keeps retrying a spawn while the flag is clear. This covers dead ends and also platforms
    /// whose index fell below 7 after a landing, such as the index 7 platform becoming 4 after a
    /// landing on index 3.
    /// </summary>
    public virtual void Idle() {
        if (this.spawnedNextPlatform == false && this.index < Platform.maxPlatforms) {
            this.spawnedNextPlatform = true;
            this.SpawnNextPlatform();
        }
    }

    private void TransitionIn() {
        // Each fixed step covers 6 times the fixed step's share of the remaining gap, which is 12
        // percent at 0.02 s. The platform snaps to the destination once the step's squared length
        // falls under 0.00001.
        Vector3 transitionVelocity = (this.destinationPosition - this.currentPosition) * Time.fixedDeltaTime * Platform.transitionSpeed;
        if (transitionVelocity.sqrMagnitude > 0.00001f) {
            this.currentPosition += transitionVelocity;
        }
        else {
            this.currentPosition = this.destinationPosition;
            this.currentState = PlatformState.Idle;
        }
        this.transform.position = this.currentPosition;
    }

    private void TransitionOut() {
        // Same easing at a fifth of the rate, toward the point 36 units below the destination.
        Vector3 transitionVelocity = (this.transitionOutPosition - this.currentPosition) * Time.fixedDeltaTime * Platform.transitionSpeed * 0.2f;
        if (transitionVelocity.sqrMagnitude > 0.00001f) {
            this.currentPosition += transitionVelocity;
        }
        else {
            this.TransitionOutCompleted();
        }
        this.transform.position = this.currentPosition;
    }

    public virtual void TransitionOutCompleted() {
        this.currentPosition = this.transitionOutPosition;
        Destroy(this.gameObject);
    }

    public virtual void JumpedOn(Corgi corgi) {
        // Shifting every platform's index by this one's makes it 0, its successors 1, 2 and so on,
        // and earlier ones negative. For example, landing on index 3 turns index 2 into minus 1,
        // and that platform sinks away.
        int decrease = this.index;
        GameObject[] platforms = GameObject.FindGameObjectsWithTag("Platform");
        for (int i = 0; i < platforms.Length; i++) {
            platforms[i].SendMessage("ReduceIndex", decrease);
        }
        corgi.SetDestination(this.transform.localPosition);
    }

    public virtual void JumpedOff(Corgi corgi) {

    }

    private void ReduceIndex(int decrease) {
        this.index -= decrease;
        // A negative index means the corgi has passed this platform, so it switches to sinking and
        // drops its reservation.
        if(this.index < 0) {
            this.currentState = PlatformState.TransitionOut;
            TriggerTransitionOut();
        }
    }

    public virtual void TriggerTransitionOut() {
        Destroy (this.reservationSpace);
    }

    private void SpawnNextPlatform() {
        // Eight probes go out from the destination along the platform's own axes and diagonals,
        // limited to layer 8 and the collider width.
        bool forwardCollision      = Physics.Raycast(this.destinationPosition, this.transform.forward                           , this.raycastDistance, this.layerMask);
        bool forwardRightCollision = Physics.Raycast(this.destinationPosition, this.transform.forward  + this.transform.right      , this.raycastDistance, this.layerMask);
        bool forwardLeftCollision  = Physics.Raycast(this.destinationPosition, this.transform.forward  - this.transform.right      , this.raycastDistance, this.layerMask);
        bool backwardCollision     = Physics.Raycast(this.destinationPosition,-this.transform.forward                           , this.raycastDistance, this.layerMask);
        bool backwardRightCollision= Physics.Raycast(this.destinationPosition,-this.transform.forward  + this.transform.right      , this.raycastDistance, this.layerMask);
        bool backwardLeftCollision = Physics.Raycast(this.destinationPosition,-this.transform.forward  - this.transform.right      , this.raycastDistance, this.layerMask);
        bool rightCollision        = Physics.Raycast(this.destinationPosition, this.transform.right                             , this.raycastDistance, this.layerMask);
        bool leftCollision         = Physics.Raycast(this.destinationPosition,-this.transform.right                             , this.raycastDistance, this.layerMask);

        List<Vector3> nextPlatformPositions = new List<Vector3>();
        Vector3 connectingPosition;

        // Forward and right each enter the candidate list twice, back and left once. With all four
        // sides free, the odds are 2, 1, 2 and 1 in 6.
        if(forwardCollision == false) {
            connectingPosition = this.destinationPosition;
            connectingPosition.z += Platform.platformDistance;
            nextPlatformPositions.Add(connectingPosition);
            nextPlatformPositions.Add(connectingPosition);
        }

        if (backwardCollision == false) {
            connectingPosition = this.destinationPosition;
            connectingPosition.z -= Platform.platformDistance;
            nextPlatformPositions.Add(connectingPosition);
        }

        if(rightCollision == false) {
            connectingPosition = this.destinationPosition;
            connectingPosition.x += Platform.platformDistance;
            nextPlatformPositions.Add(connectingPosition);
            nextPlatformPositions.Add(connectingPosition);
        }

        if (leftCollision == false) {
            connectingPosition = this.destinationPosition;
            connectingPosition.x -= Platform.platformDistance;
            nextPlatformPositions.Add(connectingPosition);
        }


        // With every side blocked nothing spawns, and clearing the flag makes Idle try again on
        // later fixed steps.
        if(nextPlatformPositions.Count > 0) {
            connectingPosition = nextPlatformPositions[Random.Range(0,nextPlatformPositions.Count)];
        }
        else {
            print("Dead End, Call the police!");
            this.spawnedNextPlatform = false;
            return;
        }

        List<Vector3> spawnPosition = new List<Vector3>();

        // The platform only slides in horizontally along paths with nothing on layer 8 within 10
        // units.
        bool forwardIsClear = !Physics.Raycast(connectingPosition, this.transform.forward                           , Platform.transitionInRaycastDistance, this.layerMask);
        bool backIsClear    = !Physics.Raycast(connectingPosition,-this.transform.forward                           , Platform.transitionInRaycastDistance, this.layerMask);
        bool rightIsClear   = !Physics.Raycast(connectingPosition, this.transform.right                             , Platform.transitionInRaycastDistance, this.layerMask);
        bool leftIsClear    = !Physics.Raycast(connectingPosition,-this.transform.right                             , Platform.transitionInRaycastDistance, this.layerMask);

        Vector3 placementPosition;
        // Each clear side gives a start point 36 units out along it. Above and below are always
        // added, so there are two to six equally likely start points.
        if(forwardIsClear == true) {
            placementPosition = connectingPosition;
            placementPosition.z += Platform.offScreenDistance;
            spawnPosition.Add(placementPosition);
        }

        if(backIsClear == true) {
            placementPosition = connectingPosition;
            placementPosition.z -= Platform.offScreenDistance;
            spawnPosition.Add(placementPosition);
        }

        if(rightIsClear == true) {
            placementPosition = connectingPosition;
            placementPosition.x += Platform.offScreenDistance;
            spawnPosition.Add(placementPosition);
        }

        if(leftIsClear == true) {
            placementPosition = connectingPosition;
            placementPosition.x -= Platform.offScreenDistance;
            spawnPosition.Add(placementPosition);
        }

        placementPosition = connectingPosition;
        placementPosition.y += Platform.offScreenDistance;
        spawnPosition.Add(placementPosition);

        placementPosition = connectingPosition;
        placementPosition.y -= Platform.offScreenDistance;
        spawnPosition.Add(placementPosition);

        placementPosition = spawnPosition[Random.Range(0,spawnPosition.Count)];

        List<GameObject> possiblePlatforms = new List<GameObject>();

        // Moving platforms are offered only from score 6. SideToSide is offered when the new cell
        // lies along z and its two diagonal neighbours on that side are free, and FrontToBack
        // likewise when it lies along x.
        if (Score.Instance.ScoreValue >= Platform.secondObstacle) { // secondObstacle = 6
            if(connectingPosition.x == destinationPosition.x) {
                if(connectingPosition.z > destinationPosition.z && forwardRightCollision == false && forwardLeftCollision == false)
                    possiblePlatforms.Add(this.SideToSidePlatform);
                if(connectingPosition.z < destinationPosition.z && backwardRightCollision == false && backwardLeftCollision == false)
                    possiblePlatforms.Add(this.SideToSidePlatform);
            }

            if(connectingPosition.z == destinationPosition.z) {
                if(connectingPosition.x > destinationPosition.x && forwardRightCollision == false && backwardRightCollision == false)
                    possiblePlatforms.Add(this.FrontToBackPlatform);
                if(connectingPosition.x < destinationPosition.x && forwardLeftCollision == false && backwardLeftCollision == false)
                    possiblePlatforms.Add(this.FrontToBackPlatform);
            }
        }

        if (Score.Instance.ScoreValue >= Platform.firstObstacle) { // firstObstacle = 1
            possiblePlatforms.Add(this.ReverseRotationPlatform);
            possiblePlatforms.Add(this.GenericPlatform);
        }

        if (Score.Instance.ScoreValue >= Platform.thirdObstacle) {   // thirdObstacle = 11
            possiblePlatforms.Add(this.SlowDownPlatform);
            possiblePlatforms.Add(this.GenericPlatform);
            possiblePlatforms.Add(this.SpeedUpPlatform);
            possiblePlatforms.Add(this.GenericPlatform);
        }

        if (Score.Instance.ScoreValue > Platform.fourthObstacle) {    // fourthObstacle = 16
            possiblePlatforms.Add(this.CameraRotationPlatform);
            possiblePlatforms.Add(this.GenericPlatform);
        }

        // Four generic entries are always present, so at score 0 the choice is always generic. At
        // score 1 the list holds reverse rotation once among six entries.
        possiblePlatforms.Add(GenericPlatform);
        possiblePlatforms.Add(GenericPlatform);
        possiblePlatforms.Add(GenericPlatform);
        possiblePlatforms.Add(GenericPlatform);

        GameObject newPlatform = Instantiate(possiblePlatforms[Random.Range(0, possiblePlatforms.Count)], placementPosition, Quaternion.identity) as GameObject;
        Platform platform = newPlatform.GetComponent<Platform>();
        // The new platform sits one step further along the chain and slides from the chosen start
        // point to the connecting cell.
        platform.SpawnIn(this.index + 1, connectingPosition);
    }
}
