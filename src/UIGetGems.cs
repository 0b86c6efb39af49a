/*
 * Offers gem packs and a rewarded video for gems. On enable it copies the pack prices from
 * IAPController and makes the video button usable only if a video for the gems placement is ready;
 * the static instance set in Awake lets other code re-run that check.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGetGems : MonoBehaviour
{
    public static UIGetGems instance = null;
    public Button videoButton;
    public Text priceSmallText, priceMediumText, priceBigText;
    /// <summary>
    /// Mirrors the video button's interactable state; ButtonVideoForGems checks it before
    /// requesting an ad.
    /// </summary>
    bool isVideoAvailable;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        SetPriceTexts();
        CheckVideoAvailability();
    }

    void SetPriceTexts()
    {
        priceSmallText.text = IAPController.gemPackSmallPrice;
        priceMediumText.text = IAPController.gemPackMediumPrice;
        priceBigText.text = IAPController.gemPackBigPrice;
    }

    public void CheckVideoAvailability()
    {
        if (AdsController.instance.IsRewardedVideoAvailable(AdsController.PLACEMENT_GEMS_IAP))
        {
            isVideoAvailable = true;
            videoButton.interactable = true;
        }
        else
        {
            isVideoAvailable = false;
            videoButton.interactable = false;
        }
    }

    #region Buttons

    public void ButtonClose()
    {
        UIController.instance.HideCanvas("UIGetGems");
    }

    public void ButtonVideoForGems()
    {
        if (isVideoAvailable)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("WatchingVideoGemsIAP");
            AdsController.instance.ShowRewardedVideo(AdsController.PLACEMENT_GEMS_IAP);
            // Cleared after the request so another tap does nothing until CheckVideoAvailability
            // runs again.
            isVideoAvailable = false;
            videoButton.interactable = false;
        }
    }

    public void ButtonGemPackSmall()
    {
        // Each pack button passes its own product identifier string to IAPController.
        IAPController.instance.PurchaseItem("IAP_GEM_PACK_SMALL");
    }

    public void ButtonGemPackMedium()
    {
        IAPController.instance.PurchaseItem("IAP_GEM_PACK_MEDIUM");
    }

    public void ButtonGemPackBig()
    {
        IAPController.instance.PurchaseItem("IAP_GEM_PACK_BIG");
    }

    #endregion
}
