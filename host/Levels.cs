/*
 * Builds the game's two levels in code. Register hands the engine one builder per level index, and
 * the engine runs that builder when the level loads. Each builder creates objects with Make, adds
 * components, and fills their public fields with references to one another. This is safe because
 * the engine holds Awake back until the builder returns. Templates pass through Prefab, which
 * takes their whole tree out of the scene so they serve only as sources for Instantiate, while
 * everything else stays live. The helpers at the bottom fix the shape shared by repeated kinds of
 * object: buttons, platforms, shop items, digits and sounds.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's two levels, built from its own components as the scene files would have held them.
/// Art is blank placeholders.
/// </summary>
public static class Levels
{
    /// <summary>
    /// Only stores the builders; nothing is built until a level is loaded, and registering an index
    /// again replaces its builder.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterLevel(0, BuildGameplay);
        Engine.RegisterLevel(1, BuildShop);
    }

    /// <summary>Level 0: a run.</summary>
    static void BuildGameplay()
    {
        // The coin is a template only and never appears itself; the same reference is handed to
        // the default platforms below and to the ad button in GameOverScreen, and its 0.6 box is a
        // trigger, so the engine's trigger pass reports overlaps with it.
        GameObject coin = Prefab(Visible(Make("Coin", Vector3.zero)));
        coin.AddComponent<Coin>().CoinAudioClip = Clip("Coin", 0.5f);
        Box(coin, new Vector3(0.6f, 0.6f, 0.6f)).isTrigger = true;

        GameObject audioManager = Make("AudioManager", Vector3.zero);
        AudioManager manager = audioManager.AddComponent<AudioManager>();
        // Both audio templates get their AudioSource before their script, and as prefabs neither
        // wakes up until it is instantiated.
        manager.AudioSourceInstance = Prefab(Make("AudioSourceInstance", Vector3.zero));
        manager.AudioSourceInstance.AddComponent<AudioSource>();
        manager.AudioSourceInstance.AddComponent<AudioSourceInstance>();
        manager.AudioSourceDontDestroy = Prefab(Make("AudioSourceDontDestroy", Vector3.zero));
        manager.AudioSourceDontDestroy.AddComponent<AudioSource>();
        manager.AudioSourceDontDestroy.AddComponent<AudioSourceDontDestroy>();

        GameObject dj = Make("SpinMasterDJ", Vector3.zero);
        SpinMasterDJ spinMaster = dj.AddComponent<SpinMasterDJ>();
        // Three looping 60 s tracks, each on its own child of the DJ; only Carefree starts playing
        // on awake.
        spinMaster.Carefree = Music("Carefree", dj, true);
        spinMaster.Wallpaper = Music("Wallpaper", dj, false);
        spinMaster.FluffinADuck = Music("FluffingADuck", dj, false);

        // These service objects only carry their scripts; none of their fields are set here.
        Make("LeaderboardsAndAchievements", Vector3.zero).AddComponent<LeaderboardsAndAchievements>();
        Make("AdvertisementInterstitial", Vector3.zero).AddComponent<AdvertisementInterstitial>();
        Make("AdBanner", Vector3.zero).AddComponent<AdBanner>();
        Make("InAppPurchasing", Vector3.zero).AddComponent<InAppPurchasing>();

        // The camera is a child of the rig, so whatever moves the rig moves the view; orthographic
        // size 12 shows a view 24 units tall, twice the shop's size 6.
        GameObject rig = Make("CameraRig", new Vector3(0f, -1f, 0f));
        rig.AddComponent<FollowTarget>().MovementSpeed = 5f;
        GameObject cameraObject = MainCamera(rig.transform, 12f);
        cameraObject.AddComponent<CameraRotation>().RotationSpeed = 5f;
        cameraObject.AddComponent<CameraZoomOut>().TransitionSpeed = 3f;
        // The HUD objects below are camera children at local z 10 or less, so they keep their
        // place on screen however the camera moves or turns.
        Transform view = cameraObject.transform;

        GameObject score = Make("Score", new Vector3(0f, 7f, 10f), view);
        Score scoreComponent = score.AddComponent<Score>();
        scoreComponent.TransitionOutSpeed = 2f;
        // Only the ones digit starts active, so a fresh score shows a single 0, while the tens and
        // hundreds objects begin hidden.
        scoreComponent.OnesDigit = Digit("OnesDigit", score, true);
        scoreComponent.TensDigit = Digit("TensDigit", score, false);
        scoreComponent.HundredsDigit = Digit("HundredsDigit", score, false);
        CoinCounter(view, new Vector3(4f, 9f, 10f));

        // The shutter sits 1 unit in front of the camera, and its colour alpha of 0 makes it start
        // fully transparent.
        GameObject shutter = Visible(Make("Shutter", new Vector3(0f, 0f, 1f), view));
        shutter.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0f);
        shutter.AddComponent<Shutter>();
        Visible(Make("Screenshot", new Vector3(0f, 1f, 5f), view)).AddComponent<CaptureScreenshot>().ShutterAudioClip = Clip("Shutter", 0.5f);
        Text("HighScore", new Vector3(0f, 4f, 10f), view, "").gameObject.AddComponent<HighScore>();
        GameOverScreen(view, coin);

        // Corgi first, then Pug; both prefabs carry the Corgi script and differ only in name.
        GameObject[] characters = { Character("Corgi"), Character("Pug") };
        Make("CharacterLoader", Vector3.zero).AddComponent<LoadGameplayCharacter>().Characters = characters;
        GameObject pivot = Make("ChasePivot", Vector3.zero);
        pivot.AddComponent<ChaseObject>();
        // Bone and Ball are both built by ChaseObject, so both carry the Bone script with the same
        // speeds.
        pivot.AddComponent<LoadGameplayChaseObject>().ChaseObjects = new GameObject[] { ChaseObject("Bone"), ChaseObject("Ball") };

        GameObject reservation = Prefab(Make("PlatformSpaceReservation", Vector3.zero));
        // Layer 8 is the same layer that Platform<T> gives every platform.
        reservation.layer = 8;
        Box(reservation, new Vector3(2f, 0.4f, 2f));
        // This array is read by index below (0 default, 1 reverse rotation, 2 side to side, 3
        // front to back, 4 slow down, 5 speed up, 6 camera rotation), so reordering it changes
        // which template each Platform field gets.
        GameObject[] platforms = {
            PlatformPrefab<DefaultPlatform>(), PlatformPrefab<ReverseRotationPlatform>(), PlatformPrefab<SideToSidePlatform>(),
            PlatformPrefab<FrontToBackPlatform>(), PlatformPrefab<SlowDownPlatform>(), PlatformPrefab<SpeedUpPlatform>(),
            PlatformPrefab<CameraRotationPlatform>()
        };
        // The first platform is a live scene object rather than a prefab; its 1-unit-tall box
        // centred at y -0.5 puts its top face at y 0.
        GameObject first = Platform<DefaultPlatform>("Platform");
        first.transform.position = new Vector3(0f, -0.5f, 0f);
        // Eight platforms are wired here: the live first one and the seven templates, each getting
        // all seven templates and the reservation. The engine's Instantiate leaves references to a
        // prefab root unmapped, so a clone of platforms[0] still points at the template and not at
        // itself.
        foreach (GameObject platform in new[] { first }.Concat(platforms))
        {
            Platform component = platform.GetComponent<Platform>();
            component.GenericPlatform = platforms[0];
            component.ReverseRotationPlatform = platforms[1];
            component.SideToSidePlatform = platforms[2];
            component.FrontToBackPlatform = platforms[3];
            component.SlowDownPlatform = platforms[4];
            component.SpeedUpPlatform = platforms[5];
            component.CameraRotationPlatform = platforms[6];
            component.PlatformSpaceReservation = reservation;
            // Only components that are DefaultPlatform, or derive from it, get the coin.
            if (component is DefaultPlatform generic) generic.Coin = coin;
        }

        BackgroundManager background = Make("BackgroundManager", Vector3.zero).AddComponent<BackgroundManager>();
        // Balloon template with FloatingSpeed 15, its own BalloonPop template and a 1 by 1.5 by 1
        // trigger box.
        GameObject balloon = Prefab(Visible(Make("Balloon", Vector3.zero)));
        Balloon balloonComponent = balloon.AddComponent<Balloon>();
        balloonComponent.FloatingSpeed = 15f;
        balloonComponent.BalloonPop = Prefab(Visible(Make("BalloonPop", Vector3.zero)));
        Box(balloon, new Vector3(1f, 1.5f, 1f)).isTrigger = true;
        background.Balloon = balloon;
        // The three flying templates share FlyingObject's settings and differ only in name.
        background.FlyingPig = FlyingObject("FlyingPig");
        background.Duck = FlyingObject("Duck");
        background.Airplane = FlyingObject("Airplane");
        background.EvilDuck = Prefab(Visible(Make("EvilDuck", Vector3.zero)));
        background.EvilDuck.AddComponent<EvilDuck>();
        // The cloud template names itself as NewCloud; because prefab roots are not remapped by
        // Instantiate, every cloned cloud keeps pointing at the template rather than at itself.
        GameObject newCloud = Prefab(Visible(Make("Cloud", Vector3.zero)));
        newCloud.AddComponent<Cloud>().NewCloud = newCloud;
        // Three live clouds start at the origin, each pointing at the same template.
        for (int i = 0; i < 3; i++)
        {
            Visible(Make("Cloud", Vector3.zero)).AddComponent<Cloud>().NewCloud = newCloud;
        }
    }

    /// <summary>Level 1: the shop.</summary>
    static void BuildShop()
    {
        // The shop camera has no rig, so it is a root object, and size 6 makes its view half as
        // tall as the run's.
        Transform view = MainCamera(null, 6f).transform;
        CoinCounter(view, new Vector3(2.5f, 5f, 10f));

        // Character items sit along x at 0, 3 and 6; the MinX of -6 equals minus the last item's
        // local x.
        Characters characterStrip = Strip("Characters", new Vector3(0f, 0f, 1.5f), "CharacterStrip", Characters.MovementAxis.x, -6f);
        characterStrip.gameObject.AddComponent<LoadShoppingCharacter>();
        Item(characterStrip, "Character", "Corgi", 0, new Vector3(0f, 0f, 0f));
        Item(characterStrip, "Character", "Pug", 8, new Vector3(3f, 0f, 0f));
        // The in-app item's CharacterModel gets price 0; its purchase details (ID and a cost of
        // 0.99) go on child 0, which is the model Item made as the item's only child.
        GameObject inApp = Item(characterStrip, "InAppPurchase", "200 Coins", 0, new Vector3(6f, 0f, 0f));
        InAppPurchaseInfo info = inApp.transform.GetChild(0).gameObject.AddComponent<InAppPurchaseInfo>();
        info.Name = "200 Coins";
        info.ItemID = "200_coins";
        info.Cost = 0.99f;

        // Chase items sit along z at 0 and 3, and MinX still receives -3 even though this strip
        // uses the z axis.
        Characters chaseStrip = Strip("ChaseObjects", new Vector3(-1.5f, -2f, 0f), "ChaseStrip", Characters.MovementAxis.z, -3f);
        chaseStrip.gameObject.AddComponent<LoadShoppingChaseObject>();
        Item(chaseStrip, "ChaseObject", "Bone", 0, new Vector3(0f, 0f, 0f));
        Item(chaseStrip, "ChaseObject", "Ball", 4, new Vector3(0f, 0f, 3f));

        // The play/buy button has a plain, non-trigger box, and its price text, price coin and
        // currency sign are children at local z -0.5.
        GameObject playBuy = Visible(Make("PlayBuyButton", new Vector3(1.5f, -3.5f, -1.5f)));
        Box(playBuy, Vector3.one);
        PlayBuyButton button = playBuy.AddComponent<PlayBuyButton>();
        button.Price = Text("Price", new Vector3(0f, 0f, -0.5f), playBuy.transform, "000");
        button.Coin = Visible(Make("PriceCoin", new Vector3(0.5f, 0f, -0.5f), playBuy.transform));
        button.CurrencyText = Text("Currency", new Vector3(-0.5f, 0f, -0.5f), playBuy.transform, "$").gameObject;
        button.BuyAudioClip = Clip("Buy", 0.5f);
        button.NotEnoughFundsAudioClip = Clip("NotEnoughFunds", 0.5f);
        // The button holds the chase strip and, below, both selectors, and each selector holds the
        // button back, so either side can reach the other.
        button.AllChaseObjects = chaseStrip;

        // The character selector shares the character strip's position (0, 0, 1.5) and has a
        // trigger box; its two texts have no parent, so their positions are world positions.
        GameObject characterSelector = Make("CharacterSelect", new Vector3(0f, 0f, 1.5f));
        Box(characterSelector, Vector3.one).isTrigger = true;
        button.CurrentCharacter = characterSelector.AddComponent<CharacterSelect>();
        button.CurrentCharacter.Name = Text("CharacterName", new Vector3(0f, 1.5f, 1.5f), null, "");
        button.CurrentCharacter.Center = Text("Chases", new Vector3(-0.75f, -1f, 0.75f), null, "");
        button.CurrentCharacter.PlayBuy = button;

        // The chase selector sits where the chase strip does, at (-1.5, -2, 0).
        GameObject chaseSelector = Make("ChaseObjectSelect", new Vector3(-1.5f, -2f, 0f));
        Box(chaseSelector, Vector3.one).isTrigger = true;
        button.CurrentChaseObject = chaseSelector.AddComponent<ChaseObjectSelect>();
        button.CurrentChaseObject.Name = Text("ChaseObjectName", new Vector3(-1.5f, -3f, 0f), null, "");
        button.CurrentChaseObject.PlayBuy = button;
        // BoneRotation is a child of the selector, and ChaseObjectRotation goes on the same object
        // because it finds ChaseObjectSelect with GetComponent on its own object.
        button.CurrentChaseObject.BoneRotation = Make("BoneRotation", Vector3.zero, chaseSelector.transform).transform;
        chaseSelector.AddComponent<ChaseObjectRotation>();

        Make("LoadGameplayScene", Vector3.zero).AddComponent<LoadGameplayScene>();
        // The back button is a camera child near the top-left of the view, with a plain box.
        GameObject back = Visible(Make("BackButton", new Vector3(-2.5f, 4.5f, 10f), view));
        Box(back, Vector3.one);
        back.AddComponent<BackButton>();
    }

    /// <summary>
    /// Sets the parent before the local values, so position is relative to the parent, or to the
    /// world when parent is null; rotation and scale always start at identity and one.
    /// </summary>
    static GameObject Make(string name, Vector3 position, Transform parent = null)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.localPosition = position;
        g.transform.localRotation = Quaternion.identity;
        g.transform.localScale = Vector3.one;
        return g;
    }

    /// <summary>
    /// Returns the object it was given, now a template outside the scene, so calls can be chained.
    /// </summary>
    static GameObject Prefab(GameObject g)
    {
        return Engine.MakePrefab(g);
    }

    /// <summary>
    /// Adds a MeshRenderer with no mesh or material; the renderer is what lets the object be
    /// visible, and so be listed by Show.
    /// </summary>
    static GameObject Visible(GameObject g)
    {
        g.AddComponent<MeshRenderer>();
        return g;
    }

    static BoxCollider Box(GameObject g, Vector3 size)
    {
        BoxCollider box = g.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }

    /// <summary>
    /// Every text is also Visible, so Show prints its string after the object's name.
    /// </summary>
    static TextMesh Text(string name, Vector3 position, Transform parent, string text)
    {
        TextMesh mesh = Visible(Make(name, position, parent)).AddComponent<TextMesh>();
        mesh.text = text;
        return mesh;
    }

    /// <summary>
    /// Mono, 44100 samples a second and not streamed; the sample count is truncated, so 0.5 s gives
    /// 22050 samples and 60 s gives 2646000. No sample data is written here.
    /// </summary>
    static AudioClip Clip(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    static AudioSource Music(string song, GameObject dj, bool playOnAwake)
    {
        AudioSource source = Make(song, Vector3.zero, dj.transform).AddComponent<AudioSource>();
        source.clip = Clip(song, 60f);
        source.loop = true;
        source.playOnAwake = playOnAwake;
        return source;
    }

    /// <summary>An orthographic camera looking down at (30, 45, 0) from 30 units back.</summary>
    static GameObject MainCamera(Transform rig, float size)
    {
        GameObject cameraObject = Make("Main Camera", Vector3.zero, rig);
        cameraObject.tag = "MainCamera";
        cameraObject.transform.eulerAngles = new Vector3(30f, 45f, 0f);
        cameraObject.transform.localPosition = -(cameraObject.transform.forward * 30f);
        cameraObject.AddComponent<Camera>().orthographicSize = size;
        return cameraObject;
    }

    static void CoinCounter(Transform view, Vector3 position)
    {
        // The counter starts as an empty text carrying the Coins script.
        Text("Coins", position, view, "").gameObject.AddComponent<Coins>();
    }

    /// <summary>A score digit: ten children named 0 to 9, only 0 shown.</summary>
    static Digit Digit(string name, GameObject score, bool active)
    {
        // Digits[i] is the object named i, so the array index is the digit shown; the digit
        // object's own active state is set last, after its children exist.
        GameObject g = Make(name, Vector3.zero, score.transform);
        Digit digit = g.AddComponent<Digit>();
        digit.Digits = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            digit.Digits[i] = Visible(Make(i.ToString(), Vector3.zero, g.transform));
            digit.Digits[i].SetActive(i == 0);
        }
        g.SetActive(active);
        return digit;
    }

    static GameObject Character(string name)
    {
        GameObject g = Visible(Make(name, Vector3.zero));
        // Tagged Player with a kinematic Rigidbody, which the engine's physics step skips, so
        // physics never moves the character.
        g.tag = "Player";
        g.AddComponent<Corgi>();
        g.AddComponent<Rigidbody>().isKinematic = true;
        Box(g, new Vector3(0.8f, 1f, 0.8f));
        return Prefab(g);
    }

    static GameObject ChaseObject(string name)
    {
        GameObject g = Visible(Make(name, Vector3.zero));
        g.tag = "ChaseObject";
        Bone bone = g.AddComponent<Bone>();
        bone.RotationSpeed = 120f;
        bone.BoneShrinkingSpeed = 0.2f;
        // The shadow is a child raised 0.02 above the object's origin and carries its own
        // BoneShadow script.
        bone.BoneShadow = Visible(Make(name + "Shadow", new Vector3(0f, 0.02f, 0f), g.transform));
        bone.BoneShadow.AddComponent<BoneShadow>();
        return Prefab(g);
    }

    static GameObject Platform<T>(string name) where T : Platform, new()
    {
        // Builds a live platform, and only PlatformPrefab turns one into a template; the Platform
        // tag, layer 8 and a 2 by 1 by 2 box are shared by all kinds.
        GameObject g = Visible(Make(name, Vector3.zero));
        g.tag = "Platform";
        g.layer = 8;
        Box(g, new Vector3(2f, 1f, 2f));
        g.AddComponent<T>();
        return g;
    }

    static GameObject PlatformPrefab<T>() where T : Platform, new()
    {
        // Each template is named after its component type, for example SpeedUpPlatform.
        return Prefab(Platform<T>(typeof(T).Name));
    }

    static GameObject FlyingObject(string name)
    {
        // All flying templates share YLevel 0, MinX -5 and FlightSpeed 5.
        FlyingObject flying = Visible(Make(name, Vector3.zero)).AddComponent<FlyingObject>();
        flying.YLevel = 0f;
        flying.MinX = -5f;
        flying.FlightSpeed = 5f;
        return Prefab(flying.gameObject);
    }

    /// <summary>The buttons that slide in on death, each off screen by its Transition's offset until then.</summary>
    static void GameOverScreen(Transform view, GameObject coin)
    {
        GameObject group = Make("Transitions", Vector3.zero, view);
        group.AddComponent<Transitions>();
        // Delays rise by 0.1 per button, from 0 to 0.6. Restart and Leaderboard are offset along y
        // by -20, and the other five along x by 12 or -12.
        Button<RestartButton>(group, new Vector3(0f, -2f, 10f), 0f, -20f, 0f);
        Button<ShareButton>(group, new Vector3(-3f, -5f, 10f), -12f, 0f, 0.1f);
        Button<LeaderboardButton>(group, new Vector3(0f, -5f, 10f), 0f, -20f, 0.2f);
        Button<AchievementsButton>(group, new Vector3(3f, -5f, 10f), 12f, 0f, 0.3f);
        Button<ShoppingButton>(group, new Vector3(-3f, -8f, 10f), -12f, 0f, 0.4f);
        GameObject audio = Button<AudioButton>(group, new Vector3(3f, -8f, 10f), 12f, 0f, 0.5f);
        // The audio button also gets a MeshFilter, and its ActiveMaterial and InActiveMaterial
        // fields hold Mesh objects named SoundOn and SoundOff.
        audio.AddComponent<MeshFilter>();
        audio.GetComponent<AudioButton>().ActiveMaterial = new Mesh { name = "SoundOn" };
        audio.GetComponent<AudioButton>().InActiveMaterial = new Mesh { name = "SoundOff" };
        // The ad button receives the same coin template as the default platforms.
        Button<ViewUnityAdButton>(group, new Vector3(0f, -8f, 10f), 12f, 0f, 0.6f).GetComponent<ViewUnityAdButton>().Coin = coin;
    }

    /// <summary>
    /// The overshoot is 5% of the offset on each axis, so an offset of -20 gives -1, 12 gives 0.6
    /// and 0 gives 0. Every game-over button gets identical ButtonHover settings and a
    /// GameOverButton script, added after its own script T.
    /// </summary>
    static GameObject Button<T>(GameObject group, Vector3 position, float offScreenX, float offScreenY, float delay) where T : MonoBehaviour, new()
    {
        GameObject g = Visible(Make(typeof(T).Name, position, group.transform));
        Box(g, new Vector3(2f, 2f, 1f));
        g.AddComponent<T>();
        Transition transition = g.AddComponent<Transition>();
        transition.offScreenX = offScreenX;
        transition.offScreenY = offScreenY;
        transition.overShootX = offScreenX * 0.05f;
        transition.overShootY = offScreenY * 0.05f;
        transition.timeDelay = delay;
        ButtonHover hover = g.AddComponent<ButtonHover>();
        hover.Delay = 3.5f;
        hover.HeightOffset = 0.15f;
        hover.Speed = 3f;
        g.AddComponent<GameOverButton>();
        return g;
    }

    static Characters Strip(string name, Vector3 position, string dragTag, Characters.MovementAxis axis, float minX)
    {
        // Makes two root objects at the same position: a drag area on layer 10 tagged dragTag,
        // with a 20-unit box along the strip's axis, and the strip itself. The strip's TagCollider
        // names that same tag, which is how the strip is tied to its area.
        GameObject dragArea = Make(dragTag, position);
        dragArea.tag = dragTag;
        dragArea.layer = 10;
        Box(dragArea, axis == Characters.MovementAxis.x ? new Vector3(20f, 1f, 1f) : new Vector3(1f, 1f, 20f));
        Characters strip = Make(name, position).AddComponent<Characters>();
        strip.TagCollider = dragTag;
        strip.Axis = axis;
        strip.MinX = minX;
        return strip;
    }

    /// <summary>A shop item named after what it sells, with its model as first child.</summary>
    static GameObject Item(Characters strip, string tag, string name, int price, Vector3 position)
    {
        // Items tagged ChaseObject get their model turned 270 degrees about y; the name and price
        // go on the model's CharacterModel, not on the item.
        GameObject item = Make(name, position, strip.transform);
        item.tag = tag;
        Box(item, Vector3.one);
        GameObject model = Visible(Make(name + "Model", Vector3.zero, item.transform));
        if (tag == "ChaseObject") model.transform.localEulerAngles = new Vector3(0f, 270f, 0f);
        CharacterModel characterModel = model.AddComponent<CharacterModel>();
        characterModel.Name = name;
        characterModel.Price = price;
        return item;
    }
}
