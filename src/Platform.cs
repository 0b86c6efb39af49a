using UnityEngine;

/// <summary>
/// One platform of the rig: an astronaut that touches it bounces on.
/// </summary>
public class Platform : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Astronaut")
            other.GetComponent<Astronaut>().Bounce();
    }
}
