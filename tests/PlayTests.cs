/*
 * Plays runs frame by frame through TestGame to check jumping, scoring, platform spawning and how
 * a run ends. TestGame.Jump waits until the bone sits steadily over a platform other than the
 * dog's, taps, waits half a second and returns that platform. Each test then compares the dog,
 * bone, camera or score against that platform. Tests seeded with 4 depend on that seed's random
 * sequence to meet every platform type within their jump limits. Many positions and angles are
 * compared as formatted strings, so only differences that survive the formatting count.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// Returns true when a line of the "show" output begins with the name followed by " (". For
    /// example, "1" matches a line "1 (..." but not "10 (...".
    /// </summary>
    static bool Shows(string shown, string name)
    {
        return shown.Split('\n').Any(line => line.StartsWith(name + " ("));
    }

    [Fact]
    public void TappingWithTheBoneOverAPlatformJumpsOntoItScoresAndRestoresTheBone()
    {
        TestGame.Start();
        TestGame.Run("wait 4");
        Transform bone = GameObject.FindGameObjectWithTag("ChaseObject").transform;
        // Before any jump, the bone's x scale is 1.5.
        Assert.Equal(1.5f, bone.localScale.x);

        GameObject platform = TestGame.Jump();
        // The dog lands centred on the returned platform, to 3 decimals in x and z.
        Assert.Equal(platform.transform.position.x, TestGame.Dog.transform.position.x, 3);
        Assert.Equal(platform.transform.position.z, TestGame.Dog.transform.position.z, 3);
        string shown = TestGame.Run("show");
        // At score 1 a "1" digit is shown and no "0"; at score 10 further down, both are shown.
        Assert.True(Shows(shown, "1") && !Shows(shown, "0"));
        // Straight after the jump the bone scale reads between 1.35 and 1.45; two seconds later it
        // has settled near 1, and the next jump lifts it back to about 1.4.
        Assert.InRange(bone.localScale.x, 1.35f, 1.45f);
        TestGame.Run("wait 2");
        Assert.InRange(bone.localScale.x, 0.95f, 1.05f);
        Vector3 dog = TestGame.Dog.transform.position;
        // The camera rig sits one unit below the dog, within 0.1.
        Assert.True(Vector3.Distance(dog - new Vector3(0f, 1f, 0f), GameObject.Find("CameraRig").transform.position) < 0.1f);
        Vector3 pivot = GameObject.Find("ChasePivot").transform.position;
        // The chase pivot shares the dog's x and z; y is zeroed on both sides before they are
        // compared.
        Assert.Equal(new Vector3(dog.x, 0f, dog.z).ToString(), new Vector3(pivot.x, 0f, pivot.z).ToString());

        TestGame.Jump();
        Assert.InRange(bone.localScale.x, 1.35f, 1.45f);
        // Eight more jumps take the score from 2 to 10.
        for (int score = 2; score < 10; score++)
        {
            TestGame.Jump();
        }
        shown = TestGame.Run("show");
        Assert.True(Shows(shown, "1") && Shows(shown, "0"));
    }

    [Fact]
    public void AfterAJumpThePlatformBehindFallsAwayWithItsReservationAndTheChainGrowsToSevenAhead()
    {
        TestGame.Start();
        TestGame.Run("wait 3");
        GameObject first = GameObject.Find("Platform");
        // At start there are eight space reservations, matching the eight platforms.
        Assert.Equal(8, TestGame.Count("PlatformSpaceReservation(Clone)"));

        TestGame.Jump();
        // Right after the jump the old platform has begun sinking below -0.6, while the
        // reservation count stays at 8.
        Assert.True(first.transform.position.y < -0.6f);
        Assert.Equal(8, TestGame.Count("PlatformSpaceReservation(Clone)"));
        TestGame.Run("wait 6");
        // Six seconds later the old platform is destroyed, which Unity's overloaded == reports as
        // null. Eight platforms remain, at distinct positions and all at height -0.5.
        Assert.True(first == null);
        GameObject[] platforms = GameObject.FindGameObjectsWithTag("Platform");
        Assert.Equal(8, platforms.Length);
        Assert.Equal(8, platforms.Select(p => p.transform.position.ToString()).Distinct().Count());
        Assert.All(platforms, p => Assert.Equal(-0.5f, p.transform.position.y, 3));
    }

    [Fact]
    public void PlatformTypesComeInOnlyFromTheirScores()
    {
        // Seed 4 fixes the random sequence so that every platform type turns up within 30 jumps.
        TestGame.Start(4);
        TestGame.Run("wait 3");
        Dictionary<string, int> firstScore = new Dictionary<string, int>();
        HashSet<GameObject> seen = new HashSet<GameObject>();
        for (int jumps = 0; jumps < 30; jumps++)
        {
            // seen.Add returns false for objects counted before, so each platform is looked at
            // once, and the score at which its type first appears is recorded.
            foreach (GameObject platform in GameObject.FindGameObjectsWithTag("Platform").Where(seen.Add))
            {
                if (!firstScore.ContainsKey(platform.name)) firstScore[platform.name] = Score.Instance.ScoreValue;
            }
            TestGame.Jump();
        }

        // Each type must first appear inside its score window; for example, ReverseRotation
        // appears between scores 1 and 5, and CameraRotation from 17 on.
        Assert.Equal(0, firstScore["DefaultPlatform(Clone)"]);
        Assert.InRange(firstScore["ReverseRotationPlatform(Clone)"], 1, 5);
        Assert.InRange(firstScore["SideToSidePlatform(Clone)"], 6, 30);
        Assert.InRange(firstScore["FrontToBackPlatform(Clone)"], 6, 30);
        Assert.InRange(firstScore["SlowDownPlatform(Clone)"], 11, 30);
        Assert.InRange(firstScore["SpeedUpPlatform(Clone)"], 11, 30);
        Assert.InRange(firstScore["CameraRotationPlatform(Clone)"], 17, 30);
    }

    /// <summary>
    /// Returns the bone's angle around the dog in the x-z plane, in degrees between -180 and 180,
    /// computed from Atan2(z, x).
    /// </summary>
    static float BoneAngle()
    {
        Vector3 offset = GameObject.FindGameObjectWithTag("ChaseObject").transform.position - TestGame.Dog.transform.position;
        return (float)(System.Math.Atan2(offset.z, offset.x) * 180.0 / System.Math.PI);
    }

    [Fact]
    public void SpecialPlatformsTurnSlowOrSpeedTheBoneCarryTheDogAndRollTheCameraWhileStoodOn()
    {
        TestGame.Start(4);
        TestGame.Run("wait 3");
        Bone bone = GameObject.FindGameObjectWithTag("ChaseObject").GetComponent<Bone>();
        HashSet<string> landedOn = new HashSet<string>();
        string previous = "Platform";
        // The loop stops after 45 jumps, or once seven types including Default have been landed
        // on.
        for (int jumps = 0; jumps < 45 && landedOn.Count < 7; jumps++)
        {
            float speedBefore = bone.RotationSpeed;
            GameObject platform = TestGame.Jump();
            string type = platform.name.Replace("Platform(Clone)", "");
            landedOn.Add(type);

            // The bone's speed changes sign when exactly one of the current and previous types is
            // ReverseRotation, so two ReverseRotation landings in a row keep the sign.
            bool flips = (type == "ReverseRotation") != (previous == "ReverseRotation");
            Assert.Equal(flips ? -speedBefore : speedBefore, bone.RotationSpeed);
            float angle = BoneAngle();
            Vector3 dogBefore = TestGame.Dog.transform.position;
            TestGame.Run("wait 0.25");
            // The turn over 0.25 s is wrapped into 0 to 180 degrees. For 170 then -170: (-170 -
            // 170 + 540) % 360 - 180 = 20. Default turns 30 degrees, SlowDown 15 and SpeedUp 45,
            // each within 2.
            float turned = System.Math.Abs((BoneAngle() - angle + 540f) % 360f - 180f);
            float expected = type == "SlowDown" ? 15f : type == "SpeedUp" ? 45f : 30f;
            Assert.InRange(turned, expected - 2f, expected + 2f);
            // On SideToSide and FrontToBack platforms the dog is parented to the platform and
            // travels more than 0.2 units; on any other type it has no parent and stays put.
            bool moving = type == "SideToSide" || type == "FrontToBack";
            Assert.Equal(moving ? platform.transform : null, TestGame.Dog.transform.parent);
            Assert.Equal(moving, Vector3.Distance(dogBefore, TestGame.Dog.transform.position) > 0.2f);
            // After 1.5 s on CameraRotation, the camera roll is 90, 180 or 270; after leaving one
            // it is 0. Rounding then % 360 turns 359.99 into 0.
            if (type == "CameraRotation" || previous == "CameraRotation")
            {
                TestGame.Run("wait 1.5");
                float roll = Camera.main.transform.eulerAngles.z;
                Assert.Contains((float)System.Math.Round(roll) % 360f, type == "CameraRotation" ? new[] { 90f, 180f, 270f } : new[] { 0f });
            }
            previous = type;
        }
        // Sorted alphabetically, the six non-default types must all have been landed on.
        Assert.Equal(new[] { "CameraRotation", "FrontToBack", "ReverseRotation", "SideToSide", "SlowDown", "SpeedUp" }, landedOn.Where(t => t != "Default").OrderBy(t => t));
    }

    [Fact]
    public void LandingOnACoinCountsItSavesItAndTheCoinFliesOff()
    {
        TestGame.Start();
        TestGame.Run("wait 3");
        // The loop jumps until the first coin is collected, giving up after 40 jumps.
        for (int jumps = 0; jumps < 40 && Coins.Instance.CoinValue == 0; jumps++)
        {
            TestGame.Jump();
        }
        // The coin is saved under Coins and shown as the padded text "001".
        Assert.Equal(1, PlayerPrefs.GetInt("Coins"));
        Assert.Contains("\"001\"", TestGame.Run("show"));
        // Exactly one coin, the one flying off, is more than a unit above the dog; half a second
        // later it is destroyed.
        GameObject flying = TestGame.All("Coin(Clone)").Single(c => c.transform.position.y > TestGame.Dog.transform.position.y + 1f);
        TestGame.Run("wait 0.5");
        Assert.True(flying == null);

        // After a restart on the same prefs file, the counter still reads "001".
        TestGame.Restart();
        Assert.Contains("\"001\"", TestGame.Run("wait 1", "show"));
    }

    [Fact]
    public void TappingWithNoPlatformUnderTheBoneEndsTheRunAndSavesTheHighScore()
    {
        TestGame.Start();
        TestGame.Run("wait 3");
        TestGame.Jump();
        TestGame.Jump();
        // The score's position and the bone's position are noted after two jumps, to compare with
        // the end state.
        Transform score = GameObject.Find("Score").transform;
        Vector3 scoreBefore = score.position;
        Vector3 bone = GameObject.FindGameObjectWithTag("ChaseObject").transform.position;

        // The miss plays the shutter sound, the shutter is at least half opaque, and the
        // screenshot texture is 640 by 1136.
        Assert.Contains("[sound] Shutter", TestGame.Miss());
        Renderer shutter = GameObject.Find("Shutter").GetComponent<Renderer>();
        Assert.InRange(shutter.material.color.a, 0.5f, 1f);
        Texture screenshot = GameObject.Find("Screenshot").GetComponent<Renderer>().material.mainTexture;
        Assert.Equal(new[] { 640, 1136 }, new[] { screenshot.width, screenshot.height });
        // 0.3 s after a further tap, the dog is within half a unit of where the bone was, in x and
        // z.
        TestGame.Run("tap", "wait 0.3");
        Vector3 hop = TestGame.Dog.transform.position;
        Assert.True(Mathf.Abs(hop.x - bone.x) < 0.5f && Mathf.Abs(hop.z - bone.z) < 0.5f);
        Quaternion tumble = TestGame.Dog.transform.rotation;

        // Three seconds on, the score stays 2 and the dog has fallen below -10 still tumbling. The
        // shutter has faded, the camera sits at size 16 with angles (30, 45, 0), the score has
        // moved over 5 units, the coin counter is at (7.5, 14, 0), and Best reads 2.
        string shown = TestGame.Run("wait 3", "show");
        Assert.Equal(2, Score.Instance.ScoreValue);
        Assert.True(TestGame.Dog.transform.position.y < -10f);
        Assert.NotEqual(tumble.eulerAngles.ToString(), TestGame.Dog.transform.eulerAngles.ToString());
        Assert.True(shutter.material.color.a <= 0f);
        Assert.Equal(16f, Camera.main.orthographicSize);
        Assert.Equal(new Vector3(30f, 45f, 0f).ToString(), Camera.main.transform.eulerAngles.ToString());
        Assert.True(Vector3.Distance(scoreBefore, score.position) > 5f);
        Assert.Equal(new Vector3(7.5f, 14f, 0f).ToString(), GameObject.Find("Coins").transform.localPosition.ToString());
        Assert.Contains("\"Best: 2\"", shown);

        // A later run that scores 1 leaves Best at 2.
        TestGame.Restart();
        TestGame.Run("wait 3");
        TestGame.Jump();
        TestGame.Miss();
        Assert.Contains("\"Best: 2\"", TestGame.Run("show"));
    }

    [Fact]
    public void WithNoJumpForLongTheBoneShrinksAwayAndPhysicsSpinsTheDogAway()
    {
        TestGame.Start();
        TestGame.Run("wait 3");
        TestGame.Jump();
        string said = TestGame.Run("wait 9");

        // After nine idle seconds the bone is destroyed and the dog's rigidbody is no longer
        // kinematic. The run ends with the shutter, the zoomed-out camera and Best 1, and the dog
        // keeps rotating.
        Assert.True(GameObject.FindGameObjectWithTag("ChaseObject") == null);
        Assert.False(TestGame.Dog.GetComponent<Rigidbody>().isKinematic);
        Assert.Contains("[sound] Shutter", said);
        Assert.Equal(16f, Camera.main.orthographicSize);
        Assert.Contains("\"Best: 1\"", TestGame.Run("show"));
        Vector3 spin = TestGame.Dog.transform.eulerAngles;
        TestGame.Run("wait 0.5");
        Assert.NotEqual(spin.ToString(), TestGame.Dog.transform.eulerAngles.ToString());
    }

    [Fact]
    public void AChainEndWithAllFourSidesTakenSpawnsNothingUntilOneFreesUp()
    {
        TestGame.Start();
        TestGame.Run("wait 3");
        GameObject[] chain = GameObject.FindGameObjectsWithTag("Platform");
        // The chain end is taken as the last platform FindGameObjectsWithTag returns; each
        // neighbouring cell is 2.4 units away.
        Vector3 end = chain.Last().transform.position;
        List<GameObject> blockers = new List<GameObject>();
        foreach (Vector3 side in new[] { new Vector3(2.4f, 0f, 0f), new Vector3(-2.4f, 0f, 0f), new Vector3(0f, 0f, 2.4f), new Vector3(0f, 0f, -2.4f) })
        {
            // Sides already held by a chain platform get no blocker, so blockers covers only the
            // free sides. Layer 8 is the layer UnderBone's raycast uses for platforms.
            if (chain.All(p => Vector3.Distance(p.transform.position, end + side) > 0.1f))
            {
                GameObject blocker = new GameObject("Blocker");
                blocker.layer = 8;
                blocker.transform.position = end + side;
                blocker.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 2f);
                blockers.Add(blocker);
            }
        }

        // After a jump the game prints the dead-end message, and the platform count stays at 8.
        TestGame.Jump();
        Assert.Contains("Dead End, Call the police!", TestGame.Run("wait 1"));
        Assert.Equal(8, GameObject.FindGameObjectsWithTag("Platform").Length);

        // Destroying one blocker frees its side, and within three seconds a platform stands
        // exactly there.
        Vector3 freed = blockers[0].transform.position;
        Object.Destroy(blockers[0]);
        TestGame.Run("wait 3");
        Assert.Contains(GameObject.FindGameObjectsWithTag("Platform"), p => Vector3.Distance(p.transform.position, freed) < 0.01f);
    }
}
