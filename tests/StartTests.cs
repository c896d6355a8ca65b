/*
 * Checks a fresh run three seconds in: the persistent managers exist once each, the corgi stands
 * at the origin with a moving bone, the score and coins are zero, and eight platforms stand at
 * distinct positions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartingARunDropsTheCorgiOntoTheFirstPlatformWithTheBoneOrbitingAndSevenPlatformsAhead()
    {
        TestGame.Start();
        // Two snapshots are taken one second apart; the bone's line from the first must be missing
        // from the second, because the bone has moved.
        string first = TestGame.Run("wait 3", "show");
        string second = TestGame.Run("wait 1", "show");

        foreach (string manager in new[] { "AudioManager", "SpinMasterDJ", "LeaderboardsAndAchievements", "AdvertisementInterstitial", "InAppPurchasing" })
        {
            Assert.Equal(1, TestGame.Count(manager));
        }
        GameObject corgi = GameObject.FindGameObjectWithTag("Player");
        Assert.Equal("Corgi(Clone)", corgi.name);
        Assert.Equal(new Vector3(0f, 0f, 0f).ToString(), corgi.transform.position.ToString());
        string bone = first.Split('\n').Single(l => l.StartsWith("Bone(Clone)"));
        Assert.DoesNotContain(bone, second);
        Assert.Contains("0 (", first);
        Assert.Contains("Coins", first);
        Assert.Contains("\"000\"", first);

        GameObject[] platforms = GameObject.FindGameObjectsWithTag("Platform");
        Assert.Equal(8, platforms.Length);
        Assert.Equal(8, platforms.Select(p => p.transform.position.ToString()).Distinct().Count());
    }
}
