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
