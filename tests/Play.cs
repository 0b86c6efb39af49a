using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the start does, in a fresh data folder, and plays it through the start's commands.</summary>
public abstract class Play : System.IDisposable
{
    readonly string data;

    protected Play()
    {
        data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
        Engine.Output = System.IO.TextWriter.Null;
        Game.Boot(data);
        Random.InitState(1);
    }

    public void Dispose() => System.IO.Directory.Delete(data, true);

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
}
