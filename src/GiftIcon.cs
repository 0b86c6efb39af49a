/*
 * Keeps the gift icon's sprite matched to whether its button is interactable, polling every half
 * second while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftIcon : MonoBehaviour {

    public Image icon;
    public Sprite enabledSprite;
    public Sprite disabledSprite;

    public Button button;

    void OnEnable(){
        //Just check the status twice a second
        InvokeRepeating("CheckGiftStatus", 0.1f, 0.5f);
    }

    void OnDisable() {
        // Stops the polling, so re-enabling starts a single fresh repeat instead of stacking a
        // second one.
        CancelInvoke();
    }

    void CheckGiftStatus() {
        if(button.interactable == true) {
            icon.sprite = enabledSprite;
        } else {
            icon.sprite = disabledSprite;
        }
    }
}
