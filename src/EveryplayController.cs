/*
 * A singleton kept across scene loads whose only job is to open the Everyplay sharing dialog; a
 * copy created by a later scene load destroys itself.
 */
using UnityEngine;

/// <summary>
/// Shares the last gameplay recording through Everyplay.
/// </summary>
public class EveryplayController : MonoBehaviour
{
    public static EveryplayController instance;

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

    public void ShareEveryplay()
    {
        Everyplay.ShowSharingModal();
    }
}
