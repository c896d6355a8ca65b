/*
 * Checks the shop scene, level 1, reached from the game-over screen. It covers picking characters
 * and chase objects by dragging strips, buying with saved coins or the test in-app store, and
 * playing with the pick. OpenShop writes the coin count to PlayerPrefs before the death, so the
 * shop starts with that count. Prices are read from the Price text, and unlocks are read from
 * PlayerPrefs keys named after each item.
 */
using System.Linq;
using Reign;
using UnityEngine;
using Xunit;

public class ShopTests
{
    /// <summary>Opens the shop from the game-over screen with this many coins saved.</summary>
    static string OpenShop(int coins)
    {
        // The coins are set after Start has made a fresh prefs file and before the death, and the
        // shop is shown one second after ShoppingButton.
        TestGame.Start();
        PlayerPrefs.SetInt("Coins", coins);
        TestGame.Die(0);
        return TestGame.Run("click ShoppingButton", "wait 1", "show");
    }

    /// <summary>
    /// Returns the TextMesh text of the named active object; if no object has that name, a null
    /// reference is thrown.
    /// </summary>
    static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<TextMesh>().text;
    }

    /// <summary>
    /// Returns the material colour of the named object, which the tests compare with white and
    /// gray.
    /// </summary>
    static Color NameColour(string name)
    {
        return GameObject.Find(name).GetComponent<Renderer>().material.color;
    }

    [Fact]
    public void TheShopOpensOnTheStoredCharacterAndChaseObjectWithTheSecondSong()
    {
        TestGame.Start();
        // Pug and Ball are marked owned and stored as current before the death, so the shop must
        // open on them.
        PlayerPrefs.SetInt("Pug", 1);
        PlayerPrefs.SetInt("Ball", 1);
        PlayerPrefs.SetString("CurrentCharacter", "Pug");
        PlayerPrefs.SetString("CurrentChaseObject", "Ball");
        TestGame.Die(0);
        string shown = TestGame.Run("click ShoppingButton", "wait 1", "show");

        // Level 1 is loaded, both strips are shifted by -3 to put the stored items in the
        // selector, and the labels show Pug and Ball.
        Assert.Contains("level 1\n", shown);
        Assert.Equal(-3f, GameObject.Find("Characters").transform.localPosition.x);
        Assert.Equal(-3f, GameObject.Find("ChaseObjects").transform.localPosition.z);
        Assert.Contains("CharacterName (0.00, 1.50, 1.50) \"Pug\"", shown);
        Assert.Contains("ChaseObjectName (-1.50, -3.00, 0.00) \"Ball\"", shown);
        Assert.Equal(Color.white, NameColour("CharacterName"));
        Assert.Equal(Color.white, NameColour("ChaseObjectName"));
        // The shop plays the Wallpaper song.
        Assert.Equal(SpinMasterDJ.Song.Wallpaper, SpinMasterDJ.Instance.CurrentSong);
    }

    [Fact]
    public void DraggingAStripPicksTheItemThatComesIntoTheSelector()
    {
        OpenShop(0);
        Transform button = GameObject.Find("PlayBuyButton").transform;
        Transform corgi = GameObject.Find("CorgiModel").transform;
        // Corgi, the default pick, is enlarged to 1.5, and the play/buy button faces 225 degrees.
        Assert.Equal(1.5f, corgi.localScale.x, 1);
        Assert.Equal(225f, button.eulerAngles.y, 1);

        // Dragging the character strip by -80 selects Pug. The price reads "008", Pug grows to
        // 1.5, Corgi shrinks to 1, and the button turns to 45 degrees.
        TestGame.Run("drag CharacterStrip -80", "wait 1");
        Assert.Equal("Pug", Text("CharacterName"));
        Assert.Equal(Color.gray, NameColour("CharacterName"));
        Assert.Equal("008", Text("Price"));
        Assert.Equal(1.5f, GameObject.Find("PugModel").transform.localScale.x, 1);
        Assert.Equal(1f, corgi.localScale.x, 1);
        Assert.Equal(45f, button.eulerAngles.y, 1);

        TestGame.Run("drag CharacterStrip 80", "wait 1");
        Assert.Equal("Corgi", Text("CharacterName"));
        Assert.Equal(225f, button.eulerAngles.y, 1);
        // With the bone selected, BoneRotation keeps turning over half a second.
        Transform turning = GameObject.Find("BoneRotation").transform;
        Vector3 angles = turning.eulerAngles;
        TestGame.Run("wait 0.5");
        Assert.NotEqual(angles.ToString(), turning.eulerAngles.ToString());

        // Dragging the chase strip by 80 selects Ball, priced "004", and BoneRotation then stands
        // still.
        TestGame.Run("drag ChaseStrip 80", "wait 1");
        Assert.Equal("Ball", Text("ChaseObjectName"));
        Assert.Equal("004", Text("Price"));
        angles = turning.eulerAngles;
        TestGame.Run("wait 0.5");
        Assert.Equal(angles.ToString(), turning.eulerAngles.ToString());

        Transform strip = GameObject.Find("Characters").transform;
        // After release the strip is still moving further left. An oversized drag stops at -6.
        TestGame.Run("drag CharacterStrip -60");
        float released = strip.localPosition.x;
        TestGame.Run("wait 0.2");
        Assert.True(strip.localPosition.x < released);
        TestGame.Run("drag CharacterStrip -2000", "wait 2");
        Assert.Equal(-6f, strip.localPosition.x);
    }

    [Fact]
    public void BuyingTakesThePriceUnlocksBothAndTurnsTheButtonToPlayOnlyWithEnoughCoins()
    {
        // With 5 coins, the pair is refused with the NotEnoughFunds sound, and neither the coins
        // nor the Pug flag change.
        OpenShop(5);
        TestGame.Run("drag CharacterStrip -80", "drag ChaseStrip 80", "wait 1");
        Assert.Contains("[sound] NotEnoughFunds", TestGame.Run("click PlayBuyButton"));
        Assert.Equal(5, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(0, PlayerPrefs.GetInt("Pug"));

        OpenShop(20);
        TestGame.Run("drag CharacterStrip -80", "drag ChaseStrip 80", "wait 1");
        // The pair costs 8 + 4 = 12, so buying leaves 20 - 12 = 8 coins, unlocks both items, and
        // turns the button back to 225 degrees.
        Assert.Equal("012", Text("Price"));
        Assert.Contains("[sound] Buy", TestGame.Run("click PlayBuyButton", "wait 1"));
        Assert.Equal("008", Text("Coins"));
        Assert.Equal(8, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("Pug"));
        Assert.Equal(1, PlayerPrefs.GetInt("Ball"));
        Assert.Equal(225f, GameObject.Find("PlayBuyButton").transform.eulerAngles.y, 1);
        Assert.Equal(Color.gray, NameColour("CharacterName"));
    }

    [Fact]
    public void PlayStoresThePickAndRunsLevelZeroWithIt()
    {
        OpenShop(20);
        // The first PlayBuyButton click buys the pair; the second click below plays.
        TestGame.Run("drag CharacterStrip -80", "drag ChaseStrip 80", "wait 1", "click PlayBuyButton", "wait 1");
        string shown = TestGame.Run("click PlayBuyButton", "wait 3", "show");

        // Level 0 runs with the stored picks spawned as Pug(Clone) and Ball(Clone), and a jump
        // still succeeds.
        Assert.Contains("level 0\n", shown);
        Assert.Equal("Pug", PlayerPrefs.GetString("CurrentCharacter"));
        Assert.Equal("Ball", PlayerPrefs.GetString("CurrentChaseObject"));
        Assert.Contains("Pug(Clone) (", shown);
        Assert.Contains("Ball(Clone) (", shown);
        Assert.NotNull(TestGame.Jump());
    }

    [Fact]
    public void TheInAppItemShowsItsDollarPriceHidesTheChaseObjectsAndBuysOnlyWhenTheStorePays()
    {
        OpenShop(0);
        Renderer bone = GameObject.Find("BoneModel").GetComponent<Renderer>();
        // Two steps left (-160) reach the item priced in dollars, and the chase-object models are
        // hidden.
        TestGame.Run("drag CharacterStrip -160", "wait 1");
        Assert.Equal("$0.99", Text("Price"));
        Assert.False(bone.enabled);
        Assert.False(GameObject.Find("BallModel").GetComponent<Renderer>().enabled);

        // While the test store does not pay, the click adds no coins. With TestStorePays set, the
        // purchase saves 200 coins; the flag is cleared at once for later clicks.
        TestGame.Run("click PlayBuyButton");
        Assert.Equal(0, Coins.Instance.CoinValue);
        InAppPurchaseManager.TestStorePays = true;
        TestGame.Run("click PlayBuyButton");
        InAppPurchaseManager.TestStorePays = false;
        Assert.Equal(200, PlayerPrefs.GetInt("Coins"));
        // Said clears earlier output, so the restore message is checked on its own.
        TestGame.Said();
        InAppPurchasing.Instance.RestoreInAppPurchases();
        Assert.Contains("Your purchases have been restored.", TestGame.Said());

        // One step back to Pug shows the bone again.
        TestGame.Run("drag CharacterStrip 80", "wait 1");
        Assert.True(bone.enabled);
        Assert.Equal("Pug", Text("CharacterName"));
    }

    [Fact]
    public void BackReturnsToLevelZero()
    {
        OpenShop(0);
        // BackButton loads level 0.
        Assert.Contains("level 0\n", TestGame.Run("click BackButton", "show"));
    }
}
