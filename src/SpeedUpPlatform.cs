/*
 * Platform variant that sends SpeedUp to the corgi's chase object on landing and NormalSpeed on
 * leaving.
 */
using UnityEngine;

public class SpeedUpPlatform : Platform {
    
    public override void JumpedOn(Corgi corgi) {
        base.JumpedOn(corgi);
        corgi.ChaseObject.SendMessage("SpeedUp");
    }

    public override void JumpedOff(Corgi corgi) {
        base.JumpedOff(corgi);
        corgi.ChaseObject.SendMessage("NormalSpeed");
    }
}
