// The start: does the engine's part for the game. It builds the scenes, runs the frame loop and
// reads the player's input from standard input, one command a line.
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Printed at start and returned for any line that matches no command form, including a known
    /// command given the wrong arguments.
    /// </summary>
    public const string Help = "commands: wait SECONDS | tap left|right | click CANVAS METHOD | back | pause | resume | show | quit";

    /// <summary>Starts the game from its first scene, with the player's data kept in dataPath.</summary>
    public static void Boot(string dataPath)
    {
        Engine.Reset(dataPath);
        Scenes.Register();
        Engine.LoadScene("00-Splash");
    }

    /// <summary>Runs one command; returns what it answers (empty when nothing).</summary>
    public static string Command(string line)
    {
        // Empty entries are dropped, so repeated spaces do no harm; a blank line gives an empty
        // array whose first word is null, which falls through to the help text.
        string[] w = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        switch (w.FirstOrDefault())
        {
            // Seconds are parsed with the invariant culture: "wait 1.5" passes 1.5 to Engine.Run,
            // while "wait 1,5" fails to parse and gets the help text.
            case "wait" when w.Length == 2 && float.TryParse(w[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float s):
                Engine.Run(s);
                return "";
            case "tap" when w.Length == 2 && (w[1] == "left" || w[1] == "right"):
                // The tap lands at a quarter or three quarters of the screen width, on the half
                // that Platforms.Update tests against the midpoint. One frame runs so the rig
                // moves before the next command is read.
                Engine.Tap(w[1] == "left" ? Screen.width * 0.25f : Screen.width * 0.75f, Screen.height / 2f);
                Engine.Frame();
                return "";
            case "click" when w.Length == 3:
                return Click(w[1], w[2]);
            case "back":
                Engine.Press(KeyCode.Escape);
                Engine.Frame();
                return "";
            case "pause":
            case "resume":
                // Sets the application pause state to true for pause and false for resume; no
                // frame is run here.
                Engine.ApplicationPause(w[0] == "pause");
                return "";
            case "show":
                return Show();
            case "quit":
                Engine.QuitRequested = true;
                return "";
            default:
                return Help;
        }
    }

    /// <summary>Presses the button on that canvas that calls that method, as a player's touch would.</summary>
    public static string Click(string canvas, string method)
    {
        // The canvas is found by name among UIController's direct children and must be active in
        // the hierarchy, so a hidden canvas answers with a message instead of a click.
        GameObject ui = UIController.instance.transform.Find(canvas)?.gameObject;
        if (ui == null || !ui.activeInHierarchy) return canvas + " is not on screen";
        // Buttons are matched by the method names of their persistent onClick listeners, and the
        // first match in hierarchy order is pressed.
        Button button = ui.GetComponentsInChildren<Button>().FirstOrDefault(b => Methods(b).Contains(method));
        if (button == null) return "no button " + method + " on " + canvas;
        // A button that is not interactable is reported rather than invoked, which is the same
        // rule a touch on screen follows.
        if (!button.interactable) return method + " is disabled";
        button.onClick.Invoke();
        Engine.Frame();
        return "";
    }

    /// <summary>
    /// Lists, in order, the method name of each persistent listener on the button's onClick.
    /// </summary>
    static string[] Methods(Button b) => Enumerable.Range(0, b.onClick.GetPersistentEventCount()).Select(b.onClick.GetPersistentMethodName).ToArray();

    /// <summary>The screen: each active canvas with its texts and buttons, the rig's column, the gem popups and the astronauts on stage.</summary>
    public static string Show()
    {
        var sb = new StringBuilder($"-- {Time.time:0.0}s{(Time.timeScale != 1 ? $" (time x{Time.timeScale:0.##})" : "")}\n");
        // Until the main scene has built UIController, the only thing to report is the splash or
        // the loading scene.
        if (UIController.instance == null) return sb.Append(Object.FindObjectOfType<SplashPP>() ? "splash" : "loading").ToString();
        foreach (Transform canvas in UIController.instance.transform)
        {
            // Only canvases that are switched on are listed; each line carries the canvas's texts,
            // with newlines flattened to spaces, and its buttons by method name.
            if (!canvas.gameObject.activeSelf) continue;
            sb.Append("[" + canvas.name + "]");
            foreach (Text t in canvas.GetComponentsInChildren<Text>()) sb.Append($" {t.name}: \"{t.text.Replace("\n", " ")}\"");
            foreach (Button b in canvas.GetComponentsInChildren<Button>())
                sb.Append(" <" + string.Join("/", Methods(b)) + (b.interactable ? "" : " disabled") + ">");
            sb.Append('\n');
        }
        // The rig's column is shown only during a run, the only time taps move the rig.
        if (Platforms.instance != null && GameController.instance.isGameStarted) sb.Append("rig: " + Platforms.instance.currentPosition + "\n");
        // Gem popups are the Text copies that GemPoints creates under its anchors, which are
        // children of the GameplayManager object; each copy lasts until its popup time ends.
        foreach (Text popup in GameplayManager.instance.GetComponentsInChildren<Text>()) sb.Append("popup " + popup.text + "\n");
        foreach (Astronaut a in AstronautsManager.instance.AllAstronauts)
            sb.Append($"astronaut {a.AstronautType}{(a.isVIP ? " VIP" : "")} at {a.transform.position} to {a.goesToPlatform}{(a.killed ? " lost" : "")}\n");
        return sb.ToString().TrimEnd();
    }
}

public static class Program
{
    public static void Main()
    {
        // The GAME_DATA variable overrides the data folder; without it, the data is kept under the
        // user's local application data.
        string data = System.Environment.GetEnvironmentVariable("GAME_DATA")
            ?? System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "the-game");
        Game.Boot(data);
        System.Console.WriteLine("The game is running. " + Game.Help);
        string line;
        // The loop ends on the quit command or when standard input runs out.
        while (!Engine.QuitRequested && (line = System.Console.ReadLine()) != null)
        {
            // When input comes from a file or a pipe, each command is echoed so that the
            // transcript shows what was entered.
            if (System.Console.IsInputRedirected) System.Console.WriteLine("> " + line);
            string answer = Game.Command(line);
            if (answer != "") System.Console.WriteLine(answer);
        }
    }
}
