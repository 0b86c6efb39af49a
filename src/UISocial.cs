/*
 * Keeps the social screen's log-in label in step with the platform authentication state by polling
 * it every second while enabled, and passes leaderboard, achievement and log-in/out presses to
 * SocialController.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISocial : MonoBehaviour
{
    public Text logInOutText;
    public Button achievementsButton;
    public Button leaderboardsButton;

    private void OnEnable()
    {
        // Polls from the moment of enabling and then once a second; OnDisable cancels it.
        InvokeRepeating("UpdateButtonStatus", 0, 1);
    }

    private void OnDisable()
    {
        CancelInvoke("UpdateButtonStatus");
    }

    void UpdateButtonStatus()
    {
        if (Social.localUser.authenticated)
        {
            logInOutText.text = "LOG OUT";
        }
        else
        {
            logInOutText.text = "LOG IN";
        }
    }

    public void ButtonLeaderboards()
    {
        SocialController.instance.ShowLeaderboards();
    }

    public void ButtonAchievements()
    {
        SocialController.instance.ShowAchievements();
    }

    /// <summary>
    /// The same authentication check as the label decides whether the press logs out or logs in.
    /// </summary>
    public void ButtonLogInOut()
    {
        if (Social.localUser.authenticated)
        {
            SocialController.instance.LogOut();
        }
        else
        {
            SocialController.instance.LogIn();
        }
    }

    public void ButtonClose()
    {
        UIController.instance.HideCanvas("UISocial");
    }
}
