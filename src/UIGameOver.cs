/*
 * Fills the game-over screen each time it is enabled: score, gem count, background and astronaut
 * art, and one bonus offer chosen by priority. While enabled it listens to
 * GameController.OnGemAmountChanged so the gem text follows rewards or purchases. OnDisable
 * removes that handler and stops the gift countdown, so re-enabling does not stack handlers or
 * timers. The buttons hand off to the gift, ad, shop, share and canvas controllers, and the ones
 * that leave the screen reset the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameOver : MonoBehaviour
{
    public Text gemAmountText, scoreText;
    public Image artBGImage, artAstronautImage;
    public Text bonusInfoText;
    public GameObject bonusShop, bonusVideo, bonusGift;
    public GameObject shareEveryplay;

    void OnEnable()
    {
        SetScore();
        SetGems(GameController.instance.GetCurrentGemAmount());
        SetArtSprites();
        HandleEveryplayButton();
        SetBonusButtons();
        GameController.OnGemAmountChanged += SetGems;
        AudioController.instance.PlayClip("skucha v04", 1f, 1f);
    }

    void OnDisable()
    {
        CancelInvoke("UpdateTimeToGift");
        GameController.OnGemAmountChanged -= SetGems;
    }

    void SetScore()
    {
        scoreText.text = GameController.instance.GetCurrentScore().ToString();
    }

    void SetGems(int currentAmount)
    {
        gemAmountText.text = currentAmount.ToString();
    }

    void SetArtSprites()
    {
        artBGImage.sprite = ThemeController.instance.GetGameOverArtBackground();

        string name = Prefs.GetString("AstronautLostID");
        int randomNumber = Prefs.GetInt("AstronautLostIDRandom");
        Debug.Log("Setting sprite for share: " + name);
        // The astronaut name and the sprite index are read from prefs written elsewhere; the index
        // selects one entry of that astronaut's gameOverSprite array.
        artAstronautImage.sprite = AstronautsData.instance.GetAstronautByName(name).gameOverSprite[randomNumber];
    }

    void HandleEveryplayButton()
    {
        shareEveryplay.SetActive(false);
    }

    void SetBonusButtons()
    {
        // Only one offer is shown, tried in this order: an available gift, then a rewarded video
        // for this placement, then the shop when an astronaut can be unlocked and the shop bonus
        // has not been visited, otherwise a disabled gift button with a countdown.
        HideAllBonusButtons();
        bonusInfoText.text = "Bonus info to set";

        if (GiftController.instance.IsGiftAvailable())
        {
            bonusInfoText.text = "Open your gift!";
            bonusGift.SetActive(true);
            bonusGift.GetComponent<Button>().interactable = true;
        }
        else if (AdsController.instance.IsRewardedVideoAvailable(AdsController.PLACEMENT_GEMS_GAMEOVER))
        {
            bonusInfoText.text = "Get 25 gems!";
            bonusVideo.SetActive(true);
            bonusVideo.GetComponent<Button>().interactable = true;
        }
        else if (AstronautsData.instance.CanUnlockAstronaut() && !Prefs.GetBool("BonusShopVisit"))
        {
            bonusInfoText.text = "Visit shop!";
            bonusShop.SetActive(true);
        }
        else
        {
            bonusInfoText.text = GiftController.instance.GetFormattedTimeToGift();
            // Refreshes the countdown text once per second, starting after one second; OnDisable
            // cancels it.
            InvokeRepeating("UpdateTimeToGift", 1f, 1f);
            bonusGift.SetActive(true);
            bonusGift.GetComponent<Button>().interactable = false;
        }
    }

    void HideAllBonusButtons()
    {
        bonusShop.SetActive(false);
        bonusGift.SetActive(false);
        bonusVideo.SetActive(false);
    }

    void UpdateTimeToGift()
    {
        bonusInfoText.text = GiftController.instance.GetFormattedTimeToGift();
    }

    #region Buttons

    public void ButtonBonusVideo()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("WatchingVideoGemsGameOver");
        AdsController.instance.ShowRewardedVideo(AdsController.PLACEMENT_GEMS_GAMEOVER);
        // Disabled right after the video is requested so it cannot be requested twice during this
        // showing.
        bonusVideo.GetComponent<Button>().interactable = false;
    }

    public void ButtonBonusShop()
    {
        // ButtonClose hides this canvas, shows the main menu and resets the game, then the shop
        // canvas is shown on top.
        ButtonClose();
        UIController.instance.ShowCanvas("UIShop");
        GameController.instance.ResetGame();
    }

    public void ButtonBonusGift()
    {
        Debug.Log("Gift animation here");
        GiftController.instance.OpenGift();
        bonusInfoText.text = GiftController.instance.GetFormattedTimeToGift();
        InvokeRepeating("UpdateTimeToGift", 1f, 1f);
        bonusGift.GetComponent<Button>().interactable = false;
    }

    public void ButtonShare()
    {
        ShareController.instance.ShareScore();
    }

    public void ButtonShareEveryplay()
    {
        EveryplayController.instance.ShareEveryplay();
    }

    public void ButtonPlayAgain()
    {
        Debug.Log("Button play again game over");
        GameController.instance.ResetGame();
        GameController.instance.StartGame();
        // The main menu is deactivated directly through its GameObject rather than through
        // HideCanvas.
        UIController.instance.GetCanvas("UIMainMenu").SetActive(false);
        UIController.instance.HideCanvas("UIGameOver");
        UIController.instance.ShowCanvas("UIGameplay");
    }

    public void ButtonClose()
    {
        Debug.Log("Button close game over");
        UIController.instance.HideCanvas("UIGameOver");
        UIController.instance.ShowCanvas("UIMainMenu");
        GameController.instance.ResetGame();
    }

    public void ButtonGetGems()
    {
        UIController.instance.ShowCanvas("UIGetGems");
    }

    #endregion
}
