/*
 * Drives the menu and meta-game screens by clicks and back presses through Play's Do. Each test
 * then checks Prefs, the one-line text dump that Game.Show gives for a canvas, and the messages
 * gathered in Engine.Told. Lose skips real play: it starts a run, stores a lost regular with
 * sprite index 0, and calls GameController.GameOver directly. Restart boots Game again over the
 * same persistent data path and reseeds Random, so a second session reads what the first one
 * saved. Static flags and records such as AppStore.answersPaid, AdNetwork,
 * PlayGamesPlatform.Instance and ELANManager.Scheduled are set or read to check purchases,
 * achievements, scores and notifications.
 */
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    /// <summary>The screen's line for that canvas: its texts and buttons as the player sees them.</summary>
    static string Line(string canvas) => Game.Show().Split('\n').FirstOrDefault(l => l.StartsWith("[" + canvas + "]")) ?? "";

    static int Gems => Prefs.GetInt("Gems");

    /// <summary>Starts a run and ends it at once on a lost regular (the loss itself is tested elsewhere).</summary>
    static void Lose()
    {
        Do("click UIMainMenu ButtonPlay", "wait 0.5");
        // A known astronaut and sprite index let the game-over screen find its art without a real
        // loss.
        Prefs.SetString("AstronautLostID", "regulars");
        Prefs.SetInt("AstronautLostIDRandom", 0);
        GameController.instance.GameOver();
        Do("wait 0.5");
    }

    /// <summary>The player comes back: the game starts anew over the same saved data.</summary>
    static void Restart()
    {
        Game.Boot(Application.persistentDataPath);
        // A fixed seed makes the rebooted session's random choices repeat from run to run.
        Random.InitState(1);
        ToMenu();
    }

    /// <summary>
    /// Passes if any collected message starts with the given text.
    /// </summary>
    static void Told(string start) => Assert.Contains(Engine.Told, t => t.StartsWith(start));

    /// <summary>
    /// Space-joined names of UIController's direct children that are active; "UIMainMenu" alone
    /// means every other screen is closed.
    /// </summary>
    static string Screens() => string.Join(" ", UIController.instance.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));

    /// <summary>
    /// One minute ago, written in the current culture; AssertNextGiftIn parses it back with the
    /// same culture.
    /// </summary>
    static string Past => System.DateTime.Now.AddMinutes(-1).ToString();

    [Fact]
    public void DueGiftIsOpenedFromTheGameOverScreen()
    {
        Prefs.SetString("NextGiftDate", Past);
        ToMenu();
        Lose();
        Assert.Contains("bonusInfoText: \"Open your gift!\"", Line("UIGameOver"));
        // With the gift due, opening it pays 50 gems, counts one gift and sets the next date by
        // the second interval.
        Do("click UIGameOver ButtonBonusGift", "wait 3");
        Assert.Contains("counter: \"50\"", Line("UIGiftReward"));
        Assert.Equal(50, Gems);
        Assert.Equal(1, Prefs.GetInt("GiftsOpened"));
        AssertNextGiftIn(GiftController.instance.giftIntervals[1]);
        Assert.Contains("gemAmountText: \"50\" scoreText: \"0\" bonusInfoText: \"0H 59M LEFT\"", Line("UIGameOver"));
        // Until the next gift the button is disabled and the text shows the countdown.
        Assert.Contains("<ButtonBonusGift disabled>", Line("UIGameOver"));
        Do("wait 1");
        Assert.False(Shown("UIGiftReward"));
    }

    static void AssertNextGiftIn(int minutes)
        => Assert.InRange((System.DateTime.Parse(Prefs.GetString("NextGiftDate")) - System.DateTime.Now).TotalMinutes, minutes - 1, minutes);

    [Fact]
    public void ShopBrowsesUnlocksForGemsAndForALike()
    {
        Prefs.SetInt("Gems", 150);
        ToMenu();
        Do("click UIMainMenu ButtonShop", "wait 0.5", "click UIShop ButtonRight");
        Assert.Contains("unlockCostText: \"100\" astronautNameText: \"carnivore\"", Line("UIShop"));
        // Carnivore costs 100 of the 150 gems: 50 are left, and the unlock also makes it the
        // current VIP and raises the counter to 3/17.
        Do("click UIShop ButtonUnlock", "wait 1.5");
        Assert.Equal(50, Gems);
        Assert.True(Prefs.IsAstronautUnlocked("carnivore"));
        Assert.Equal("carnivore", Prefs.GetString("CurrentVIP"));
        Assert.Contains("gemAmount: \"50\" unlockCounterText: \"3/17\"", Line("UIShop"));
        // With 50 gems the next astronaut cannot be bought, so the get-gems screen opens and gems
        // stay the same.
        Do("click UIShop ButtonRight", "click UIShop ButtonUnlock");
        Assert.True(Shown("UIGetGems"));
        Assert.Equal(50, Gems);
        Do("click UIGetGems ButtonClose", "wait 0.5", "click UIShop ButtonRight", "click UIShop ButtonRight", "click UIShop ButtonLikeToUnlock", "wait 0.2");
        Told("Opened https://www.facebook.com/");
        // The like unlock opens the page first and grants the engineer only after a further 0.1 s,
        // without spending gems.
        Assert.False(Prefs.IsAstronautUnlocked("engineer"));
        Do("wait 0.1");
        Assert.True(Prefs.IsAstronautUnlocked("engineer"));
        Assert.Equal(50, Gems);
    }

    [Fact]
    public void VipButtonCyclesFromThreeUnlockedAndOpensTheHelpBelow()
    {
        ToMenu();
        Do("click UIMainMenu ButtonVIP");
        // With only the default VIP, the button opens the help and the VIP stays jetman.
        Assert.True(Shown("UIVIPHelp"));
        Assert.Equal("jetman", Prefs.GetString("CurrentVIP"));
        Prefs.UnlockAstronaut("carnivore");
        Prefs.UnlockAstronaut("skully");
        Restart();
        // After the restart with three unlocked, the help canvas has not been created; three
        // clicks cycle carnivore, skully, back to jetman, and the preview follows.
        Assert.True(UIController.instance.GetCanvas("UIVIPHelp") == null);
        string[] chosen = new[] { 1, 2, 3 }.Select(_ => { Do("click UIMainMenu ButtonVIP"); return Prefs.GetString("CurrentVIP"); }).ToArray();
        Assert.Equal(new[] { "carnivore", "skully", "jetman" }, chosen);
        Assert.Equal("jetman", UIController.instance.GetCanvas("UIMainMenu").GetComponent<UIMainMenu>().previewBigImage.sprite.name);
    }

    [Fact]
    public void GetGemsPaysTheVideoAndOnlyPaidPacks()
    {
        ToMenu();
        Do("click UIMainMenu ButtonGems", "click UIGetGems ButtonVideoForGems");
        // The video pays 25 gems once and then disables its button.
        Assert.Equal(25, Gems);
        Assert.Contains("<ButtonVideoForGems disabled>", Line("UIGetGems"));
        Do("click UIGetGems ButtonGemPackSmall");
        // An unpaid purchase shows the loading screen, raises a failure alert, pays nothing, and
        // the loading screen is gone 0.5 s later.
        Assert.True(Shown("UILoadingIAP"));
        Assert.Equal(25, Gems);
        Told("Alert: Purchase failed");
        Do("wait 0.5");
        Assert.False(Shown("UILoadingIAP"));
        AppStore.answersPaid = true;
        Do("click UIGetGems ButtonGemPackMedium", "wait 0.5");
        // Once purchases answer paid, the medium pack adds 500 gems: 25 becomes 525, also on the
        // menu.
        Assert.Equal(525, Gems);
        Assert.Contains("gemAmountText: \"525\"", Line("UIMainMenu"));
    }

    [Fact]
    public void SoundAndMusicTogglesAreKeptAndMuteWhatPlays()
    {
        ToMenu();
        Do("back", "back", "click UIMainMenu ButtonOptions", "click UIOptions ButtonSound", "click UIOptions ButtonMusic");
        // Both mutes are saved and nothing unmuted is playing; unmuting music alone starts the
        // music clip.
        Assert.True(Prefs.GetBool("SoundMuted") && Prefs.GetBool("MusicMuted"));
        Assert.Empty(Sources(false));
        Do("click UIOptions ButtonMusic");
        Assert.False(Prefs.GetBool("MusicMuted"));
        Assert.Equal("music", Sources(false).Single().clip.name);
        Restart();
        Do("back");
        Assert.Equal(new[] { "music" }, Sources(false).Select(s => s.clip.name));
        // After a restart the saved states hold: music plays unmuted, and the button click plays
        // muted.
        Assert.Equal(new[] { "button_click" }, Sources(true).Select(s => s.clip.name));
    }

    /// <summary>
    /// AudioSources on the AudioController that are playing with the given mute state.
    /// </summary>
    static AudioSource[] Sources(bool muted) => AudioController.instance.GetComponents<AudioSource>().Where(s => s.isPlaying && s.mute == muted).ToArray();

    [Fact]
    public void RemoveAdsIsRefusedUnpaidAndRestoredAfterAPaidPurchase()
    {
        IAPController.removeAdsPrice = string.Empty;
        ToMenu();
        Do("click UIMainMenu ButtonOptions", "click UIOptions ButtonRestore", "click UIOptions ButtonRemoveAds");
        // Restore and purchase both fail while purchases answer unpaid.
        Assert.False(Prefs.GetBool("AdsRemoved"));
        Told("Alert: Purchase failed");
        AppStore.answersPaid = true;
        Do("wait 0.5", "click UIOptions ButtonRemoveAds", "wait 0.5");
        Assert.True(Prefs.GetBool("AdsRemoved"));
        Do("click UIOptions ButtonRemoveAds");
        // A second purchase after ads are removed is turned away with a thank-you alert.
        Assert.Equal("Alert: Thank You! Ads already removed. [OK!]", Engine.Told.Last());
        Prefs.SetBool("AdsRemoved", false);
        Do("click UIOptions ButtonRestore");
        // With the saved flag cleared by hand, restore sets it again from the paid purchase.
        Assert.True(Prefs.GetBool("AdsRemoved"));
    }

    [Fact]
    public void HowToPlayStepsThroughThreePages()
    {
        ToMenu();
        Do("click UIMainMenu ButtonOptions", "click UIOptions ButtonHowToPlay");
        // Each arrow is disabled only at its end of the three pages.
        Assert.Contains("stepInfoText: \"1/3\" <ButtonLeft disabled> <ButtonRight>", Line("UIHowToPlay"));
        Do("click UIHowToPlay ButtonRight");
        Assert.Contains("stepInfoText: \"2/3\" <ButtonLeft> <ButtonRight>", Line("UIHowToPlay"));
        Do("click UIHowToPlay ButtonRight");
        Assert.Contains("stepInfoText: \"3/3\" <ButtonLeft> <ButtonRight disabled>", Line("UIHowToPlay"));
        Do("click UIHowToPlay ButtonLeft");
        Assert.Contains("stepInfoText: \"2/3\"", Line("UIHowToPlay"));
    }

    [Fact]
    public void SocialSignsInAndOutAndReportsUnlocksAndTheHighScore()
    {
        Prefs.UnlockAstronaut("skully");
        Prefs.SetInt("Gems", 100);
        Prefs.SetInt("HighScore", 12);
        ToMenu();
        Do("click UIMainMenu ButtonSocial", "wait 0.1");
        // The social screen opens signed in ("LOG OUT"), and each click toggles the state.
        Assert.Contains("logInOutText: \"LOG OUT\"", Line("UISocial"));
        Do("click UISocial ButtonLogInOut", "wait 1");
        Assert.Contains("logInOutText: \"LOG IN\"", Line("UISocial"));
        Do("click UISocial ButtonLogInOut", "wait 1");
        Assert.Contains("logInOutText: \"LOG OUT\"", Line("UISocial"));
        Do("click UISocial ButtonClose", "click UIMainMenu ButtonShop", "wait 0.5", "click UIShop ButtonRight", "click UIShop ButtonUnlock");
        // Buying carnivore reports its achievement alongside that of the skully unlocked earlier;
        // sorted, so order does not matter.
        Assert.Equal(new[] { "YOUR_ACHIEVEMENT_CARNIVORE_ID", "YOUR_ACHIEVEMENT_SKULLY_ID" }, PlayGamesPlatform.Instance.Achievements.OrderBy(a => a));
        Do("click UIShop ButtonClose", "wait 0.5");
        Lose();
        // The saved high score of 12 is the one reported, though the lost run scored 0.
        Assert.Equal(12, PlayGamesPlatform.Instance.Scores.Values.Single());
    }

    [Fact]
    public void OfferAfterAnOddGameUnlocksByVideo()
    {
        Prefs.SetInt("Gems", 80);
        ToMenu();
        Lose();
        // After one game with 80 gems, the offer shows 80/100 with a video; the video unlocks the
        // current VIP of cost 100 and gems end at 0.
        Assert.Contains("gemsMissingText: \"80/100\" <ButtonVideo>", Line("UIXXXToGo"));
        Do("click UIXXXToGo ButtonVideo");
        string vip = Prefs.GetString("CurrentVIP");
        Assert.Equal(100, AstronautsData.instance.GetAstronautByName(vip).unlockCost);
        Assert.True(Prefs.IsAstronautUnlocked(vip));
        Assert.Equal(0, Gems);
    }

    [Fact]
    public void ShareWritesAPngAndTellsTheIntent()
    {
        ToMenu();
        Lose();
        Do("click UIGameOver ButtonShare", "wait 0.1");
        // Exactly one PNG must exist in the data path, and the share message must name it as a
        // file URL.
        string png = Directory.GetFiles(Application.persistentDataPath, "*.png").Single();
        Assert.Contains(Engine.Told, t => t.StartsWith("Share: ") && t.Contains("file://" + png));
    }

    [Fact]
    public void BackClosesEachScreenAndQuits()
    {
        ToMenu();
        foreach (string screen in new[] { "Options", "Social", "Gems", "Shop" })
        {
            // For each screen, back returns to the menu alone.
            Do("click UIMainMenu Button" + screen, "wait 0.5", "back", "wait 0.5");
            Assert.Equal("UIMainMenu", Screens());
        }
        // Back on Options, then opening it again, must still work.
        Do("click UIMainMenu ButtonOptions", "wait 0.5", "back", "click UIMainMenu ButtonOptions", "wait 0.5");
        Assert.True(Shown("UIOptions"));
        Do("back", "wait 0.5");
        Do("click UIMainMenu ButtonPlay", "wait 0.5", "back");
        // Back during a run pauses it and stops time; back again resumes at scale 1.
        Assert.True(Shown("UIPause") && Time.timeScale == 0);
        Do("back", "wait 0.5");
        Assert.True(!Shown("UIPause") && Time.timeScale == 1);
        // Without steering, an astronaut is lost within 20 s and the revive screen appears.
        for (int i = 0; i < 40 && !Shown("UIRevive"); i++) Do("wait 0.5");
        Do("back", "wait 0.5");
        // Back goes from revive to game over, then to the menu, then opens the quit prompt.
        Assert.True(Shown("UIGameOver") && !Shown("UIRevive"));
        Do("back", "wait 0.5");
        Assert.True(Shown("UIMainMenu") && !Shown("UIGameOver"));
        Do("back");
        Assert.True(Shown("UIQuit"));
        // Back closes the quit prompt, the next back opens it again, and Quit requests the exit.
        Do("back", "wait 0.5", "back", "click UIQuit ButtonQuit");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void NotificationsAreScheduledWhenTheAppLeavesAndCancelledOnReturn()
    {
        ToMenu();
        Do("pause");
        // Pausing the app schedules one notification per configured time, keyed in minutes with a
        // delay in seconds: a key of 60 has a delay of 3600.
        Assert.Equal(NotificationsController.instance.timesInMinutes, ELANManager.Scheduled.Keys.OrderBy(k => k));
        Assert.All(ELANManager.Scheduled, n => Assert.Equal(n.Key * 60, n.Value.delay));
        Do("resume");
        Assert.Empty(ELANManager.Scheduled);
    }

    [Fact]
    public void RatePromptAfterTheFourthGameOpensTheStorePage()
    {
        // With three games already played, losing the fourth brings the rate prompt; rating opens
        // the store page, saves Rated and closes the prompt.
        Prefs.SetInt("GamesPlayed", 3);
        ToMenu();
        Lose();
        Assert.True(Shown("UIRate"));
        Do("click UIRate ButtonRate", "wait 0.6");
        Told("Opened https://play.google.com/store/apps/");
        Assert.True(Prefs.GetBool("Rated"));
        Assert.False(Shown("UIRate"));
    }

    [Fact]
    public void EveryplayScreenIsReachedOnlyFromCode()
    {
        ToMenu();
        // The menu offers no route to the Everyplay screen; only ShowCanvas opens it, and its
        // button reports the feed path.
        Assert.DoesNotContain("Everyplay", Line("UIMainMenu"));
        UIController.instance.ShowCanvas("UIEveryplay");
        Do("click UIEveryplay ButtonEveryplay");
        Assert.Equal("Everyplay opens /feed/game", Engine.Told.Last());
    }

    [Fact]
    public void SelfPromotionAfterTheSecondGameUnlessAdsAreRemoved()
    {
        Prefs.SetInt("GamesPlayed", 1);
        ToMenu();
        Lose();
        // After the second game, exactly one active self-promo child is shown; with ads removed,
        // the self-promo screen stays hidden.
        Assert.Single(UIController.instance.GetCanvas("UISelfPromoAd").transform.Cast<Transform>(), t => t.name == "SelfPromo(Clone)" && t.gameObject.activeSelf);
        Prefs.SetInt("GamesPlayed", 1);
        Prefs.SetBool("AdsRemoved", true);
        Restart();
        Lose();
        Assert.False(Shown("UISelfPromoAd"));
    }

    [Fact]
    public void ThemePutsDocksPlatformsAndGameOverArtInPlace()
    {
        ToMenu();
        ThemeController theme = ThemeController.instance;
        // The theme provides a docks child, parents the platforms and keeps a single background.
        Assert.True(theme.docksParent.transform.GetChild(0).GetComponent<Docks>());
        Assert.Equal(theme.platformParent.transform, Platforms.instance.transform.parent);
        Assert.Equal(1, theme.backgroundParent.transform.childCount);
        Lose();
        Sprite art = theme.GetGameOverArtBackground();
        Assert.True(art);
        // The game-over background is the theme's art sprite.
        Assert.Same(art, UIController.instance.GetCanvas("UIGameOver").GetComponent<UIGameOver>().artBGImage.sprite);
        Transform platforms = Platforms.instance.transform;
        theme.RandomizeThemeTemp();
        Do("wait 0.1");
        // UnityEngine.Object converts to false once destroyed, so this checks that the same
        // platforms survive a new theme and there is still one background.
        Assert.True(platforms && theme.backgroundParent.transform.childCount == 1);
    }
    [Fact]
    public void GiftIntervalIsClampedToTheLastAndTheCountdownRoundsMinutesUp()
    {
        // Seven gifts opened runs past the interval list, so the last interval is used.
        Prefs.SetInt("GiftsOpened", 7);
        Prefs.SetString("NextGiftDate", Past);
        ToMenu();
        Lose();
        Do("click UIGameOver ButtonBonusGift");
        AssertNextGiftIn(GiftController.instance.giftIntervals.Last());
        // Each pair is the time left and the countdown the screen must show a second later:
        // 1:04:10 shows 1H 5M, 1:59:30 shows 1H 59M, 10 s shows 0H 1M.
        foreach (var (left, shown) in new[] { (new System.TimeSpan(1, 4, 10), "1H 5M"), (new System.TimeSpan(1, 59, 30), "1H 59M"), (System.TimeSpan.FromSeconds(10), "0H 1M") })
        {
            Prefs.SetString("NextGiftDate", (System.DateTime.Now + left).ToString());
            Do("wait 1");
            Assert.Contains("bonusInfoText: \"" + shown + " LEFT\"", Line("UIGameOver"));
        }
    }

    [Fact]
    public void ShopWrapsAroundAndDisablesTheArrowAtEachEnd()
    {
        ToMenu();
        Do("click UIMainMenu ButtonShop", "wait 0.5", "click UIShop ButtonLeft");
        // The shop opens on regulars, the first, where only the left arrow is disabled.
        Assert.Contains("astronautNameText: \"regulars\"", Line("UIShop"));
        Assert.Contains("<ButtonLeft disabled> <ButtonRight>", Line("UIShop"));
        // The arrows are disabled at the ends, so the wrap is reached through the handlers themselves.
        UIShop shop = UIController.instance.GetCanvas("UIShop").GetComponent<UIShop>();
        shop.ButtonLeft();
        // Left from the first wraps to teleport, the last, where only the right arrow is disabled;
        // right wraps back.
        Assert.Contains("astronautNameText: \"teleport\"", Line("UIShop"));
        Assert.Contains("<ButtonLeft> <ButtonRight disabled>", Line("UIShop"));
        shop.ButtonRight();
        Assert.Contains("astronautNameText: \"regulars\"", Line("UIShop"));
    }

    /// <summary>The offer as the game shows it after a game over: "gems/cost", " video" when offered, empty when closed.</summary>
    static string Offer(int gems, int gamesPlayed = 1)
    {
        Prefs.SetInt("Gems", gems);
        Prefs.SetInt("GamesPlayed", gamesPlayed);
        // The canvas is asked for directly; when it declines to stay shown, the offer counts as
        // closed.
        UIController.instance.ShowCanvas("UIXXXToGo");
        Do("wait 0.5");
        UIXXXToGo offer = UIXXXToGo.instance;
        if (!Shown("UIXXXToGo")) return "";
        // The missing-gems text, plus " video" when the video button is active.
        string seen = offer.gemsMissingText.text + (offer.video.activeSelf ? " video" : "");
        // Closing it leaves the screen ready for the next call.
        Do("click UIXXXToGo ButtonClose", "wait 0.5");
        return seen;
    }

    [Fact]
    public void OfferFollowsTheGemBandsAndTheVideoWindow()
    {
        ToMenu();
        int[] gems = { 50, 60, 80, 100, 250, 580 };
        // 50 and 100 give no offer, 60 and 250 show the next cost without a video, and 80 and 580
        // add the video.
        Assert.Equal(new[] { "", "60/100", "80/100 video", "", "250/300", "580/600 video" }, gems.Select(g => Offer(g)));
        // With two games played, even 80 gems gives no offer.
        Assert.Equal("", Offer(80, 2));
    }

    static void Back(string closes, string stays)
    {
        // One back must close the top screen and leave the one under it shown.
        Do("back", "wait 0.5");
        Assert.False(Shown(closes));
        Assert.True(Shown(stays));
    }

    [Fact]
    public void BackClosesTheOverlayBeforeTheScreenUnderIt()
    {
        Prefs.SetInt("GamesPlayed", 3);
        Prefs.SetString("NextGiftDate", Past);
        ToMenu();
        Do("click UIMainMenu ButtonVIP");
        Back("UIVIPHelp", "UIMainMenu");
        // Closing the VIP help with back must not also open the quit prompt.
        Assert.False(Shown("UIQuit"));
        Do("click UIMainMenu ButtonOptions", "click UIOptions ButtonHowToPlay");
        Back("UIHowToPlay", "UIOptions");
        Back("UIOptions", "UIMainMenu");
        Do("click UIMainMenu ButtonShop", "wait 0.5", "click UIShop ButtonGems", "click UIGetGems ButtonGemPackSmall", "back");
        // While a purchase loads, back is refused with a toast; 0.5 s later it works again.
        Assert.Equal("Toast: Back button unavailable on this screen", Engine.Told.Last());
        Do("wait 0.5");
        Back("UIGetGems", "UIShop");
        Back("UIShop", "UIMainMenu");
        Lose();
        // After the fourth game, back closes the rate prompt first and leaves the game-over
        // screen.
        Back("UIRate", "UIGameOver");
        Do("click UIGameOver ButtonBonusGift", "back");
        // Back is refused while the gift reward shows, and both screens stay.
        Assert.Equal("Toast: Back button unavailable on this screen", Engine.Told.Last());
        Assert.True(Shown("UIGiftReward") && Shown("UIGameOver"));
    }
}
