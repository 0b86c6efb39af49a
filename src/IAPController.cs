/*
 * Fetches store prices once at start into static strings that the shop screens read. Purchases and
 * restores run behind a loading canvas, which is hidden as soon as the store answers. A paid
 * purchase is granted by product id: the three gem packs add 100, 500 or 1000 gems, and Remove Ads
 * sets a flag in preferences. A restore brings back only Remove Ads, because gem packs are not
 * checked there.
 */
using UnityEngine;

/// <summary>
/// In-app purchases over the app store: gem packs and Remove Ads.
/// </summary>
public class IAPController : MonoBehaviour
{
    private const string GEM_PACK_SMALL = "IAP_GEM_PACK_SMALL", GEM_PACK_MEDIUM = "IAP_GEM_PACK_MEDIUM", GEM_PACK_BIG = "IAP_GEM_PACK_BIG", REMOVE_ADS = "IAP_REMOVE_ADS";
    private const int GEMS_SMALL = 100, GEMS_MEDIUM = 500, GEMS_BIG = 1000;

    public static IAPController instance;

    // Empty until the store has answered with its catalogue.
    public static string gemPackSmallPrice = string.Empty, gemPackMediumPrice = string.Empty, gemPackBigPrice = string.Empty, removeAdsPrice = string.Empty;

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

    void Start()
    {
        AppStore.FetchPrices(new[] { GEM_PACK_SMALL, GEM_PACK_MEDIUM, GEM_PACK_BIG, REMOVE_ADS }, prices =>
        {
            gemPackSmallPrice = prices[GEM_PACK_SMALL];
            gemPackMediumPrice = prices[GEM_PACK_MEDIUM];
            gemPackBigPrice = prices[GEM_PACK_BIG];
            removeAdsPrice = prices[REMOVE_ADS];
        });
    }

    public void PurchaseItem(string id)
    {
        // The loading canvas stays up until the store answers and is hidden before the outcome is
        // handled, whether the purchase succeeded or not.
        UIController.instance.ShowCanvas("UILoadingIAP");
        AppStore.Purchase(id, paid =>
        {
            UIController.instance.HideCanvas("UILoadingIAP");
            if (paid)
                Grant(id);
            else
                UnityAndroidExtras.instance.alert("Purchase failed. Nothing was charged.", "OK");
        });
    }

    public void RestoreTransactions()
    {
        UIController.instance.ShowCanvas("UILoadingIAP");
        AppStore.Restore(owned =>
        {
            UIController.instance.HideCanvas("UILoadingIAP");
            // Only the Remove Ads id is looked for among the owned items, so a restore never
            // grants gems.
            if (owned.Contains(REMOVE_ADS))
                Prefs.SetBool(Prefs.ADS_REMOVED, true);
        });
    }

    /// <summary>
    /// An id that matches no case falls through the switch and grants nothing.
    /// </summary>
    void Grant(string id)
    {
        switch (id)
        {
            case GEM_PACK_SMALL:
                GameController.instance.AddGems(GEMS_SMALL);
                break;
            case GEM_PACK_MEDIUM:
                GameController.instance.AddGems(GEMS_MEDIUM);
                break;
            case GEM_PACK_BIG:
                GameController.instance.AddGems(GEMS_BIG);
                break;
            case REMOVE_ADS:
                Prefs.SetBool(Prefs.ADS_REMOVED, true);
                break;
        }
    }
}
