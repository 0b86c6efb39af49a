using UnityEngine;

/// <summary>
/// Below the platforms: an astronaut that falls in here is lost.
/// </summary>
public class KillZone : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag != "Astronaut")
            return;
        Astronaut astronaut = other.GetComponent<Astronaut>();
        if (astronaut.killed)
            return;

        // Astronaut.SlowKill makes the tutorial retry; outside a run nothing is at stake.
        if (astronaut.TutorialAstronaut || !GameController.instance.isGameStarted)
        {
            astronaut.Kill();
            return;
        }

        Prefs.SetString(Prefs.ASTRONAUT_LOST_ID, astronaut.AstronautType);
        Prefs.SetInt(Prefs.ASTRONAUT_LOST_ID_RANDOM, Random.Range(0, AstronautsData.instance.GetAstronautByName(astronaut.AstronautType).gameOverSprite.Length));
        astronaut.Kill();
        GameController.instance.AstronautLost();
    }
}
