/*
 * Collects an astronaut type's pathways by scanning this object's direct children for ones named
 * after the type and taking the PathWay component of each of their children.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one child per astronaut type, named as the type, whose children are that type's pathways.
/// </summary>
public class GamePathManager : MonoBehaviour
{
    public static GamePathManager instance;

    public AnimationCurve FallPathCurve = AnimationCurve.Linear(0, 0, 1, 1);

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
    }

    public List<PathWay> AstronautAllPathWays(string astronautType)
    {
        List<PathWay> pathWays = new List<PathWay>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform typeRoot = transform.GetChild(i);
            // Every child with a matching name contributes, so duplicate type roots add their
            // pathways together, and an unknown type yields an empty list.
            if (typeRoot.name != astronautType)
                continue;
            for (int j = 0; j < typeRoot.childCount; j++)
            {
                pathWays.Add(typeRoot.GetChild(j).GetComponent<PathWay>());
            }
        }
        return pathWays;
    }
}
