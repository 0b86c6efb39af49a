/*
 * Drives whole gameplay scenarios through the Play harness: each test starts a run, steers the rig
 * with scripted taps and 0.1 s waits, then checks score, gems, the VIP bar, how special astronauts
 * behave, and the revive, pause and game-over flows. CatchUntil and LoseOne both poll the stage
 * and pick the astronaut with the smallest timeToPlatform that is not bound for CENTER. CatchUntil
 * moves the rig under that astronaut's column, and LoseOne moves it away. CatchUntil also records
 * each astronaut that leaves the stage unkilled in the delivered list, which later assertions sum
 * for the expected score and gems. Every polling helper fails with the Game.Show() dump once its
 * time limit passes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameplayTests : Play
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this starts empty per test and accumulates
    /// across all CatchUntil calls in it. Departures during WaitFor, LoseOne or a bare Do are not
    /// recorded.
    /// </summary>
    readonly List<Astronaut> delivered = new List<Astronaut>();

    /// <summary>
    /// Ordered left to right, so Move can compare indices to choose the tap direction.
    /// </summary>
    static readonly string[] Columns = { "left", "center", "right" };

    /// <summary>
    /// Maps a platform by its enum name suffix: PLATFORM_U_L gives "left", PLATFORM_U_R gives
    /// "right", and any other name, such as PLATFORM_U_C or CENTER, gives "center".
    /// </summary>
    static string Column(PlatformPosition p)
        => p.ToString().EndsWith("_L") ? "left" : p.ToString().EndsWith("_R") ? "right" : "center";

    /// <summary>Taps toward that column, at most twice.</summary>
    static void Move(string column)
    {
        // Two taps are enough to cross from one edge to the other. Example: from "left" to "right"
        // the index 2 is not below 0, so it taps right until currentPosition matches or two taps
        // are spent.
        for (int i = 0; i < 2 && Platforms.instance.currentPosition != column; i++)
            Do(System.Array.IndexOf(Columns, column) < System.Array.IndexOf(Columns, Platforms.instance.currentPosition) ? "tap left" : "tap right");
    }

    static List<Astronaut> Stage => AstronautsManager.instance.AllAstronauts;
    static UIGameplay Hud => GameController.instance.uiGameplay;

    /// <summary>Plays as a player who keeps the rig under the platform that an astronaut reaches first, until done.</summary>
    void CatchUntil(System.Func<bool> done, float limit = 60)
    {
        // t counts simulated seconds in 0.1 s steps, so the default limit allows about 600 polls.
        for (float t = 0; !done(); t += 0.1f)
        {
            Assert.True(t < limit, "still waiting after " + limit + " s:\n" + Game.Show());
            // Snapshot taken before the wait, so after it any astronaut missing from Stage is
            // known to have just left.
            List<Astronaut> flying = Stage.ToList();
            // Killed astronauts and those already on a platform are skipped; of the rest, the one
            // that arrives soonest decides where the rig goes.
            Astronaut next = flying.Where(a => !a.killed && !a.isOnPlatform && a.goesToPlatform != PlatformPosition.CENTER).OrderBy(a => a.timeToPlatform).FirstOrDefault();
            if (next != null) Move(Column(next.goesToPlatform));
            Do("wait 0.1");
            // An astronaut enters delivered only in the poll in which it leaves, since later
            // snapshots no longer hold it; so each one is added once.
            delivered.AddRange(flying.Where(a => !a.killed && !Stage.Contains(a)));
        }
    }

    /// <summary>
    /// Waits without steering, with a shorter default limit of 20 s.
    /// </summary>
    static void WaitFor(System.Func<bool> done, float limit = 20)
    {
        for (float t = 0; !done(); t += 0.1f)
        {
            Assert.True(t < limit, "still waiting after " + limit + " s:\n" + Game.Show());
            Do("wait 0.1");
        }
    }

    static void StartRun(params string[] unlocked)
    {
        // Unlocking goes into Prefs before the menu loads, so the run may spawn these astronauts.
        foreach (string name in unlocked) Prefs.UnlockAstronaut(name);
        ToMenu();
        Do("click UIMainMenu ButtonPlay");
    }

    static Astronaut SpawnByName(string name, int path)
    {
        AstronautSpawner.instance.SpawnAstronautByName(name, path);
        // Takes the newest entry at the end of the stage list as the one just spawned.
        return Stage.Last();
    }

    /// <summary>
    /// Finds the first Text under the canvas with that exact object name; First throws if there is
    /// none.
    /// </summary>
    static string Text(string canvas, string field)
        => UIController.instance.GetCanvas(canvas).GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == field).text;

    /// <summary>Keeps the rig away from the platform that an astronaut reaches first, until one is lost; returns that one.</summary>
    static Astronaut LoseOne()
    {
        // Every astronaut ever seen is kept, so the lost one can still be found after it has left
        // the stage.
        List<Astronaut> seen = new List<Astronaut>();
        for (float t = 0; !Shown("UIRevive"); t += 0.1f)
        {
            Assert.True(t < 30, "none lost:\n" + Game.Show());
            seen.AddRange(Stage.Except(seen));
            // Unlike CatchUntil, astronauts already on a platform still count here.
            Astronaut next = Stage.Where(a => !a.killed && a.goesToPlatform != PlatformPosition.CENTER).OrderBy(a => a.timeToPlatform).FirstOrDefault();
            // Only moves when the rig sits under the threatened column: from "left" it goes right,
            // and from "center" or "right" it goes left.
            if (next != null && Column(next.goesToPlatform) == Platforms.instance.currentPosition)
                Move(Platforms.instance.currentPosition == "left" ? "right" : "left");
            Do("wait 0.1");
        }
        // Throws if the revive screen appeared but no seen astronaut was marked killed.
        return seen.First(a => a.killed);
    }

    [Fact]
    public void ARoundCatchesAstronautsAndPaysForEachDelivery()
    {
        StartRun("robot");
        WaitFor(() => Stage.Count > 0);
        Astronaut first = Stage[0];
        Vector3 from = first.transform.position;
        Do("wait 0.3");
        // The first astronaut must already have moved 0.3 s after it was seen.
        Assert.NotEqual(from, first.transform.position);
        Do("tap left");
        Assert.Contains("rig: left", Game.Show());
        // First waits until the first astronaut has advanced past path 0, then until some delivery
        // has paid gems.
        CatchUntil(() => first.PathNr > 0);
        CatchUntil(() => delivered.Any(a => a.gemValue > 0));
        // The scoreboard must equal the sum of scoreValue over recorded deliveries, and the saved
        // gems the sum of gemValue.
        Assert.Equal(delivered.Sum(a => a.scoreValue).ToString(), Text("UIGameplay", "scoreboardText"));
        Assert.Equal(delivered.Sum(a => a.gemValue), Prefs.GetInt("Gems"));
        Assert.Equal(Prefs.GetInt("Gems").ToString(), Text("UIGameplay", "gemAmountText"));
    }

    [Fact]
    public void TheTutorialLeadsStepByStepAndRetriesALostAstronaut()
    {
        ToMenu(tutorial: true);
        Do("click UIMainMenu ButtonPlay");
        Assert.Contains("Label: \"TAP LEFT\"", Game.Show());
        Do("tap left");
        Assert.Contains("Label: \"TAP RIGHT\"", Game.Show());
        // The extra 2.1 s lets the tutorial astronaut appear before its text and target are
        // checked.
        Do("tap right", "wait 2.1");
        Assert.Equal("TRANSFER THE ASTRONAUT", Text("UITutorial", "Text"));
        Assert.Equal(PlatformPosition.PLATFORM_U_L, Stage.Single().goesToPlatform);
        // Nothing steers here, so the astronaut bound for PLATFORM_U_L is lost and the tutorial
        // must say it retries, then bring a single astronaut again.
        WaitFor(() => Text("UITutorial", "Text") == "LET'S TRY AGAIN");
        WaitFor(() => Text("UITutorial", "Text") == "TRANSFER THE ASTRONAUT" && Stage.Count == 1);
        CatchUntil(() => Text("UITutorial", "Text") == "Great!");
        // After the first delivery, the tutorial brings one engineer and then one VIP jetman worth
        // the +5 gem bonus.
        CatchUntil(() => Text("UITutorial", "Text") == "NOW SAVE THE SPECIAL ONE" && Stage.Count == 1);
        Assert.Equal("engineer", Stage[0].AstronautType);
        CatchUntil(() => Text("UITutorial", "Text") == "SAVE VIP & GET +5 GEMS" && Stage.Count == 1);
        Assert.True(Stage[0].isVIP);
        Assert.Equal("jetman", Stage[0].AstronautType);
        CatchUntil(() => Prefs.GetString("ShowTutorial") == "TutorialCompleted");
        Do("wait 2.5");
        // 2.5 s after the tutorial is marked completed, its canvas must be gone.
        Assert.False(Shown("UITutorial"));
    }

    [Fact]
    public void AFullVipBarBringsTheChosenVipWhoseDeliveryPaysABonus()
    {
        Prefs.SetString("CurrentVIP", "robot");
        StartRun("robot");
        CatchUntil(() => delivered.Count == 1);
        // One delivery fills a fifth of the VIP bar, checked to three decimals.
        Assert.Equal(0.2f, Hud.vipFill.fillAmount, 3);
        CatchUntil(() => AstronautSpawner.instance.isVipSpawned());
        Assert.Equal(1f, Hud.vipFill.fillAmount);
        CatchUntil(() => Stage.Any(a => a.isVIP));
        Astronaut vip = Stage.Single(a => a.isVIP);
        Assert.Equal("robot", vip.AstronautType);
        CatchUntil(() => delivered.Contains(vip));
        // Delivering the VIP pays 5 gems on top of the gem values of all recorded deliveries;
        // afterwards the bar maximum reads 14 and the fill is back to 0.
        Assert.Equal(delivered.Sum(a => a.gemValue) + 5, Prefs.GetInt("Gems"));
        Assert.Equal(14f, Hud.GetMaxVIPBar());
        Assert.Equal(0f, Hud.vipFill.fillAmount);
    }

    [Fact]
    public void TheAlienRidesTheRigAndJumpsOnFromItsColumnOnEachOfItsPathways()
    {
        StartRun("alien");
        for (int path = 0; path < GamePathManager.instance.AstronautAllPathWays("alien").Count; path++)
        {
            Astronaut alien = SpawnByName("alien", path);
            CatchUntil(() => alien.isOnPlatform);
            float x = alien.transform.position.x;
            // The alien rides the rig: moving the rig toward the alien's direction must shift it
            // by 5 units in x, positive when it moves right.
            Move(alien.isMovingRight ? "right" : "left");
            Assert.Equal(x + (alien.isMovingRight ? 5 : -5), alien.transform.position.x, 3);
            WaitFor(() => !alien.isOnPlatform);
            // On leaving the rig it takes path 3 when moving right and path 1 when moving left;
            // the new path starts at the rig's x and ends at the upper platform on that side.
            Assert.Equal(alien.isMovingRight ? 3 : 1, alien.PathNr);
            Assert.Equal(Platforms.instance.transform.position.x, alien.pathS.Path.nodes[0].x, 3);
            Assert.Equal(alien.isMovingRight ? PlatformPosition.PLATFORM_U_R : PlatformPosition.PLATFORM_U_L, alien.goesToPlatform);
        }
    }

    [Fact]
    public void TheTuftStopsToSpinOnEachOfItsPathwaysUntilItsNextPath()
    {
        StartRun("tuft");
        for (int path = 0; path < GamePathManager.instance.AstronautAllPathWays("tuft").Count; path++)
        {
            Astronaut tuft = SpawnByName("tuft", path);
            // A nonzero z angle marks the start of the spin.
            CatchUntil(() => tuft.transform.rotation.eulerAngles.z != 0);
            float spin = Time.time;
            CatchUntil(() => tuft.PathNr == 1);
            // The spin lasts between 2 and 2.7 s of scaled time before the tuft takes path 1
            // toward the upper center platform.
            Assert.InRange(Time.time - spin, 2, 2.7);
            Assert.Equal(PlatformPosition.PLATFORM_U_C, tuft.goesToPlatform);
            Do("wait 0.1");
            // The angle is sampled 0.1 s after the spin and compared 0.2 s later, to prove the
            // tuft no longer turns.
            float z = tuft.transform.rotation.eulerAngles.z;
            Do("wait 0.2");
            Assert.Equal(z, tuft.transform.rotation.eulerAngles.z, 3);
        }
    }

    [Fact]
    public void AKidStartsASeriesOfThreeWhoseLastIsTheirVip()
    {
        Prefs.SetString("CurrentVIP", "robot");
        StartRun("kids");
        AstronautSpawner.instance.SpawnAstronaut("kids", 0);
        // A VIP is requested while the kid series is running; the series must still give three
        // kids, only the last flagged isKidVIP, and the VIP that then comes must be the chosen
        // robot.
        AstronautSpawner.instance.SpawnVIP();
        WaitFor(() => Stage.Count == 3);
        Assert.All(Stage, a => Assert.Equal("kids", a.AstronautType));
        Assert.Equal(new[] { false, false, true }, Stage.Select(a => a.isKidVIP));
        CatchUntil(() => Stage.Any(a => a.isVIP));
        Assert.Equal("robot", Stage.Single(a => a.isVIP).AstronautType);
    }

    [Fact]
    public void AGeneralIsFollowedByFourRegulars()
    {
        StartRun("general");
        AstronautSpawner.instance.SpawnAstronaut("general", 0);
        // The general's series ends when this flag clears; by then the stage holds the general and
        // four regulars, in spawn order.
        WaitFor(() => !AstronautSpawner.instance.SeriesModeGeneral);
        Assert.Equal(new[] { "general", "regulars", "regulars", "regulars", "regulars" }, Stage.Select(a => a.AstronautType));
    }

    [Fact]
    public void TheSkullySlowsTimeWhileOnStage()
    {
        StartRun("skully");
        AstronautSpawner.instance.SpawnAstronautByName("skully", 0);
        Astronaut skully = Stage[0];
        Do("wait 0.1");
        // While the skully is on stage, the screen dump shows time at 0.7 scale; after its
        // delivery the scale is back to 1.
        Assert.Contains("(time x0.7)", Game.Show());
        CatchUntil(() => delivered.Contains(skully));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ALostAstronautOffersARevive()
    {
        // With 60 gems, one gem revive leaves 10, and a second gem revive with 10 gems opens the
        // get-gems screen.
        Prefs.SetInt("Gems", 60);
        StartRun();
        Astronaut lost = LoseOne();
        Assert.Equal(lost.AstronautType, Prefs.GetString("AstronautLostID"));
        Do("wait 2");
        Assert.Empty(Stage);
        // With no ad network, the video revive shows the internet error, which closes back to the
        // revive screen.
        AdNetwork.available = false;
        Do("click UIRevive ButtonReviveForVideo");
        Assert.True(Shown("UIInternetError"));
        Do("click UIInternetError ButtonOK", "wait 0.5");
        Assert.True(!Shown("UIInternetError") && Shown("UIRevive"));
        Do("click UIRevive ButtonReviveForGems", "wait 0.5");
        Assert.False(Shown("UIRevive"));
        Assert.Equal(10, Prefs.GetInt("Gems"));
        LoseOne();
        Do("click UIRevive ButtonReviveForGems");
        Assert.True(Shown("UIGetGems"));
        Do("click UIGetGems ButtonClose", "click UIRevive ButtonClose");
        Assert.True(Shown("UIGameOver"));
    }

    [Fact]
    public void PauseStopsTimeAndResumeRestoresItsScale()
    {
        StartRun();
        WaitFor(() => Stage.Count > 0);
        Do("click UIGameplay ButtonPause", "wait 1");
        Assert.True(Shown("UIPause"));
        Vector3 at = Stage[0].transform.position;
        Do("wait 1");
        // While paused, a full second of waiting must not move the astronaut.
        Assert.Equal(at, Stage[0].transform.position);
        Do("click UIPause ButtonPlay", "wait 0.5");
        Assert.False(Shown("UIPause"));
        Assert.Equal(1f, Time.timeScale);
        // A skully on stage sets the scale to 0.7; pausing sets it to 0 and resuming must restore
        // 0.7, not 1.
        AstronautSpawner.instance.SpawnAstronautByName("skully", 1);
        Do("wait 0.1", "click UIGameplay ButtonPause");
        Assert.Equal(0f, Time.timeScale);
        Do("click UIPause ButtonPlay");
        Assert.Equal(0.7f, Time.timeScale);
    }

    [Fact]
    public void GameOverShowsTheRunAndLeadsToANewOneOrTheMenu()
    {
        StartRun();
        CatchUntil(() => delivered.Count >= 2);
        // Score is read before the loss; it must then appear on the game-over screen and be saved
        // as both last and high score, with one game played.
        int score = GameController.instance.GetCurrentScore();
        LoseOne();
        Do("click UIRevive ButtonClose", "wait 0.5");
        Assert.Equal(score.ToString(), Text("UIGameOver", "scoreText"));
        Assert.Equal((score, score, 1), (Prefs.GetInt("LastScore"), Prefs.GetInt("HighScore"), Prefs.GetInt("GamesPlayed")));
        UIGameOver over = UIController.instance.GetCanvas("UIGameOver").GetComponent<UIGameOver>();
        AstronautData lost = AstronautsData.instance.GetAstronautByName(Prefs.GetString("AstronautLostID"));
        // The game-over art is the lost astronaut's gameOverSprite at the index saved in Prefs.
        Assert.Same(lost.gameOverSprite[Prefs.GetInt("AstronautLostIDRandom")], over.artAstronautImage.sprite);
        Assert.Equal("Get 25 gems!", over.bonusInfoText.text);
        Do("click UIGameOver ButtonPlayAgain");
        Assert.True(Shown("UIGameplay"));
        Assert.Equal("0", Text("UIGameplay", "scoreboardText"));
        LoseOne();
        Do("click UIRevive ButtonClose", "click UIGameOver ButtonClose", "wait 0.5");
        Assert.True(Shown("UIMainMenu"));
        // After a second run that scored 0, the menu shows last score 0 and keeps the first run's
        // score as best.
        Assert.Contains("lastScoreText: \"0\" bestScoreText: \"BEST: " + score + "\"", Game.Show());
    }

    [Fact]
    public void TheSpawnerKeepsApartOnlyArrivalsInOtherColumns()
    {
        ToMenu(tutorial: true);
        Do("click UIMainMenu ButtonPlay");
        // A regular on the tuft's path 0 at once is refused, a sleepy on path 0 is allowed, and a
        // sleepy on path 1 after the tuft has flown 1.6 s is refused.
        Assert.False(SpawnedBesideATuft(0, 0, "regulars", 0));
        Assert.True(SpawnedBesideATuft(0, 0, "sleepy", 0));
        Assert.False(SpawnedBesideATuft(0, 1.6f, "sleepy", 1));
    }

    /// <summary>On a stage that holds only a tuft, flying that long, asks the spawner for that astronaut: whether it came.</summary>
    static bool SpawnedBesideATuft(int tuftPath, float seconds, string name, int path)
    {
        // Clearing the stage first makes a count of 2 mean exactly the tuft plus the new arrival.
        AstronautsManager.instance.DestroyAllAstronats();
        AstronautSpawner.instance.SpawnAstronautByName("tuft", tuftPath);
        // Invariant culture keeps the decimal point in "wait 1.6" whatever the machine's locale.
        Do("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
        AstronautSpawner.instance.SpawnAstronaut(name, path);
        return Stage.Count == 2;
    }
}
