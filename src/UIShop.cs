/*
 * Drives the astronaut shop screen: it shows one selected astronaut at a time, lets the player
 * step through the roster with the arrows, and unlocks astronauts either for gems or through the
 * like button. Each change of selection runs UpdateShop, which refreshes the info texts, the
 * buttons, the big and small previews and the unlocked counter from the selected AstronautData.
 * Unlocking writes to Prefs and the AstronautData before refreshing the screen, then uses timed
 * Invoke calls to lock the arrows, play a sound and restore the previews while the unlock
 * animation runs. A timer field plays the astronaut's taunt once, shortly after the selection
 * settles.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class UIShop : MonoBehaviour
{
    // Buttons parents
    public GameObject onBoard;
    public GameObject unlock;
    public GameObject likeToUnlock;

    // Buttons
    public Button left;
    public Button right;

    public Text unlockCostText;

    // Animators
    public Animator unlockCounterAnimator;
    public Animator previewSmallAnimator;

    public Animator previewBigAnimator;

    // Images
    public Image previewBigImage;
    public Image previewBigImageChild;

    // Astronaut info
    public Text astronautNameText;
    public Text astronautDescriptionText;
    public Text astronautPointsReward;
    public Text astronautGemsReward;

    public Text gemAmount;
    public Text unlockCounterText;

    public BlinkButton blinkLike;

    /// <summary>
    /// Shared by all refresh and unlock methods, so it must be set before UpdateShop runs; it
    /// starts as the astronaut saved under "CurrentVIP".
    /// </summary>
    private AstronautData selectedAstronaut;

    /// <summary>
    /// Time of the last arrow press; 99999 is used as a marker so the taunt plays only once per
    /// selection. OnEnable does not reset it.
    /// </summary>
    private float lastShopUpdateTime;
    /// <summary>
    /// Kept so a taunt still playing can be stopped when the player moves to another astronaut.
    /// </summary>
    private AudioSource tauntSource;
    private float delayToAstronautSound = 0.75f;

    /// <summary>
    /// The gem handler is subscribed here and removed in OnDisable, so the gem text only follows
    /// changes while the shop is visible.
    /// </summary>
    private void OnEnable()
    {
        SetGems(GameController.instance.GetCurrentGemAmount());
        GameController.OnGemAmountChanged += SetGems;

        SetSelectedAstronaut(Prefs.GetString("CurrentVIP"));
        UpdateShop();

        // Records in Prefs that the shop was opened at a moment when some astronaut could be
        // unlocked.
        if(AstronautsData.instance.CanUnlockAstronaut())
        {
            Prefs.SetBool("BonusShopVisit", true);
        }

        // The like button keeps blinking until the engineer has been shown locked once; SetButtons
        // sets that flag.
        if(Prefs.GetBool("SeenEngineer"))
        {
            blinkLike.enabled = false;
        }
        else
        {
            blinkLike.enabled = true;
        }
    }

    private void OnDisable()
    {
        GameController.OnGemAmountChanged -= SetGems;
    }

    /// <summary>
    /// Plays the taunt once Time.time passes the last arrow press plus 0.75 s, then pushes the
    /// timestamp far ahead so it does not repeat until the next arrow press resets it.
    /// </summary>
    void Update()
    {
        if(Time.time > lastShopUpdateTime + delayToAstronautSound)
        {
            PlaySelectedAstronautSound();
            lastShopUpdateTime = 99999;
        }
    }

    void PlaySelectedAstronautSound()
    {
        if(selectedAstronaut.shopTaunt != null)
        {
            tauntSource = AudioController.instance.PlayClip(selectedAstronaut.shopTaunt, 1, 1, false);
        }
    }

    private void SetSelectedAstronaut(string name)
    {
        selectedAstronaut = AstronautsData.instance.GetAstronautByName(name);
    }

    /// <summary>
    /// isUnlocking is passed on to SetPreviews only, so the Idle trigger is not set over an unlock
    /// animation that has just started.
    /// </summary>
    private void UpdateShop(bool isUnlocking=false)
    {
        SetAstronautInfo();
        SetButtons();
        SetPreviews(isUnlocking);
        SetUnlockCounter();
    }

    private void SetAstronautInfo()
    {
        astronautNameText.text = selectedAstronaut.name;
        astronautDescriptionText.text = selectedAstronaut.description.Replace("[NEWLINE]", "\n");

        // Picks the singular label for exactly one point, e.g. 1 gives "+1 pt" and 5 gives "+5
        // pts".
        if (selectedAstronaut.pointsReward == 1)
        {
            astronautPointsReward.text = string.Format("+1 pt");
        }
        else
        {
            astronautPointsReward.text = string.Format("+{0} pts", selectedAstronaut.pointsReward);
        }

        // The gem reward label is hidden entirely when the astronaut gives no gems.
        if (selectedAstronaut.gemReward == 0)
        {
            astronautGemsReward.gameObject.SetActive(false);
        }
        else
        {
            astronautGemsReward.gameObject.SetActive(true);
            astronautGemsReward.text = "+" + selectedAstronaut.gemReward.ToString();
        }
    }

    /// <summary>
    /// Shows exactly one of the three button groups: onBoard for an unlocked astronaut,
    /// likeToUnlock for a locked engineer, and the priced unlock button for any other locked
    /// astronaut.
    /// </summary>
    void SetButtons()
    {
        if (selectedAstronaut.isUnlocked)
        {
            onBoard.SetActive(true);
            unlock.SetActive(false);
            likeToUnlock.SetActive(false);
        }
        else
        {
            onBoard.SetActive(false);

            if(selectedAstronaut.name == "engineer")
            {
                unlock.SetActive(false);
                likeToUnlock.SetActive(true);
                Prefs.SetBool("SeenEngineer", true);
            }
            else
            {
                unlock.SetActive(true);
                likeToUnlock.SetActive(false);
                unlockCostText.text = selectedAstronaut.unlockCost.ToString();
            }
        }

        // The arrows are greyed out at the ends of the roster even though SetNextAstronaut and
        // SetPreviousAstronaut wrap around, e.g. with 5 astronauts order 0 disables left and order
        // 4 disables right.
        if (selectedAstronaut.order == 0)
        {
            right.interactable = true;
            left.interactable = false;
        }
        else if (selectedAstronaut.order == AstronautsData.instance.GetAstronautsCount() - 1)
        {
            left.interactable = true;
            right.interactable = false;
        }
        else
        {
            right.interactable = true;
            left.interactable = true;
        }
    }

    /// <summary>
    /// The base image gets the locked sprite and its child the unlocked sprite, so the Animator can
    /// reveal the child during an unlock; for an astronaut already unlocked the base image is
    /// swapped to the unlocked sprite as well.
    /// </summary>
    void SetPreviews(bool isUnlocking=false)
    {
        previewBigImage.sprite = selectedAstronaut.previewBigSpriteLocked;
        previewBigImageChild.sprite = selectedAstronaut.previewBigSpriteUnlocked;
        previewBigImage.SetNativeSize();
        previewBigImageChild.SetNativeSize();

        if (selectedAstronaut.isUnlocked)
        {
            if(!isUnlocking)
            {
                previewBigImage.sprite = selectedAstronaut.previewBigSpriteUnlocked;

                previewBigAnimator.ResetTrigger("Tease");
                previewBigAnimator.ResetTrigger("Unlock");
                previewBigAnimator.SetTrigger("Idle");
            }
        }
        else
        {
            // A locked astronaut the player can afford plays Tease, otherwise Idle; the other
            // triggers are reset first so a stale trigger does not fire afterwards.
            if(Prefs.GetInt("Gems") >= selectedAstronaut.unlockCost)
            {
                previewBigAnimator.ResetTrigger("Idle");
                previewBigAnimator.ResetTrigger("Unlock");
                previewBigAnimator.SetTrigger("Tease");
            }
            else
            {
                previewBigAnimator.ResetTrigger("Tease");
                previewBigAnimator.ResetTrigger("Unlock");
                previewBigAnimator.SetTrigger("Idle");
            }
        }

        if (selectedAstronaut.previewSmallAnimator != null)
        {
            previewSmallAnimator.runtimeAnimatorController = selectedAstronaut.previewSmallAnimator;

            StartCoroutine(SetSmallPreviewSpriteSize());
        }
    }

    /// <summary>
    /// Resizes at the end of the frame and again 0.1 s later, so the Image takes the native size of
    /// the sprite the newly assigned animator controller has put on it by then.
    /// </summary>
    IEnumerator SetSmallPreviewSpriteSize()
    {
        yield return new WaitForEndOfFrame();
        
        previewSmallAnimator.GetComponent<Image>().SetNativeSize();
        yield return new WaitForSeconds(0.1f);
        previewSmallAnimator.GetComponent<Image>().SetNativeSize();
    }

    void SetUnlockCounter()
    {
        unlockCounterText.text = string.Format("{0}/{1}", AstronautsData.instance.GetUnlockedAstronautsCount(), AstronautsData.instance.GetAstronautsCount());
    }

    void SetGems(int currentGems)
    {
        gemAmount.text = currentGems.ToString();
    }

    /// <summary>
    /// The engineer unlocks for free; every other astronaut costs its unlockCost in gems. Callers
    /// run UpdateShop right afterwards, and SetButtons there relies on isUnlocked already being
    /// true.
    /// </summary>
    void UnlockAstronaut()
    {
        if (selectedAstronaut.name != "engineer")
        {
            GameController.instance.AddGems(-selectedAstronaut.unlockCost);
        }

        Prefs.UnlockAstronaut(selectedAstronaut.name);
        selectedAstronaut.isUnlocked = true;

        unlockCounterAnimator.SetTrigger("Bump");

        previewBigAnimator.ResetTrigger("Idle");
        previewBigAnimator.ResetTrigger("Tease");
        previewBigAnimator.SetTrigger("Unlock");

        // The 0.1 s delay makes DisableArrows run after the UpdateShop call that follows, which
        // would otherwise make the arrows clickable again; they come back after 1.5 s.
        Invoke("DisableArrows", 0.1f);
        Invoke("ReenableArrows", 1.5f);

        Invoke("DelayedUnlockSound", 0.75f);

        SocialController.instance.CheckAchievements();

        // The newly unlocked astronaut becomes the saved selection that OnEnable restores next
        // time.
        Prefs.SetString("CurrentVIP", selectedAstronaut.name);
    }

    void DelayedUnlockSound()
    {
        AudioController.instance.PlayClip("unlock_astronaut", 1, 1);
    }

    void DisableArrows()
    {
        left.interactable = false;
        right.interactable = false;
    }

    /// <summary>
    /// Restores the arrows with the same end-of-roster rule as SetButtons, then calls SetPreviews
    /// without isUnlocking so the preview settles on the unlocked sprite and Idle.
    /// </summary>
    void ReenableArrows()
    {
        left.interactable = true;
        right.interactable = true;

        if (selectedAstronaut.order == 0)
        {
            left.interactable = false;
        }
        else if (selectedAstronaut.order == AstronautsData.instance.GetAstronautsCount() - 1)
        {
            right.interactable = false;
        }

        SetPreviews();
    }

    /// <summary>
    /// Checks the gem balance stored in Prefs; when it is short the gem canvas opens and nothing is
    /// unlocked.
    /// </summary>
    public void ButtonUnlock()
    {
        if(Prefs.GetInt("Gems") >= selectedAstronaut.unlockCost)
        {
            UnlockAstronaut();
            UpdateShop(isUnlocking: true);
        }
        else
        {
            UIController.instance.ShowCanvas("UIGetGems");
        }
    }

    /// <summary>
    /// Opens an external page, then unlocks 0.25 s later without any further check.
    /// </summary>
    public void ButtonLikeToUnlock()
    {
        Application.OpenURL("https://www.facebook.com/ExampleStudio");

        Invoke("DelayedUnlock", 0.25f);
    }

    void DelayedUnlock()
    {
        UnlockAstronaut();
        UpdateShop(isUnlocking: true);
    }

    public void ButtonLeft()
    {
        SetPreviousAstronaut();
        UpdateShop();

        // Restarts the taunt delay so the new astronaut's taunt plays 0.75 s after the last arrow
        // press, and the previous taunt is cut off.
        lastShopUpdateTime = Time.time;

        if(tauntSource)
        {
            tauntSource.Stop();
        }
    }

    public void ButtonRight()
    {
        SetNextAstronaut();
        UpdateShop();

        lastShopUpdateTime = Time.time;

        if(tauntSource)
        {
            tauntSource.Stop();
        }
    }

    /// <summary>
    /// Wraps past the end, e.g. with 5 astronauts order 4 moves to 0.
    /// </summary>
    void SetNextAstronaut()
    {
        int newOrder = selectedAstronaut.order + 1;

        if (newOrder >= AstronautsData.instance.GetAstronautsCount())
        {
            newOrder = 0;
        }

        selectedAstronaut = AstronautsData.instance.GetAstronautByOrder(newOrder);
    }

    /// <summary>
    /// Wraps below zero, e.g. order 0 moves to the last astronaut.
    /// </summary>
    void SetPreviousAstronaut()
    {
        int newOrder = selectedAstronaut.order - 1;

        if (newOrder < 0)
        {
            newOrder = AstronautsData.instance.GetAstronautsCount() - 1;
        }

        selectedAstronaut = AstronautsData.instance.GetAstronautByOrder(newOrder);
    }

    public void ButtonGems()
    {
        UIController.instance.ShowCanvas("UIGetGems");
    }

    /// <summary>
    /// The main menu is shown first and the shop hidden 0.01 s later, so the two canvases change
    /// over one after the other.
    /// </summary>
    public void ButtonClose()
    {
        UIController.instance.ShowCanvas("UIMainMenu");

        Invoke("DelayedHide", 0.01f);
    }

    void DelayedHide()
    {
        UIController.instance.HideCanvas("UIShop");
    }
}
