/*
 * Platform variant that, after the base landing and leaving logic, sends ReverseRotation to the
 * corgi's chase object on both events.
 */
using UnityEngine;

public class ReverseRotationPlatform : Platform {
    
    public override void JumpedOn(Corgi corgi) {
        base.JumpedOn(corgi);
        corgi.ChaseObject.SendMessage("ReverseRotation");
    }

    public override void JumpedOff(Corgi corgi) {
        base.JumpedOff(corgi);
        corgi.ChaseObject.SendMessage("ReverseRotation");
    }
}
