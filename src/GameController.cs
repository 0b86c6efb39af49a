/*
 * Runs a session from start to game over. It owns the gem balance, which is kept in preferences so
 * it persists, and the run's score, which is kept only in memory. AstronautLost halts the run
 * under the revive offer. Revive resumes the run, and GameOver ends it, records the scores and
 * opens the end screens. The isGameStarted flag, which the rig's tap handling and the kill zone
 * read, is set only by StartGame and Revive.
 */
using UnityEngine;

/// <summary>
/// The game flow: gems, the run's score, start, pause, loss, revive and game over.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController instance;

    public bool isGameStarted;
    public UIGameplay uiGameplay;

    public delegate void GemAmountChanged(int amount);
    /// <summary>
    /// Fired after every AddGems with the balance as stored, that is, after clamping.
    /// </summary>
    public static event GemAmountChanged OnGemAmountChanged;

    private int score;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The balance never goes below zero.
    /// </summary>
    public void AddGems(int amount)
    {
        // Example: a balance of 10 with an amount of -25 is stored as 0, not -15.
        Prefs.SetInt(Prefs.GEMS, Mathf.Max(0, GetCurrentGemAmount() + amount));
        OnGemAmountChanged?.Invoke(GetCurrentGemAmount());
    }

    public int GetCurrentGemAmount()
    {
        return Prefs.GetInt(Prefs.GEMS);
    }

    public void AddScore(int amount)
    {
        score += amount;
        uiGameplay.UpdateScoreboard(score);
    }

    public int GetCurrentScore()
    {
        return score;
    }

    public void StartGame()
    {
        isGameStarted = true;
        // The docks come with the theme, instantiated at run time.
        FindObjectOfType<Docks>().IntroAnimation();
        TutorialManager.instance.StartTutorial();
    }

    public void ResetGame()
    {
        score = 0;
        // The scoreboard is cleared along with the score, so the old run's total does not linger
        // on screen.
        uiGameplay.UpdateScoreboard(0);
        isGameStarted = false;
        AstronautsManager.instance.ResetAstronautManager();
        AstronautSpawner.instance.Reset();
        uiGameplay.ResetNewGame();
        GameplayManager.instance.GameOver = false;
        GameplayManager.instance.HideVipEffect();
        // Both the gameplay time scale and the engine's time scale go back to 1, so no slowdown
        // from the last run carries over.
        GameplayManager.instance.GameTimeScale = 1f;
        Time.timeScale = 1f;
    }

    public void PauseGame()
    {
        Time.timeScale = 0f;
        UIController.instance.ShowCanvas("UIPause");
    }

    public void UnpauseGame()
    {
        UIController.instance.HideCanvas("UIPause");
        // Resumes at the gameplay time scale rather than at 1, so a slowdown that was active when
        // the game paused stays in force.
        Time.timeScale = GameplayManager.instance.GameTimeScale;
    }

    /// <summary>
    /// A lost astronaut stops the run under the revive offer: no more spawns, and the stage is cleared
    /// (a VIP on it included, as its delivery would).
    /// </summary>
    public void AstronautLost()
    {
        isGameStarted = false;
        AstronautsManager.instance.DestroyAllAstronats();
        if (GameplayManager.instance.isVipEnabled)
        {
            GameplayManager.instance.HideVipEffect();
            uiGameplay.ResetVIP();
        }
        UIController.instance.ShowCanvas("UIRevive");
    }

    public void Revive()
    {
        UIController.instance.HideCanvas("UIRevive");
        isGameStarted = true;
    }

    public void GameOver()
    {
        isGameStarted = false;
        GameplayManager.instance.GameOver = true;
        // The time scale is set back to 1 so the end screens run at normal speed even if the run
        // ended while slowed or paused.
        Time.timeScale = 1f;

        Prefs.SetInt(Prefs.LASTSCORE, score);
        // The last score is always written, and the high score only ever rises: a score of 12 over
        // a best of 10 writes 12, while a score of 8 leaves 10.
        if (score > Prefs.GetInt(Prefs.HIGHSCORE))
            Prefs.SetInt(Prefs.HIGHSCORE, score);
        Prefs.AddInt(Prefs.GAMES_PLAYED, 1);
        SocialController.instance.ReportScoreToLeaderboard();

        FindObjectOfType<Docks>().OutroAnimation();
        UIController.instance.HideCanvas("UIGameplay");
        UIController.instance.HideCanvas("UIRevive");
        UIController.instance.ShowCanvas("UIGameOver");

        // UIXXXToGo closes itself on even game counts.
        int gamesPlayed = Prefs.GetInt(Prefs.GAMES_PLAYED);
        UIController.instance.ShowCanvas("UIXXXToGo");
        // The games-played count already includes this game. The rate prompt comes on counts 4, 8,
        // 12 and so on, and the promo on counts 2, 6, 10 and so on, so the two never show after
        // the same game.
        if (!Prefs.GetBool(Prefs.RATED) && gamesPlayed % 4 == 0)
            UIController.instance.ShowCanvas("UIRate");
        if (!Prefs.GetBool(Prefs.ADS_REMOVED) && gamesPlayed % 4 == 2)
            UIController.instance.ShowCanvas("UISelfPromoAd");
    }
}
