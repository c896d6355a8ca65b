/*
 * Drives the game-over screen through TestGame. Each test starts a run on a fresh PlayerPrefs file
 * and usually dies after a set number of jumps with TestGame.Die. It then clicks one button by
 * name and checks the printed host output, engine objects and saved PlayerPrefs. TestGame.Restart
 * and the RestartButton keep the same PlayerPrefs file, so saved values such as volume and coins
 * carry over while level zero is rebuilt. The tests look for host lines such as "[sound] Name",
 * "Name (" for shown objects, and "is off screen" for refused clicks.
 */
using System.IO;
using System.Linq;
using Reign;
using UnityEngine;
using Xunit;

public class GameOverTests
{
    /// <summary>
    /// These are the button names the game-over screen must bring in; the first test checks each
    /// one both before and after a death.
    /// </summary>
    static readonly string[] buttons = { "RestartButton", "ShareButton", "LeaderboardButton", "AchievementsButton", "ShoppingButton", "AudioButton", "ViewUnityAdButton" };

    [Fact]
    public void TheButtonsStandOffScreenUntilADeathThenSlideInAndHover()
    {
        TestGame.Start();
        // Three seconds in, the run is still going, so a click on any button must be refused as
        // off screen.
        TestGame.Run("wait 3");
        Assert.All(buttons, b => Assert.Contains(b + " is off screen", TestGame.Run("click " + b)));

        // Miss taps over empty space, and four more seconds let the screen slide in; after that,
        // "show" lists each button as a "Name (" line.
        TestGame.Miss();
        string shown = TestGame.Run("wait 4", "show");
        Assert.All(buttons, b => Assert.Contains(b + " (", shown));
        // The hover is checked by sampling RestartButton's local height and again 0.3 s later; a
        // button standing still fails the NotEqual.
        Transform restart = GameObject.Find("RestartButton").transform;
        float height = restart.localPosition.y;
        TestGame.Run("wait 0.3");
        Assert.NotEqual(height, restart.localPosition.y);
    }

    [Fact]
    public void RestartLoadsLevelZeroAgainWithSingleManagersTheFirstSongAndScoreZero()
    {
        TestGame.Start();
        TestGame.Die(2);
        // After a death with two jumps the DJ has moved on to FluffingADuck, so the restart must
        // bring back Carefree.
        Assert.Equal(SpinMasterDJ.Song.FluffingADuck, SpinMasterDJ.Instance.CurrentSong);

        string said = TestGame.Run("click RestartButton", "wait 2", "show");
        Assert.Contains("[sound] Carefree", said);
        Assert.Equal(SpinMasterDJ.Song.Carefree, SpinMasterDJ.Instance.CurrentSong);
        // Each persistent manager must exist exactly once after the reload; a duplicate would give
        // a count of 2.
        Assert.All(new[] { "AudioManager", "SpinMasterDJ", "LeaderboardsAndAchievements", "AdvertisementInterstitial", "InAppPurchasing" },
            manager => Assert.Equal(1, TestGame.Count(manager)));
        Assert.Equal(0, Score.Instance.ScoreValue);
        // The score display shows "0 (" on a fresh line, and the rebuilt chain again holds 8
        // platforms.
        Assert.Contains("\n0 (", said);
        Assert.Equal(8, GameObject.FindGameObjectsWithTag("Platform").Length);
    }

    [Fact]
    public void ShareHandsTheDeathScreenshotAndTheScoreToTheShareSheet()
    {
        TestGame.Start();
        TestGame.Die(2);
        string said = TestGame.Run("click ShareButton");

        Assert.Contains("Share Your Corgi Pop", said);
        Assert.Contains("Corgi Popped to 2! #CorgiPop", said);
        // The screenshot is written as CorgiPop.png in the system temp folder, and its bytes must
        // equal ShareButton.ScreenShot.
        string file = Path.Combine(Path.GetTempPath(), "CorgiPop.png");
        Assert.Contains(file, said);
        Assert.Equal(ShareButton.ScreenShot, File.ReadAllBytes(file));
    }

