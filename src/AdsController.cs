/*
 * Shows rewarded videos through the ad network and rewards only a video whose result is Finished.
 * The reward is chosen by the same placement string that was used for the readiness check: 25 gems
 * for the two gem placements, a revive through GameController, or a hand-off to UIXXXToGo. A
 * placement string that matches none of the constants still shows the video but grants nothing.
 */
using UnityEngine;

/// <summary>
/// Rewarded videos over the ad network; a video watched to the end is rewarded by its placement.
/// </summary>
public class AdsController : MonoBehaviour
{
    public const string PLACEMENT_GEMS_GAMEOVER = "gems_gameover", PLACEMENT_GEMS_IAP = "gems_iap", PLACEMENT_REVIVE = "revive", PLACEMENT_GEMS_XXTOGO = "gems_xxtogo";

    private const int VIDEO_GEMS = 25;

    public static AdsController instance;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public bool IsRewardedVideoAvailable(string placement)
    {
        return AdNetwork.IsReady(placement);
    }

    public void ShowRewardedVideo(string placement)
    {
        // The reward is decided inside the callback, after the video has closed; any result other
        // than Finished returns early and grants nothing.
        AdNetwork.Show(placement, result =>
        {
            if (result != AdResult.Finished)
                return;
            switch (placement)
            {
                case PLACEMENT_GEMS_GAMEOVER:
                case PLACEMENT_GEMS_IAP:
                    GameController.instance.AddGems(VIDEO_GEMS);
                    break;
                case PLACEMENT_REVIVE:
                    GameController.instance.Revive();
                    break;
                case PLACEMENT_GEMS_XXTOGO:
                    UIXXXToGo.instance.PostVideo();
                    break;
            }
        });
    }
}
