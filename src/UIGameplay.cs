/*
 * Drives the in-game HUD: score, gem count and a VIP meter that fills through AddVIPprogress. When
 * the meter reaches its maximum it has AstronautSpawner spawn a VIP, zeroes GameplayManager's
 * VipProgress and raises the maximum by 4. While a VIP is spawned or active the meter stops
 * updating, and Update checks every frame whether the blink image should flash. ResetVIP clears
 * progress on enable, and ResetNewGame restores the maximum and the best-score flag for a new run.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameplay : MonoBehaviour
{
    public Text gemAmountText, scoreboardText;
    public Image vipFill, vipBlink;
    public Animator vipIconAnim, scoreboardAnim, vipBumpAnim, gemsBumpAnim, bestScore;

    private float vipMeterMax = 10f;
    private float vipMeterCurrent;
    private bool BestScoreShown;

    void OnEnable()
    {
        SetVIPIcon();
        SetGems(GameController.instance.GetCurrentGemAmount());
        GameController.OnGemAmountChanged += SetGems;
        ResetVIP();
    }

    void OnDisable()
    {
        GameController.OnGemAmountChanged -= SetGems;
    }

    void SetGems(int currentGems)
    {
        // Compares with the number currently shown, so the bump animation plays only when the
        // amount rises.
        if (currentGems > int.Parse(gemAmountText.text))
            gemsBumpAnim.SetTrigger("Bump");

        gemAmountText.text = currentGems.ToString();
    }

    public void UpdateScoreboard(int score)
    {
        scoreboardText.text = score.ToString();
        scoreboardAnim.SetTrigger("Bump");
        int highscore = Prefs.GetInt("HighScore");
        // A stored high score of 0 counts as none, so a run with no earlier high score never shows
        // the banner; BestScoreShown limits it to once per run.
        if (score > highscore && highscore != 0 && BestScoreShown == false)
        {
            BestScoreShown = true;
            ShowBestScore();
            AudioController.instance.PlayClip("new_highscore", 1f, 1f);
        }
    }
    
    void SetVIPIcon()
    {
        vipIconAnim.runtimeAnimatorController = AstronautsData.instance.GetAstronautByName(Prefs.GetString("CurrentVIP")).iconAnimator;
    }

    public void AddVIPprogress(float progress)
    {
        if (GameplayManager.instance.isVipEnabled == false)
            vipMeterCurrent += progress;

        UpdateVIPBar();
    }

    void UpdateVIPBar()
    {
        if (AstronautSpawner.instance.isVipSpawned() || GameplayManager.instance.isVipEnabled)
            return;

        vipBumpAnim.SetTrigger("Bump");
        // Example: 5 of 10 gives a fill of 0.5; after each full meter the maximum goes 10, 14, 18.
        vipFill.fillAmount = vipMeterCurrent / vipMeterMax;
        if (vipMeterCurrent >= vipMeterMax)
        {
            if (!AstronautSpawner.instance.isVipSpawned())
                AstronautSpawner.instance.SpawnVIP();

            GameplayManager.instance.VipProgress = 0;
            vipMeterMax += 4f;
            AudioController.instance.PlayClip("vip_full", 1f, 1f);
        }
    }

    public float GetMaxVIPBar()
    {
        return vipMeterMax;
    }

    public void SetMaxVIPBar(float MaxBar)
    {
        vipMeterMax = MaxBar;
    }

    void Update()
    {
        BlinkFullVIP();
    }

    void BlinkFullVIP()
    {
        if (AstronautSpawner.instance.isVipSpawned() || GameplayManager.instance.isVipEnabled)
        {
            // Time multiplied by 3, truncated and taken mod 2 flips every third of a second: at
            // 0.2 s the image shows, at 0.4 s it hides.
            if ((int)(Time.timeSinceLevelLoad*3) % 2 == 0)
                vipBlink.gameObject.SetActive(true);
            else
                vipBlink.gameObject.SetActive(false);
        }
        else
        {
            vipBlink.gameObject.SetActive(false);
        }
    }

    public void ResetVIP()
    {
        vipMeterCurrent = 0f;
        UpdateVIPBar();
    }

    public void ResetNewGame()
    {
        vipMeterMax = 10f;
        BestScoreShown = false;
    }
    public void ForceMaxVipBar()
    {
        vipMeterCurrent = vipMeterMax;
        UpdateVIPBar();
    }

    #region Buttons

    public void ButtonPause()
    {
        GameController.instance.PauseGame();
    }

    public void ButtonDebugGameOver()
    {
        GameController.instance.GameOver();
    }
    public void ShowBestScore()
    {
        bestScore.SetTrigger("Show");
    }

    #endregion
}
