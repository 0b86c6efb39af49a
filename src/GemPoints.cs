using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "+N" popups over a dock: each call shows its own copy of the hidden label, removed when its
/// animation is over.
/// </summary>
public class GemPoints : MonoBehaviour
{
    public Text label;
    public float popupTime = 1f;

    public void ShowGemPoints(int amount)
    {
        Text popup = Instantiate(label, transform);
        popup.text = "+" + amount;
        popup.gameObject.SetActive(true);
        popup.GetComponent<Animator>().SetTrigger("Show");
        Destroy(popup.gameObject, popupTime);
    }
}
