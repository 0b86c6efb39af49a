/*
 * Options screen: sound and music toggles, purchase restore, remove-ads, and links to the gems and
 * how-to-play canvases. On enable and after each toggle, the icons are set from the SoundMuted and
 * MusicMuted flags read through ObscuredPrefs. The remove-ads button is usable only when
 * IAPController holds a non-empty price string for it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOptions : MonoBehaviour
{
    public Button removeAdsButton;
    public Image musicIcon, soundIcon;
    public Sprite musicOnSprite, musicOffSprite, soundOnSprite, soundOffSprite;

    void OnEnable()
    {
        CheckAudioSettings();
        CheckIAPAvailability();
    }

    void CheckAudioSettings()
    {
        // Each icon shows its off sprite when its flag is true.
        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("SoundMuted"))
            soundIcon.sprite = soundOffSprite;
        else
            soundIcon.sprite = soundOnSprite;

        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("MusicMuted"))
            musicIcon.sprite = musicOffSprite;
        else
            musicIcon.sprite = musicOnSprite;
    }

    void CheckIAPAvailability()
    {
        if (IAPController.removeAdsPrice == string.Empty)
            removeAdsButton.interactable = false;
        else
            removeAdsButton.interactable = true;
    }

    #region Buttons

    public void ButtonSound()
    {
        // The direction is picked from the Prefs flag and the change is left to AudioController;
        // the icons are then re-read rather than flipped here.
        if (Prefs.GetBool("SoundMuted"))
            AudioController.instance.UnmuteSound();
        else
            AudioController.instance.MuteSound();

        CheckAudioSettings();
    }

    public void ButtonMusic()
    {
        if (Prefs.GetBool("MusicMuted"))
            AudioController.instance.UnmuteMusic();
        else
            AudioController.instance.MuteMusic();

        CheckAudioSettings();
    }

    public void ButtonRestore()
    {
        IAPController.instance.RestoreTransactions();
    }

    public void ButtonRemoveAds()
    {
        // When the AdsRemoved flag is already set, a native alert is shown instead of starting
        // another purchase.
        if (Prefs.GetBool("AdsRemoved"))
        {
            UnityAndroidExtras.instance.alert("Thank You! Ads already removed.", "OK!");
        }
        else
        {
            IAPController.instance.PurchaseItem("IAP_REMOVE_ADS");
        }
    }

    public void ButtonGetGems()
    {
        UIController.instance.ShowCanvas("UIGetGems");
    }

    public void ButtonHowToPlay()
    {
        UIController.instance.ShowCanvas("UIHowToPlay");
    }

    public void ButtonClose()
    {
        UIController.instance.HideCanvas("UIOptions");
    }

    #endregion
}
