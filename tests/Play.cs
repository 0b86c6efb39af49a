using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the start does, in a fresh data folder, and plays it through the start's commands.</summary>
public abstract class Play
{
    protected Play()
    {
        string data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
        Engine.Output = System.IO.TextWriter.Null;
        Game.Boot(data);
        Random.InitState(1);
    }

    protected static void Do(params string[] commands)
    {
        foreach (string c in commands) Assert.Equal("", Game.Command(c));
        Assert.Empty(Engine.Errors);
    }

    protected static bool Shown(string canvas) => UIController.instance.GetCanvas(canvas).activeSelf;

    /// <summary>Runs the splash and loading screens into the main menu, with the tutorial done unless asked for.</summary>
    protected static void ToMenu(bool tutorial = false)
    {
        if (!tutorial) Prefs.SetString("ShowTutorial", "TutorialCompleted");
        Do("wait 2");
    }

    protected static string Column(PlatformPosition p)
        => p.ToString().EndsWith("_L") ? "left" : p.ToString().EndsWith("_R") ? "right" : "center";

    protected static void MoveRigTo(string column)
    {
        string[] columns = { "left", "center", "right" };
        while (Platforms.instance.currentPosition != column)
            Do(System.Array.IndexOf(columns, column) < System.Array.IndexOf(columns, Platforms.instance.currentPosition) ? "tap left" : "tap right");
    }

    /// <summary>Plays for that long as a player who keeps the rig under the next platform of the first astronaut in flight.</summary>
    protected static void Guide(float seconds)
    {
        for (float t = 0; t < seconds; t += 0.1f)
        {
            Astronaut a = AstronautsManager.instance.AllAstronauts.FirstOrDefault(x => !x.killed && x.goesToPlatform != PlatformPosition.CENTER);
            if (a != null) MoveRigTo(Column(a.goesToPlatform));
            Do("wait 0.1");
        }
    }
}

public class StartTests : Play
{
    [Fact]
    public void SplashAndLoadingLeadToTheMainMenu()
    {
        Assert.NotNull(Object.FindObjectOfType<SplashPP>());
        Do("wait 1.1");
        Assert.NotNull(Object.FindObjectOfType<LoadGame>());
        Do("wait 1");
        Assert.True(Shown("UIMainMenu"));
        Assert.Contains("[UIMainMenu] gemAmountText: \"0\" lastScoreText: \"0\" bestScoreText: \"BEST: 0\"", Game.Show());
    }
}
