using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every astronaut type, listed by order (the list index is the order).
/// </summary>
public class AstronautsData : MonoBehaviour
{
    public static AstronautsData instance;

    public List<AstronautData> astronauts;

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

        // Those unlocked from the start are set in the scene; the rest come from the saved unlocks.
        foreach (AstronautData astronaut in astronauts)
        {
            astronaut.isUnlocked = astronaut.isUnlocked || Prefs.IsAstronautUnlocked(astronaut.name);
        }
    }

    public AstronautData GetAstronautByName(string name)
    {
        return astronauts.Find(a => a.name == name);
    }

    public AstronautData GetAstronautByOrder(int order)
    {
        return astronauts[order];
    }

    public int GetAstronautsCount()
    {
        return astronauts.Count;
    }

    public int GetUnlockedAstronautsCount()
    {
        return astronauts.FindAll(a => a.isUnlocked).Count;
    }

    public bool CanUnlockAstronaut()
    {
        int gems = GameController.instance.GetCurrentGemAmount();
        return astronauts.Exists(a => !a.isUnlocked && a.unlockCost <= gems);
    }

    public AstronautData GetRandomAstronautByUnlockCost(int cost)
    {
        List<AstronautData> candidates = astronauts.FindAll(a => !a.isUnlocked && a.unlockCost == cost);
        if (candidates.Count == 0)
            return null;
        return candidates[Random.Range(0, candidates.Count)];
    }
}
