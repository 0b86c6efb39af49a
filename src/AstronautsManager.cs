/*
 * A persistent singleton holding the on-stage astronaut list that AstronautSpawner appends to and
 * reads for timing checks, plus a specials list and per-type counters. DestroyAllAstronats empties
 * the list at once, while each astronaut still runs JustKill after 0.2 seconds and
 * JustDestroyAstronaut after 2.2 seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class AstronautsManager : MonoBehaviour
{
    public static AstronautsManager instance;

    public Camera mainCamera;
    public List<Astronaut> AllAstronauts;
    public ParticleSystem AstronautKillPartice;
    public List<Astronaut> Specials;

    public int AstroKidsOnStage;
    public int SkullyOnStage;

    private void Awake()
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
        AllAstronauts = new List<Astronaut>();
    }

    public void DestroyAllAstronats()
    {
        foreach(Astronaut astro in AllAstronauts)
        {
            astro.Invoke("JustKill", 0.2f);
            astro.Invoke("JustDestroyAstronaut", 2.2f);
        }
        // Cleared immediately, so spawning sees an empty stage while the delayed kills still run.
        AllAstronauts.Clear();
    }

    public void ResetAstronautManager()
    {
        DestroyAllAstronats();
    }

    // Start is called before the first frame update
    void Start()
    {

    }
}
