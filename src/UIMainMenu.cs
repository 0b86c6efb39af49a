/*
 * Main menu: shows gems, last and best scores, the selected VIP astronaut preview, and a blinking
 * shop button until the shop has been opened once. The gem text follows
 * GameController.OnGemAmountChanged while enabled. The VIP button cycles through unlocked
 * astronauts and stores the choice in the CurrentVIP pref that other screens read.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMainMenu : MonoBehaviour
{
    public Text gemAmountText;
    public GameObject everyplay;
    public Animator smallPreviewAnimator;
    public Image previewBigImage;
    public Text lastScoreText, bestScoreText;
    public BlinkButton blinkShop;
    AstronautData selectedAstronaut;


    void Awake()
    {
        everyplay.SetActive(false);
    }

    void OnEnable()
    {
        SetGems(GameController.instance.GetCurrentGemAmount());
        GameController.OnGemAmountChanged += SetGems;
        ShowSelectedVIP();
        SetScores();
        CheckBlinkShop();

        // An empty CurrentVIP pref falls back to a default astronaut name, both here and in
        // ShowSelectedVIP.
        if (Prefs.GetString("CurrentVIP").Length < 1)
            Prefs.SetString("CurrentVIP", "jetman");
    }

    void OnDisable()
    {
        GameController.OnGemAmountChanged -= SetGems;
    }

    void SetGems(int currentGems)
    {
        gemAmountText.text = currentGems.ToString();
    }

    void ShowSelectedVIP()
    {
        if (Prefs.GetString("CurrentVIP").Length < 1)
            Prefs.SetString("CurrentVIP", "jetman");

        selectedAstronaut = AstronautsData.instance.GetAstronautByName(Prefs.GetString("CurrentVIP"));
        smallPreviewAnimator.runtimeAnimatorController = selectedAstronaut.previewSmallAnimator;
        previewBigImage.sprite = selectedAstronaut.previewBigSpriteUnlocked;
        // Resizes the image to the new sprite's native size.
        previewBigImage.SetNativeSize();
    }

    void SetScores()
    {
        lastScoreText.text = Prefs.GetInt("LastScore").ToString();
        bestScoreText.text = "BEST: " + Prefs.GetInt("HighScore").ToString();
    }

    void CheckBlinkShop()
    {
        if(!Prefs.GetBool("ShopOpened"))
        {
            blinkShop.enabled = true;
        }
        else
        {
            blinkShop.enabled = false;
        }
    }

    void ToggleVIP()
    {
        bool newFound = false;
        while (newFound == false)
        {
            // Steps to the next order number and wraps to 1, not 0, once it reaches the count;
            // with 5 astronauts, order 4 gives 5, which wraps to 1. Locked astronauts are passed
            // over by looping again.
            int nextOrderNumber = selectedAstronaut.order + 1;
            if (nextOrderNumber >= AstronautsData.instance.GetAstronautsCount())
                nextOrderNumber = 1;

            selectedAstronaut = AstronautsData.instance.GetAstronautByOrder(nextOrderNumber);
            if (selectedAstronaut.isUnlocked)
            {
                newFound = true;
            }
        }

        Prefs.SetString("CurrentVIP", selectedAstronaut.name);
        Debug.Log("Selected VIP: " + Prefs.GetString("CurrentVIP"));
        ShowSelectedVIP();
    }

    #region Buttons

    public void ButtonVIP()
    {
        // Cycling needs more than two unlocked astronauts; otherwise the VIP help canvas opens
        // instead.
        if (AstronautsData.instance.GetUnlockedAstronautsCount() > 2)
        {
            ToggleVIP();
        }
        else
        {
            UIController.instance.ShowCanvas("UIVIPHelp");
        }
    }

    public void ButtonPlay()
    {
        GameController.instance.StartGame();
        UIController.instance.HideCanvas("UIMainMenu");
        UIController.instance.ShowCanvas("UIGameplay");
    }

    public void ButtonEveryplay()
    {
        UIController.instance.ShowCanvas("UIEveryplay");
    }

    public void ButtonOptions()
    {
        UIController.instance.ShowCanvas("UIOptions");
    }

    public void ButtonSocial()
    {
        UIController.instance.ShowCanvas("UISocial");
    }

    public void ButtonShop()
    {
        UIController.instance.ShowCanvas("UIShop");
        // Setting ShopOpened turns off the shop blink the next time this menu is enabled.
        Prefs.SetBool("ShopOpened", true);
        // The menu is hidden 0.1 s after the shop canvas is shown, not in the same call.
        Invoke("HideMenuDelayed", 0.1f);
    }

    void HideMenuDelayed()
    {
        UIController.instance.HideCanvas("UIMainMenu");
    }

    public void ButtonGems()
    {
        UIController.instance.ShowCanvas("UIGetGems");
    }

    #endregion
}
