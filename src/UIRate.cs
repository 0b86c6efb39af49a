/*
 * Rating prompt: Rate opens the store page, sets the Rated pref, logs an analytics event and
 * closes after 0.25 s; Later logs its own event and closes at once.
 */
using UnityEngine;

public class UIRate : MonoBehaviour
{
    string rateURLiOS = "https://itunes.apple.com/us/app/space-transfer/idYOUR_APP_ID?ls=1&mt=83";
    string rateURLGooglePlay = "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_NAME";

    #region Buttons

    public void ButtonRate()
    {
        Debug.Log("Rate clicked");
        Application.OpenURL(rateURLGooglePlay);
        // The Rated flag is set as soon as the link is opened, whether or not a rating is left.
        Prefs.SetBool("Rated", true);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("UserClickedRateNow");
        Invoke("CloseRate", 0.25f);
    }

    public void ButtonLater()
    {
        Debug.Log("Later clicked");
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("UserClickedRateLater");
        CloseRate();
    }
    void CloseRate()
    {
        UIController.instance.HideCanvas("UIRate");
    }

    #endregion
}
