/*
 * On Awake, unless the promo was clicked or ads were removed, loads a promo prefab from Resources
 * and places it under this object at local origin and unit scale.
 */
using UnityEngine;

public class UISelfPromoAd : MonoBehaviour
{
    string sheepFrenzyAdPath = "Ads/AdSheepFrenzy";

    void Awake()
    {
        CheckForAd();
    }

    void CheckForAd()
    {
        if(!Prefs.GetBool("DidClickSheepFrenzy") && !Prefs.GetBool("AdsRemoved"))
        {
            GameObject GO = (GameObject)Instantiate(Resources.Load(sheepFrenzyAdPath));
            GO.transform.SetParent(transform);
            GO.transform.localPosition = Vector3.zero;
            GO.transform.localScale = Vector3.one;
        }
    }
}
