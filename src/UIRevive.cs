/*
 * Revive offer after a loss: a rewarded video or 50 gems continues the run, and closing sends the
 * game to its game-over state.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRevive : MonoBehaviour
{
    public Button videoButton;
    public Button gemsButton;

    void OnEnable()
    {
        CheckButtonsAvailability();
    }

    void CheckButtonsAvailability()
    {

    }

    #region Buttons

    public void ButtonReviveForVideo()
    {
        if (AdsController.instance.IsRewardedVideoAvailable(AdsController.PLACEMENT_REVIVE))
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("WatchingVideoGemsRevive");
            AdsController.instance.ShowRewardedVideo(AdsController.PLACEMENT_REVIVE);
        }
        else
        {
            UIController.instance.ShowCanvas("UIInternetError");
        }
    }

    public void ButtonReviveForGems()
    {
        // With 60 gems the player pays 50 through AddGems(-50), leaving 10, before Revive; with 40
        // the get-gems canvas opens and nothing is spent.
        if (GameController.instance.GetCurrentGemAmount() >= 50)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("RevivingForGems");
            GameController.instance.AddGems(-50);
            GameController.instance.Revive();
        }
        else
        {
            UIController.instance.ShowCanvas("UIGetGems");
        }
    }

    public void ButtonClose()
    {
        // Passes this object's own name to HideCanvas instead of a fixed string.
        UIController.instance.HideCanvas(gameObject.name);
        GameController.instance.GameOver();
    }

    #endregion
}