    [Fact]
    public void LeaderboardSignsInOnceReportsTheScoreAndSignsInByItselfAfterARestart()
    {
        TestGame.Start();
        TestGame.Die(2);
        // Sign-in waits for the first leaderboard click. That click authenticates, saves
        // HasScoreDescInitializedEver as 1 and reports best 2, and a second click reports it
        // again.
        Assert.False(ScoreManager.IsAuthenticated);

        Assert.Contains("Leaderboard High Scores: best 2", TestGame.Run("click LeaderboardButton"));
        Assert.True(ScoreManager.IsAuthenticated);
        Assert.Equal(1, PlayerPrefs.GetInt("HasScoreDescInitializedEver"));
        Assert.Contains("Leaderboard High Scores: best 2", TestGame.Run("click LeaderboardButton"));

        // TestGame.Restart resets ScoreManager, yet one second into the new run the game is signed
        // in on its own, and a death at 3 raises the best.
        TestGame.Restart();
        TestGame.Run("wait 1");
        Assert.True(ScoreManager.IsAuthenticated);
        TestGame.Die(3);
        Assert.Contains("Leaderboard High Scores: best 3", TestGame.Run("click LeaderboardButton"));
    }

    [Fact]
    public void AchievementsSignsInShowsThePageAndMarksWhatWasEarnedWhileSignedIn()
    {
        TestGame.Start();
        TestGame.Die(1);
        // The first click signs in and lists First Pop Hop as not earned, because the jump came
        // before sign-in.
        Assert.Contains("First Pop Hop - Take your first jump to another platform! [not earned]", TestGame.Run("click AchievementsButton"));
        Assert.True(ScoreManager.IsAuthenticated);

        TestGame.Run("click RestartButton");
        // One jump while signed in marks First Pop Hop earned, and Ten Succesful Hops stays
        // unearned at score 1.
        TestGame.Die(1);
        string page = TestGame.Run("click AchievementsButton");
        Assert.Contains("First Pop Hop - Take your first jump to another platform! [earned]", page);
        Assert.Contains("Ten Succesful Hops - Reach a score of 10 or more. [not earned]", page);
    }

    [Fact]
    public void TheSoundButtonMutesAndUnmutesAndTheSettingHoldsAfterARestart()
    {
        TestGame.Start();
        TestGame.Die(0);
        MeshFilter mesh = GameObject.Find("AudioButton").GetComponent<MeshFilter>();

        // Muting sets the listener volume to 0, saves Volume as 0 and swaps the mesh to SoundOff;
        // three seconds after the ad click, no sound line may be printed.
        TestGame.Run("click AudioButton");
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(0f, PlayerPrefs.GetFloat("Volume", 1f));
        Assert.Equal("SoundOff", mesh.mesh.name);
        Assert.DoesNotContain("[sound]", TestGame.Run("click ViewUnityAdButton", "wait 3"));
        // Unmuting restores volume 1 and SoundOn, and the third click mutes again so that the
        // restart begins muted.
        TestGame.Run("click AudioButton");
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal("SoundOn", mesh.mesh.name);
        TestGame.Run("click AudioButton");

        TestGame.Restart();
        // Muting must hold across a restart: no "[sound]" line appears at start, over the first
        // wait, at the miss or during the slide-in.
        Assert.DoesNotContain("[sound]", TestGame.Said() + TestGame.Run("wait 3") + TestGame.Miss() + TestGame.Run("wait 4"));
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal("SoundOff", GameObject.Find("AudioButton").GetComponent<MeshFilter>().mesh.name);
        TestGame.Run("click AudioButton");
        Assert.Contains("[sound] Carefree", TestGame.Run("click RestartButton", "wait 1"));
    }

    [Fact]
    public void AWatchedVideoSlidesItsButtonOutAndBringsFourCoinsOneByOne()
    {
        TestGame.Start();
        TestGame.Die(0);
        Assert.Contains("ViewUnityAdButton (", TestGame.Run("show"));

        // The click reports the ad played to its end, and the coins then arrive one at a time: 1
        // after 0.6 s and all 4 two seconds later, with the saved Coins key matching.
        Assert.Contains("played to its end", TestGame.Run("click ViewUnityAdButton"));
        TestGame.Run("wait 0.6");
        Assert.Equal(1, Coins.Instance.CoinValue);
        TestGame.Run("wait 2");
        Assert.Equal(4, Coins.Instance.CoinValue);
        Assert.Equal(4, PlayerPrefs.GetInt("Coins"));
        // The button has slid out by then, so a further click is refused.
        Assert.Contains("ViewUnityAdButton is off screen", TestGame.Run("click ViewUnityAdButton"));

        TestGame.Run("click ShoppingButton");
        // ShoppingButton loads level 1, the shop scene.
        Assert.Equal(1, Application.loadedLevel);
    }
}
