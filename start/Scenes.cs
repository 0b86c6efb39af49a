// The game's scenes and resources, built out of its own classes in place of the engine's scene
// files. Art and sounds are blank placeholders.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The only theme: its name builds every theme resource key below and is the single entry in
    /// ThemeController's theme list.
    /// </summary>
    public const string Theme = "space";
    /// <summary>
    /// This order is the astronaut order: AstronautsData's list index and the spawner's prefab
    /// array both follow it.
    /// </summary>
    public static readonly string[] Types = { "regulars", "jetman", "carnivore", "skully", "houston", "engineer", "general", "alien",
        "tuft", "slomo", "sleepy", "robot", "kids", "clown", "fastro", "laika", "teleport" };
    /// <summary>
    /// Unlock prices in gems, in tiers of 100, 300 and 600 that GetRandomAstronautByUnlockCost
    /// draws from by exact cost. Regulars and jetman are absent and fall back to 0 in Data;
    /// engineer costs 0 but starts locked.
    /// </summary>
    static readonly Dictionary<string, int> Costs = new Dictionary<string, int> {
        { "carnivore", 100 }, { "engineer", 0 }, { "sleepy", 100 }, { "robot", 100 }, { "slomo", 100 }, { "laika", 100 },
        { "houston", 300 }, { "general", 300 }, { "alien", 300 }, { "clown", 300 }, { "tuft", 300 },
        { "skully", 600 }, { "kids", 600 }, { "fastro", 600 }, { "teleport", 600 } };
    /// <summary>
    /// Every canvas created under UIController, in this order. Only UIMainMenu starts active, and a
    /// name with no matching script type gets a bare canvas.
    /// </summary>
    static readonly string[] Canvases = { "UIMainMenu", "UIGameplay", "UITutorial", "UIPause", "UIRevive", "UIGameOver", "UIXXXToGo",
        "UIRate", "UISelfPromoAd", "UIShop", "UIGetGems", "UIGiftReward", "UIOptions", "UIHowToPlay", "UISocial", "UIEveryplay",
        "UIVIPHelp", "UIQuit", "UIInternetError", "UILoadingIAP" };
    // Buttons and button-like objects that the scripts reach through a field, and the method each one calls.
    static readonly Dictionary<string, string> FieldButtons = new Dictionary<string, string> {
        { "UIGetGems.videoButton", "ButtonVideoForGems" }, { "UIRevive.videoButton", "ButtonReviveForVideo" },
        { "UIRevive.gemsButton", "ButtonReviveForGems" }, { "UIShop.left", "ButtonLeft" }, { "UIShop.right", "ButtonRight" },
        { "UIShop.unlock", "ButtonUnlock" }, { "UIShop.likeToUnlock", "ButtonLikeToUnlock" },
        { "UIHowToPlay.buttonLeft", "ButtonLeft" }, { "UIHowToPlay.buttonRight", "ButtonRight" },
        { "UISocial.achievementsButton", "ButtonAchievements" }, { "UISocial.leaderboardsButton", "ButtonLeaderboards" },
        { "UIOptions.removeAdsButton", "ButtonRemoveAds" }, { "UIGameOver.bonusShop", "ButtonBonusShop" },
        { "UIGameOver.bonusVideo", "ButtonBonusVideo" }, { "UIGameOver.bonusGift", "ButtonBonusGift" },
        { "UIGameOver.shareEveryplay", "ButtonShareEveryplay" }, { "UIXXXToGo.video", "ButtonVideo" },
        { "UIMainMenu.everyplay", "ButtonEveryplay" } };

    /// <summary>
    /// Each scene is registered as a builder delegate under its name; the shared prefabs and assets
    /// are built separately through Engine.Build.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("00-Splash", () => new GameObject("Splash", typeof(SplashPP)));
        Engine.RegisterScene("01-Loading", () =>
        {
            // The loading scene's progress bar starts empty, and LoadGame is handed its Image.
            GameObject bar = Ui("ProgressBar", null, typeof(Image));
            bar.GetComponent<Image>().fillAmount = 0;
            new GameObject("LoadGame").AddComponent<LoadGame>().progressBar = bar.GetComponent<Image>();
        });
        Engine.RegisterScene("02-Main", MainScene);
        Engine.Build(Resources);
    }

    // ---- resources ----

    static void Resources()
    {
        // Resource keys take the form Themes/space/space_docks, space_platforms and
        // space_background, plus the game-over background sprite.
        string dir = "Themes/" + Theme + "/" + Theme;
        GameObject docks = Engine.Prefab(Theme + "_docks", typeof(Docks));
        // The left dock is built first, then the right; each dock carries a score trigger flagged
        // with its side.
        Dock(docks.transform, false);
        Dock(docks.transform, true);
        Engine.AddResource(dir + "_docks", docks);

        GameObject rig = Engine.Prefab(Theme + "_platforms", typeof(Platforms));
        Platforms platforms = rig.GetComponent<Platforms>();
        // Two platforms on the rig, at y 1.5 and -1.5, which match the upper and lower rows of the
        // Spots table that the paths aim at.
        platforms.platforms = new[] { Platform(rig.transform, "PlatformUp", 1.5f), Platform(rig.transform, "PlatformDown", -1.5f) };
        // Both destroy effects start inactive; SetDestroyEffect switches on the one for the given
        // row.
        platforms.destroyEffectUp = Child("DestroyEffectUp", rig.transform, false);
        platforms.destroyEffectDown = Child("DestroyEffectDown", rig.transform, false);
        Engine.AddResource(dir + "_platforms", rig);

        Engine.AddResource(dir + "_background", Engine.Prefab(Theme + "_background", typeof(SpriteRenderer)));
        Engine.AddResource("Themes/" + Theme + "/gameover_bg_" + Theme, new Sprite { name = "gameover_bg_" + Theme });

        // The self-promotion prefab, at the path the promo canvas loads.
        string promoPath = typeof(UISelfPromoAd).GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
            .Select(f => f.GetValue(new UISelfPromoAd()) as string).First(p => p != null && p.StartsWith("Ads/"));
        // The path comes from the non-public instance string fields of a newly constructed
        // UISelfPromoAd, taking the first value that starts with "Ads/"; First throws if no field
        // has such a value.
        Engine.AddResource(promoPath, Engine.Prefab("SelfPromo", typeof(RectTransform), typeof(Image)));
    }

    static void Dock(Transform docks, bool right)
    {
        GameObject dock = Child(right ? "DockRight" : "DockLeft", docks, true, typeof(Animator), typeof(Dock));
        // The docks sit at x -6 and 6, the same points Dock(bool) gives every pathway as its start
        // and end.
        dock.transform.localPosition = new Vector3(right ? 6 : -6, 0);
        dock.GetComponent<Dock>().RightDock = right;
        GameObject trigger = Child("ScoreTrigger", dock.transform, true, typeof(BoxCollider2D), typeof(ScoreTrigger));
        trigger.GetComponent<BoxCollider2D>().isTrigger = true;
        trigger.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 3);
        trigger.GetComponent<ScoreTrigger>().isRightTrigger = right;
    }

    static GameObject Platform(Transform rig, string name, float y)
    {
        GameObject p = Child(name, rig, true, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Platform));
        p.transform.localPosition = new Vector3(0, y);
        p.GetComponent<BoxCollider2D>().isTrigger = true;
        p.GetComponent<BoxCollider2D>().size = new Vector2(1.2f, 0.4f);
        return p;
    }

    // ---- the main scene ----

    static void MainScene()
    {
        AudioController audio = Add<AudioController>("AudioController");
        // These are the clips that PlayClip(string) looks up by name.
        audio.clips = new[] { "button_click", "skucha v04", "new_highscore", "vip_full", "free_gift", "unlock_astronaut", "zaklocenia1", "zaklocenia2" }
            .Select(Clip).ToArray();
        audio.music = Clip("music");

        GameController game = Add<GameController>("GameController");
        GameplayManager gameplay = Add<GameplayManager>("GameplayManager");
        // The VIP effect starts hidden; ShowVipEffect and HideVipEffect toggle it together with
        // isVipEnabled.
        gameplay.vipEffect = Child("VipEffect", gameplay.transform, false);
        gameplay.SkullyEffect = Child("SkullyEffect", gameplay.transform, true, typeof(Animator));
        gameplay.TeleportEffect = Child("TeleportEffect", gameplay.transform, true, typeof(Animator));
        gameplay.VIPRedLightPrefab = Engine.Prefab("VIPRedLight", typeof(Animator));
        // Two dust systems per side, at index 0 and 1, which are the modes PlayDustEffect chooses
        // between.
        gameplay.dustLeft = Dust(gameplay.transform, "DustLeft");
        gameplay.dustRight = Dust(gameplay.transform, "DustRight");
        gameplay.GemsSound = Clip("gems");
        gameplay.PointsSound = Clip("points");
        gameplay.VIPBonusSound = Clip("vip_bonus");
        // Each popup anchor has its own hidden label template, which GemPoints clones once per
        // popup.
        gameplay.pointsLeft = Points(gameplay.transform, "PointsLeft");
        gameplay.pointsRight = Points(gameplay.transform, "PointsRight");

        AstronautsData data = Add<AstronautsData>("AstronautsData");
        // Each type's index in Types becomes its order, so GetAstronautByOrder(i) returns the data
        // for Types[i].
        data.astronauts = Types.Select((type, order) => Data(type, order)).ToList();
        GamePathManager paths = Add<GamePathManager>("GamePathManager");
        // One child per type, named after the type, because AstronautAllPathWays selects type
        // roots by name.
        foreach (string type in Types) Pathways(type, Child(type, paths.transform, true).transform);

        AstronautsManager manager = Add<AstronautsManager>("AstronautsManager");
        manager.mainCamera = Add<Camera>("Main Camera");
        manager.AstronautKillPartice = Engine.Prefab("KillParticle", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        AstronautSpawner spawner = Add<AstronautSpawner>("AstronautSpawner");
        spawner.spawnPointLeft = Child("SpawnPointLeft", spawner.transform, true).transform;
        spawner.spawnPointRight = Child("SpawnPointRight", spawner.transform, true).transform;
        // Both spawn points start at (0, 20), above the platform rows at y 1.5 and -1.5.
        spawner.spawnPointLeft.position = spawner.spawnPointRight.position = new Vector3(0, 20);
        spawner.astronautPrefabs = data.astronauts.Select(a => a.astronautPrefabs).ToArray();

        TutorialManager tutorial = Add<TutorialManager>("TutorialManager");
        tutorial.DarkSideLeft = Child("DarkSideLeft", tutorial.transform, true, typeof(Animator));
        tutorial.DarkSideRight = Child("DarkSideRight", tutorial.transform, true, typeof(Animator));
        Add<GiftController>("GiftController").giftIntervals = new[] { 30, 60, 120, 240 };
        NotificationsController notifications = Add<NotificationsController>("NotificationsController");
        notifications.notificationTexts = new[] { "The astronauts are waiting for you!", "Your gift is ready!" };
        // In minutes: 480, 1440 and 4320, that is, 8, 24 and 72 hours.
        notifications.timesInMinutes = new[] { 60 * 8, 60 * 24, 60 * 72 };
        Add<SocialController>("SocialController");
        Add<AdsController>("AdsController");
        Add<IAPController>("IAPController");
        Add<EveryplayController>("EveryplayController");

        // The kill zone is a trigger 20 wide and 2 high centred at y -8, so it spans y -9 to -7.
        // Every fall path drops to y -9, so any falling astronaut passes through it.
        GameObject kill = new GameObject("KillZone", typeof(BoxCollider2D), typeof(KillZone));
        kill.transform.position = new Vector3(0, -8);
        kill.GetComponent<BoxCollider2D>().isTrigger = true;
        kill.GetComponent<BoxCollider2D>().size = new Vector2(20, 2);

        UIController ui = Add<UIController>("UIController");
        foreach (string name in Canvases) Canvas(name, ui.transform);
        // The Find depends on the loop above having already created UIGameplay; the theme's
        // scoreboard further down is read from this reference.
        game.uiGameplay = ui.transform.Find("UIGameplay").GetComponent<UIGameplay>();

        ShareController share = Add<ShareController>("ShareController");
        share.screenshotCam = Add<Camera>("ScreenshotCamera");
        share.screenshotCam.pixelWidth = 540;
        share.screenshotCam.pixelHeight = 960;
        share.copiedParent = Ui("ShareParent", share.transform).transform;
        // artBGImage is found by name among UIGameOver's children, which Canvas names after the
        // script's fields.
        share.goToCopy = ui.transform.Find("UIGameOver").Find("artBGImage").gameObject;

        ThemeController theme = Add<ThemeController>("ThemeController");
        theme.scoreboard = game.uiGameplay.scoreboardText;
        theme.platformParent = Child("Platforms", theme.transform, true);
        theme.backgroundParent = Child("Background", theme.transform, true);
        theme.docksParent = Child("Docks", theme.transform, true);
        theme.DarkFadeout = Child("DarkFadeout", theme.transform, true, typeof(Animator));
        theme.themes = new List<string> { Theme };
        theme.scoreboardColors = new[] { new Color(0.4f, 0.9f, 1f) };
    }

    /// <summary>
    /// Returns two systems named name0 and name1, one for each dust mode.
    /// </summary>
    static ParticleSystem[] Dust(Transform parent, string name)
        => new[] { 0, 1 }.Select(mode => Child(name + mode, parent, true, typeof(ParticleSystem)).GetComponent<ParticleSystem>()).ToArray();

    static GemPoints Points(Transform parent, string name)
    {
        GemPoints points = Child(name, parent, true, typeof(GemPoints)).GetComponent<GemPoints>();
        // The label carries an Animator because ShowGemPoints triggers "Show" on each copy. The
        // template starts inactive, and each copy is activated when shown.
        points.label = Ui("Label", points.transform, typeof(Text), typeof(Animator)).GetComponent<Text>();
        points.label.gameObject.SetActive(false);
        return points;
    }

    static AstronautData Data(string type, int order)
    {
        // Only regulars and jetman start unlocked; AstronautsData adds the saved unlocks in its
        // Awake. Regulars give 1 point and no gems, and every other type gives 2 points and 1 gem.
        // Speed is 2.5 for fastro, 1.5 for sleepy and 2 otherwise: a path of length 10 at game
        // speed 1 and velocity factor 1 takes 10 / 2 = 5 seconds in GetTimeToPlatform. Each type
        // gets two game-over sprites, so the lost index KillZone draws is 0 or 1.
        return new AstronautData
        {
            name = type, order = order, isUnlocked = type == "regulars" || type == "jetman",
            unlockCost = Costs.TryGetValue(type, out int cost) ? cost : 0,
            speed = type == "fastro" ? 2.5f : type == "sleepy" ? 1.5f : 2f,
            pointsReward = type == "regulars" ? 1 : 2, gemReward = type == "regulars" ? 0 : 1,
            RandomIdleAnimations = 2, astronautPrefabs = AstronautPrefab(type),
            gameOverSprite = new[] { new Sprite { name = type + "_lost_0" }, new Sprite { name = type + "_lost_1" } },
            iconAnimator = new RuntimeAnimatorController { name = type + "_icon" },
            previewSmallAnimator = new RuntimeAnimatorController { name = type + "_preview" },
            previewBigSpriteLocked = new Sprite { name = type + "_locked" }, previewBigSpriteUnlocked = new Sprite { name = type },
            description = "The " + type + " astronaut.[NEWLINE]Deliver it to the other dock.", shopTaunt = Clip(type + "_taunt"),
        };
    }

    static GameObject AstronautPrefab(string type)
    {
        // Five types get their own Astronaut subclass (alien, engineer, kids, skully, tuft), and
        // every other type uses the base Astronaut; laika adds AstronautLaika as an extra
        // component further down.
        System.Type script = type == "alien" ? typeof(AstronautAlien) : type == "engineer" ? typeof(AstronautSit)
            : type == "kids" ? typeof(AstronautKid) : type == "skully" ? typeof(AstronautSkully) : type == "tuft" ? typeof(AstronautTuft) : typeof(Astronaut);
        GameObject prefab = Engine.Prefab(type, typeof(SpriteRenderer), typeof(Animator), typeof(CircleCollider2D), script);
        prefab.layer = 8;
        // KillZone and Platform both check this tag before reading the Astronaut component.
        prefab.tag = "Astronaut";
        prefab.GetComponent<CircleCollider2D>().isTrigger = true;
        prefab.GetComponent<CircleCollider2D>().radius = 0.4f;
        Astronaut astronaut = (Astronaut)prefab.GetComponent(script);
        astronaut.AstronautType = type;
        // Clips(name, n) makes n clips suffixed 0 to n-1. Regulars get four die sounds and houston
        // two flight sounds; every other type gets no flight sound and one die sound.
        astronaut.SpawnSound = Clips(type + "_spawn", 1);
        astronaut.BounceSound = Clips(type + "_bounce", 2);
        astronaut.FlightSound = Clips(type + "_flight", type == "houston" ? 2 : 0);
        astronaut.SpecialSound = Clips(type + "_special", 1);
        astronaut.DieSound = Clips(type + "_die", type == "regulars" ? 4 : 1);
        if (type == "jetman" || type == "clown")
            astronaut.SpecialParticles = new[] { Child("SpecialParticles", prefab.transform, true, typeof(ParticleSystem)).GetComponent<ParticleSystem>() };
        if (type == "kids")
            ((AstronautKid)astronaut).controllers = Enumerable.Range(0, 3).Select(i => new RuntimeAnimatorController { name = "kid" + i }).ToList();
        if (type == "skully")
        {
            prefab.AddComponent<SlowTime>().SlowTimeTo = 0.7f;
            ((AstronautSkully)astronaut).SlowMotionSound = Clip("slowmotion");
            ((AstronautSkully)astronaut).SlowMotionEndSound = Clip("slowmotion_end");
        }
        if (type == "teleport") prefab.AddComponent<ChangeOpacity>();
        if (type == "fastro")
        {
            CurveSpeedMove curve = prefab.AddComponent<CurveSpeedMove>();
            curve.AllRotateEnd = 1;
            // Keys (0,0), (0.6,0.3) and (1,1): an input of 0.6 maps to 0.3 rather than 0.6 as on
            // the linear default, and the curve catches up only at 1.
            curve.SpeedCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.6f, 0.3f), new Keyframe(1, 1));
        }
        if (type == "laika") prefab.AddComponent<AstronautLaika>();
        return prefab;
    }

    // ---- paths: three columns (x -2.5, 0, 2.5) and two rows (y 1.5, -1.5) between docks at x -6 and 6 ----

    static readonly Dictionary<PlatformPosition, Vector3> Spots = new Dictionary<PlatformPosition, Vector3> {
        { PlatformPosition.PLATFORM_U_L, new Vector3(-2.5f, 1.5f) }, { PlatformPosition.PLATFORM_U_C, new Vector3(0, 1.5f) },
        { PlatformPosition.PLATFORM_U_R, new Vector3(2.5f, 1.5f) }, { PlatformPosition.PLATFORM_D_L, new Vector3(-2.5f, -1.5f) },
        { PlatformPosition.PLATFORM_D_C, new Vector3(0, -1.5f) }, { PlatformPosition.PLATFORM_D_R, new Vector3(2.5f, -1.5f) } };

    /// <summary>
    /// Each type gets one pathway per direction; every type except alien and tuft also gets a
    /// third, right-moving only, that runs through the lower corners and the upper centre.
    /// </summary>
    static void Pathways(string type, Transform parent)
    {
        PlatformPosition UL = PlatformPosition.PLATFORM_U_L, UC = PlatformPosition.PLATFORM_U_C, UR = PlatformPosition.PLATFORM_U_R;
        PlatformPosition DL = PlatformPosition.PLATFORM_D_L, DC = PlatformPosition.PLATFORM_D_C, DR = PlatformPosition.PLATFORM_D_R;
        foreach (bool right in new[] { true, false })
        {
            if (type == "alien")
            {
                // Sits on its first platform, jumps from the rig's column to the far side, sits again, then docks.
                PathWay alien = Pathway(parent, right);
                // The first segment runs from the near dock (-6, 0) over (-4.5, 2.5) to the
                // upper-left platform, with a fall path from there.
                Segment(alien, right, Spot(UL), UL, Dock(false), new Vector3(-4.5f, 2.5f), Spot(UL));
                // Segment N jumps from the rig's column N (left, center, right), so a mirrored pathway takes them in reverse.
                var jumps = new[] { (UL, new Vector3(0, 4)), (UC, new Vector3(1.25f, 3)), (UR, new Vector3(2.5f, 3.5f)) };
                // Example, left-moving: the first jump is listed from UR with its top at (2.5,
                // 3.5). After mirroring it starts at (-2.5, 1.5), the left column, and lands on
                // UL.
                foreach (var (from, top) in right ? jumps : jumps.Reverse())
                    Segment(alien, right, Spot(UR), UR, Spot(from), top, Spot(UR));
                // The last segment flies from the far platform to the far dock, so it targets
                // CENTER and is given no fall path.
                Segment(alien, right, null, PlatformPosition.CENTER, Spot(UR), new Vector3(4.5f, 2.5f), Dock(true));
                continue;
            }
            if (type == "tuft")
            {
                // Stops in mid-air and spins before its next path.
                PathWay tuft = Pathway(parent, right);
                // The first segment ends in mid-air at (-2.5, 4), so it targets CENTER, has no
                // fall path and is flagged StopAndChange; the next segment starts from that same
                // point.
                Segment(tuft, right, null, PlatformPosition.CENTER, Dock(false), new Vector3(-4, 3), new Vector3(-2.5f, 4)).StopAndChange = true;
                Segment(tuft, right, Spot(UC), UC, new Vector3(-2.5f, 4), Spot(UC));
                Segment(tuft, right, Spot(DR), DR, Spot(UC), Spot(DR));
                Segment(tuft, right, null, PlatformPosition.CENTER, Spot(DR), new Vector3(4.5f, -2), Dock(true));
                continue;
            }
            Route(Pathway(parent, right), right, type, UL, DC, UR);
        }
        if (type != "alien" && type != "tuft") Route(Pathway(parent, true), true, type, DL, UC, DR);
    }

    /// <summary>
    /// Chains the stops into segments, each starting where the previous one ended, and adds a final
    /// segment with no platform to the far dock. Example for UL, DC, UR: (-6,0) to (-4.5,2.5) to
    /// (-2.5,1.5), then to (0,-1.5), then to (2.5,1.5), then over (4.5,2.5) to (6,0). Only the
    /// first and last segments get an extra node, at x -4.5 or 4.5, with y 2.5 or -2.5 on the side
    /// of their platform's row.
    /// </summary>
    static void Route(PathWay way, bool right, string type, params PlatformPosition[] stops)
    {
        Vector3 from = Dock(false);
        for (int i = 0; i < stops.Length; i++)
        {
            Vector3 to = Spot(stops[i]);
            PathSettings s = i == 0 ? Segment(way, right, to, stops[i], from, new Vector3(-4.5f, (to.y > 0 ? 2.5f : -2.5f)), to)
                : Segment(way, right, to, stops[i], from, to);
            // Only the middle segment of a route carries a type's special: jetman's special move
            // between 0.3 and 0.7, or teleport's opacity change.
            if (i == 1 && type == "jetman") { s.SpectialMove = true; s.SpecialStart = 0.3f; s.SpecialEnd = 0.7f; }
            if (i == 1 && type == "teleport") s.ChangeOpacity = true;
            from = to;
        }
        Segment(way, right, null, PlatformPosition.CENTER, from, new Vector3(4.5f, (from.y > 0 ? 2.5f : -2.5f)), Dock(true));
    }

    static Vector3 Spot(PlatformPosition p) => Spots[p];
    /// <summary>
    /// Passing true gives the right dock at x 6, the destination of a right-moving layout; Segment
    /// mirrors it for left-moving pathways.
    /// </summary>
    static Vector3 Dock(bool far) => new Vector3(far ? 6 : -6, 0);

    static PathWay Pathway(Transform parent, bool right)
    {
        PathWay way = Child("PathWay", parent, true, typeof(PathWay)).GetComponent<PathWay>();
        way.isMovingRight = right;
        return way;
    }

    // Laid out for a right-moving pathway; a left-moving one is its mirror image.
    static PathSettings Segment(PathWay way, bool right, Vector3? fallFrom, PlatformPosition to, params Vector3[] nodes)
    {
        // Mirroring flips only x and swaps left and right platform ids: node (-4.5, 2.5) becomes
        // (4.5, 2.5), and PLATFORM_U_L becomes PLATFORM_U_R.
        if (!right)
        {
            nodes = nodes.Select(n => new Vector3(-n.x, n.y)).ToArray();
            to = Mirror(to);
        }
        PathSettings segment = Path(way.transform, to, nodes);
        // A segment given a fall point gets a single child path that drops straight down from its
        // last node to y -9, which PathWay.GetFallPath reads as child 0.
        if (fallFrom != null) Path(segment.transform, PlatformPosition.CENTER, nodes.Last(), new Vector3(nodes.Last().x, -9));
        return segment;
    }

    static PlatformPosition Mirror(PlatformPosition p)
    {
        string n = p.ToString();
        // Works on the enum names, so it depends on the _L and _R suffixes; CENTER and the _C ids
        // come back unchanged.
        return n.EndsWith("_L") ? System.Enum.Parse<PlatformPosition>(n.Replace("_L", "_R")) : n.EndsWith("_R") ? System.Enum.Parse<PlatformPosition>(n.Replace("_R", "_L")) : p;
    }

    static PathSettings Path(Transform parent, PlatformPosition to, params Vector3[] nodes)
    {
        GameObject go = Child("Path", parent, true, typeof(iTweenPath), typeof(PathSettings));
        go.GetComponent<iTweenPath>().nodes = nodes.ToList();
        PathSettings settings = go.GetComponent<PathSettings>();
        settings.Path = go.GetComponent<iTweenPath>();
        settings.ToPlatform = to;
        return settings;
    }

    // ---- canvases: each script's texts, images, animators and objects are children named after their fields ----

    static void Canvas(string name, Transform parent)
    {
        // The script is looked up by the canvas name in UIController's assembly; a name with no
        // class gets a bare canvas and stops at the check below.
        System.Type script = typeof(UIController).Assembly.GetType(name);
        GameObject canvas = Ui(name, parent, typeof(CanvasGroup), typeof(Animator));
        canvas.SetActive(name == "UIMainMenu");
        if (script == null) return;
        MonoBehaviour ui = (MonoBehaviour)canvas.AddComponent(script);
        // These are set before the generic pass, which fills only fields that are still null, or
        // that hold GameObject arrays.
        if (ui is UITutorial tutorial)
        {
            tutorial.tutorialInfoTex = Ui("Text", canvas.transform, typeof(Text)).GetComponent<Text>();
            tutorial.tutorialInfoTex.gameObject.SetActive(false);
            foreach (string side in new[] { "TapLeft", "TapRight" })
            {
                GameObject tap = Child(side, canvas.transform, false, typeof(RectTransform));
                Ui("Hand", tap.transform, typeof(Image));
                Ui("Label", tap.transform, typeof(Text)).GetComponent<Text>().text = side == "TapLeft" ? "TAP LEFT" : "TAP RIGHT";
            }
        }
        // Every public instance field that is still null gets a default; a GameObject array is
        // replaced with a Panel and Preview pair.
        foreach (FieldInfo f in script.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetValue(ui) == null || f.GetValue(ui) is GameObject[]))
        {
            FieldButtons.TryGetValue(name + "." + f.Name, out string method);
            // Sprites get a named blank sprite, GameObjects a child named after the field, and
            // Animators a child that also carries an Image. Other components get a child with that
            // component. A field of any other type stays null and is left unset.
            object value = f.FieldType == typeof(Sprite) ? new Sprite { name = f.Name }
                : f.FieldType == typeof(GameObject[]) ? new[] { Ui("Panel", canvas.transform), Ui("Preview", canvas.transform) }
                : f.FieldType == typeof(GameObject) ? Ui(f.Name, canvas.transform)
                : f.FieldType == typeof(Animator) ? Ui(f.Name, canvas.transform, typeof(Image), f.FieldType).GetComponent(f.FieldType)
                : typeof(Component).IsAssignableFrom(f.FieldType) ? Ui(f.Name, canvas.transform, f.FieldType).GetComponent(f.FieldType) : null;
            if (value is BlinkButton blink) blink.glow = Ui("Glow", blink.transform);
            // The key is the canvas name, a dot and the field name: "UIShop.unlock" wires the
            // unlock object to call ButtonUnlock on the canvas script.
            if (method != null) Wire(value as GameObject ?? ((Component)value).gameObject, ui, method);
            if (value != null) f.SetValue(ui, value);
        }
        // Methods already wired through fields are collected so the next pass does not add a
        // second button for them. ToList below fixes the method list before any new button exists,
        // so buttons made in that loop do not change which methods count as wired.
        var wired = canvas.GetComponentsInChildren<Button>(true).SelectMany(b => Enumerable.Range(0, b.onClick.GetPersistentEventCount()).Select(b.onClick.GetPersistentMethodName));
        // Every public parameterless Button method declared on the script that no field button
        // calls gets its own button child named after the method; ButtonDebug methods are skipped.
        foreach (MethodInfo m in script.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            .Where(m => m.Name.StartsWith("Button") && m.GetParameters().Length == 0 && !m.Name.StartsWith("ButtonDebug") && !wired.Contains(m.Name)).ToList())
            Wire(Ui(m.Name, canvas.transform), ui, m.Name);
        // Texts still empty are set to "0", so each label shows a value from the start.
        foreach (Text text in canvas.GetComponentsInChildren<Text>(true).Where(t => t.text == "")) text.text = "0";
        if (ui is UIGameOver over)
        {
            // The gift icon sits inside the bonusGift child and uses that child's Button, which
            // exists because FieldButtons wires UIGameOver.bonusGift.
            GiftIcon icon = Ui("GiftIcon", over.bonusGift.transform, typeof(Image)).AddComponent<GiftIcon>();
            icon.button = over.bonusGift.GetComponent<Button>();
            icon.icon = icon.GetComponent<Image>();
            icon.enabledSprite = new Sprite { name = "enabledSprite" };
            icon.disabledSprite = new Sprite { name = "disabledSprite" };
        }
        if (ui is UIGiftReward reward)
        {
            GiftGemMovement gem = Ui("Gem", canvas.transform, typeof(Image), typeof(GiftGemMovement)).GetComponent<GiftGemMovement>();
            gem.gemSpeedRotation = 180;
            // The field pass above has already filled counter, so its rect is available as the
            // gem's target.
            gem.targetRect = reward.counter.rectTransform;
        }
        if (ui is UISocial) Ui("PlayGamesIcon", canvas.transform, typeof(PlatformDependantIcon)).GetComponent<PlatformDependantIcon>().iconGoogle = new Sprite { name = "play_games" };
        // The field pass has already created previewBigImage, so the noise component can be
        // attached to its object.
        if (ui is UIShop shop) shop.previewBigImage.gameObject.AddComponent<PreviewNoise>();
    }

    static void Wire(GameObject target, MonoBehaviour ui, string method)
    {
        Button button = target.GetComponent<Button>() ?? target.AddComponent<Button>();
        // The listener is bound by method name on the canvas script instance; CreateDelegate
        // throws if the script has no parameterless void method of that name.
        button.onClick.AddListener((UnityEngine.Events.UnityAction)System.Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), ui, method));
    }

    // ---- helpers ----

    static T Add<T>(string name) where T : Component => new GameObject(name, typeof(T)).GetComponent<T>();

    /// <summary>
    /// The parent is set without keeping world position, so the new object sits at its parent's
    /// origin; the active flag is applied last.
    /// </summary>
    static GameObject Child(string name, Transform parent, bool active, params System.Type[] types)
    {
        GameObject go = new GameObject(name, types);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// UI children always get a RectTransform ahead of the requested components, and they start
    /// active.
    /// </summary>
    static GameObject Ui(string name, Transform parent, params System.Type[] types)
        => Child(name, parent, true, new[] { typeof(RectTransform) }.Concat(types).ToArray());

    static AudioClip Clip(string name) => new AudioClip { name = name };
    /// <summary>
    /// Names are suffixed 0 to count-1, and a count of 0 gives an empty array.
    /// </summary>
    static AudioClip[] Clips(string name, int count) => Enumerable.Range(0, count).Select(i => Clip(name + i)).ToArray();
}
