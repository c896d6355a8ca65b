/*
 * Platform that, once idle, sweeps back and forth along world x within 2 units of its destination
 * at 3 units per second. It reserves both ends of the sweep as well as the centre, and drops the
 * extra reservations when it starts leaving. A corgi that lands on it is parented to it, so it
 * rides along.
 */
using UnityEngine;

public class SideToSidePlatform : Platform {
    private const float movementSpeed = 3f;
    private const float movementDistance = 2f;

    private enum MovementState {
        LeftToRight,
        RightToLeft
    }
    private MovementState movementState;
    
    private GameObject reservationSpaceLeft;
    private GameObject reservationSpaceRight;
    
    public override void Start() {
        base.Start();
        
        this.movementState = MovementState.LeftToRight;

        Vector3 reservationRight = destinationPosition;
        reservationRight.x += movementDistance;
        this.reservationSpaceRight = Instantiate(this.PlatformSpaceReservation, reservationRight, Quaternion.identity) as GameObject;

        Vector3 reservationLeft = destinationPosition;
        reservationLeft.x -= movementDistance;
        this.reservationSpaceLeft = Instantiate(this.PlatformSpaceReservation, reservationLeft, Quaternion.identity) as GameObject;
    }
    
    /// <summary>
    /// base.Idle runs first, so the successor is still spawned while the platform moves.
    /// </summary>
    public override void Idle() {
        base.Idle();
        
        if(this.movementState == MovementState.LeftToRight) {
            this.currentPosition.x += movementSpeed * Time.fixedDeltaTime;
            // Past an end, the position is clamped to that end and the direction flips. Because
            // the second check is not an else, on that same step the platform already moves one
            // step back.
            if(this.currentPosition.x > this.destinationPosition.x + movementDistance) {
                this.movementState = MovementState.RightToLeft;
                this.currentPosition.x = this.destinationPosition.x + movementDistance;
            }
        }

        if(this.movementState == MovementState.RightToLeft) {
            this.currentPosition.x -= movementSpeed * Time.fixedDeltaTime;
            if (this.currentPosition.x < this.destinationPosition.x - movementDistance) {
                this.movementState = MovementState.LeftToRight;
                this.currentPosition.x = this.destinationPosition.x - movementDistance;
            }
        }

        this.transform.position = this.currentPosition;
    }

    public override void JumpedOn(Corgi corgi) {
        base.JumpedOn(corgi);
        // Parenting makes the corgi follow the platform. The destination set by the base call is
        // then replaced with (0, 0.6, 0).
        corgi.transform.parent = this.transform;
        corgi.SetDestination(new Vector3(0f,0.6f,0f));
    }

    public override void JumpedOff(Corgi corgi) {
        base.JumpedOff(corgi);
        corgi.transform.parent = null;
    }

    public override void TriggerTransitionOut() {
        base.TriggerTransitionOut();
        Destroy(this.reservationSpaceRight);
        Destroy(this.reservationSpaceLeft);
    }
}
