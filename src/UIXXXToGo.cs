/*
 * Drives a popup offering a locked astronaut whose price is near the player's gem count. On enable
 * it hides itself when the games-played count is even, otherwise it picks a random astronaut from
 * a price bracket matching the current gems and shows progress as current/required. A
 * rewarded-video button appears when between 1 and 30 gems are missing, and PostVideo performs the
 * unlock, charging the player's gems and saving the astronaut as the current one.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIXXXToGo : MonoBehaviour
{
    // Maximum amount of missing gems for which the video button is offered
    private const int GEMS_MISSING_THRESHOLD = 30;

    public static UIXXXToGo instance;

    public GameObject[] children;

    public Animator previewAnimator;
    public Image previewLockedImage;
    public Image previewUnlockedImage;

    public Text gemsMissingText;

    public GameObject lockedInfo;
    public GameObject unlockedInfo;

    public GameObject video;

    private int currentGems;
    private int gemsRequired;
    private AstronautData selectedAstronaut;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Children are hidden before any early return, so the screen shows nothing when it exits. The
    /// order matters: currentGems must be read before RandomizeAstronaut, and gemsRequired set
    /// before UpdateGemsMissing and CheckForVideoButton.
    /// </summary>
    void OnEnable()
    {
        HideChildren();
        currentGems = GameController.instance.GetCurrentGemAmount();

        // Only shown after an odd games-played count, e.g. 3 shows it and 4 closes it at once.
        if(Prefs.GetInt("GamesPlayed") % 2 == 0)
        {
            UnityEngine.Debug.Log("Not showing xx to go coz of games played: " + Prefs.GetInt("GamesPlayed"));

            gameObject.SetActive(false);
            return;
        }

        RandomizeAstronaut();

        if(selectedAstronaut == null)
        {
            UnityEngine.Debug.Log("No astronauts has met the requirements for XXX to go screen");

            // The canvas is also closed through UIController before this object deactivates
            // itself.
            ButtonClose();
            gameObject.SetActive(false);
            return;
        }

        ShowChildren();

        previewAnimator.ResetTrigger("Unlock");
        previewAnimator.SetTrigger("Tease");

        lockedInfo.SetActive(true);
        unlockedInfo.SetActive(false);

        gemsRequired = selectedAstronaut.unlockCost;

        UpdateGemsMissing();

        UpdatePreview();

        CheckForVideoButton();
    }

    void HideChildren()
    {
        for (int i = 0; i < children.Length; i++)
        {
            children[i].SetActive(false);
        }
    }

    void ShowChildren()
    {
        for (int i = 0; i < children.Length; i++)
        {
            children[i].SetActive(true);
        }
    }

    void HideXXXToGo()
    {
        for (int i = 0; i < children.Length; i++)
        {
            children[i].SetActive(false);
        }
    }

    /// <summary>
    /// Gem ranges map to a price: 51 to 99 gems pick a 100-gem astronaut, 201 to 299 a 300-gem one,
    /// 451 to 599 a 600-gem one. Any other amount, including the bounds 50, 100 or 200, leaves the
    /// selection null.
    /// </summary>
    private void RandomizeAstronaut()
    {
        selectedAstronaut = null;

        UnityEngine.Debug.Log("Current gems = " + currentGems);

        if (currentGems > 50 && currentGems < 100)
        {
            UnityEngine.Debug.Log("randomize cheap one");
            selectedAstronaut = AstronautsData.instance.GetRandomAstronautByUnlockCost(100);
        }
        else if (currentGems > 200 && currentGems < 300)
        {
            UnityEngine.Debug.Log("randomize middle one");
            selectedAstronaut = AstronautsData.instance.GetRandomAstronautByUnlockCost(300);
        }
        else if (currentGems > 450 && currentGems < 600)
        {
            UnityEngine.Debug.Log("randomize expensive one");
            selectedAstronaut = AstronautsData.instance.GetRandomAstronautByUnlockCost(600);
        }
    }

    void UpdateGemsMissing()
    {
        gemsMissingText.text = currentGems + "/" + gemsRequired;
    }

    public void PostVideo()
    {
        video.SetActive(false);

        lockedInfo.SetActive(false);
        unlockedInfo.SetActive(true);

        previewAnimator.ResetTrigger("Tease");
        previewAnimator.SetTrigger("Unlock");

        Prefs.UnlockAstronaut(selectedAstronaut.name);
        // The video covers the missing gems; the player pays the rest.
        GameController.instance.AddGems(GetMissingGemAmount() - selectedAstronaut.unlockCost);
        selectedAstronaut.isUnlocked = true;
        AudioController.instance.PlayClip("unlock_astronaut", 1, 1);

        Prefs.SetString("CurrentVIP", selectedAstronaut.name);

        SocialController.instance.CheckAchievements();

        // Refreshes the preview sprites 3 s later.
        Invoke("UpdatePreview", 3);
    }

    void UpdatePreview()
    {
        previewLockedImage.sprite = selectedAstronaut.previewBigSpriteLocked;
        previewUnlockedImage.sprite = selectedAstronaut.previewBigSpriteUnlocked;

        previewLockedImage.SetNativeSize();
        previewUnlockedImage.SetNativeSize();
    }

    private void CheckForVideoButton()
    {
        // The button appears only when 1 to 30 gems are missing, e.g. 80 of 100 gives 20 and shows
        // it, 60 of 100 gives 40 and hides it. Zero or a negative amount also hides it.
        if (GetMissingGemAmount() <= GEMS_MISSING_THRESHOLD && GetMissingGemAmount() > 0)
        {
            video.SetActive(true);
        }
        else
        {
            video.SetActive(false);
        }
    }

    public int GetMissingGemAmount()
    {
        return gemsRequired - currentGems;
    }

    /// <summary>
    /// Shows the internet-error canvas when no rewarded video is ready for this placement.
    /// </summary>
    public void ButtonVideo()
    {
        if(AdsController.instance.IsRewardedVideoAvailable(AdsController.PLACEMENT_GEMS_XXTOGO))
        {
            AdsController.instance.ShowRewardedVideo(AdsController.PLACEMENT_GEMS_XXTOGO);
        }
        else
        {
            UIController.instance.ShowCanvas("UIInternetError");
        }
    }

    public void ButtonClose()
    {
        UIController.instance.HideCanvas("UIXXXToGo");
    }
}
