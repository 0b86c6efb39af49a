using UnityEngine;

/// <summary>
/// Blinks the glow every half second while the component is enabled.
/// </summary>
public class BlinkButton : MonoBehaviour
{
    public GameObject glow;

    void Update()
    {
        glow.SetActive((int)(Time.time * 2f) % 2 == 0);
    }

    void OnDisable()
    {
        glow.SetActive(false);
    }
}
