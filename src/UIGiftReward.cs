/*
 * Plays the gift sound and counts a text up from 1 to 50, one step every 0.02 s after a 1.2 s
 * delay, then hides itself at 3.5 s; OnDisable cancels all pending invokes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGiftReward : MonoBehaviour
{
    public Text counter;
    int amount;

    void OnEnable()
    {
        counter.text = string.Empty;
        amount = 0;
        AudioController.instance.PlayClip("free_gift", 1f, 1f);
        InvokeRepeating("IncreaseCounter", 1.2f, 0.02f);
        Invoke("Hide", 3.5f);
    }

    void OnDisable()
    {
        CancelInvoke();
    }

    void IncreaseCounter()
    {
        
        amount++;
        if(amount <= 50)
        {
            counter.text = amount.ToString();
        }
        else
        {
            CancelInvoke("IncreaseCounter");
        }
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
