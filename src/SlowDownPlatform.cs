/*
 * Platform variant that sends HalfSpeed to the corgi's chase object on landing and NormalSpeed on
 * leaving.
 */
using UnityEngine;

public class SlowDownPlatform : Platform {

    public override void JumpedOn(Corgi corgi) {
        base.JumpedOn(corgi);
        corgi.ChaseObject.SendMessage("HalfSpeed");
    }

    public override void JumpedOff(Corgi corgi) {
        base.JumpedOff(corgi);
        corgi.ChaseObject.SendMessage("NormalSpeed");
    }
}
