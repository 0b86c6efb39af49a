using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "+N" popup over a dock.
/// </summary>
public class GemPoints : MonoBehaviour
{
    public Text label;

    public void ShowGemPoints(int amount)
    {
        label.text = "+" + amount;
        GetComponent<Animator>().SetTrigger("Show");
    }
}
