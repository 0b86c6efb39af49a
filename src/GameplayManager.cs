/*
 * Holds the run's shared state and tuning values, which other classes read and write directly: the
 * game-over flag, the gameplay time scale, gem and VIP counters, and settings. It also holds
 * references to the stage effects. Its methods do little beyond toggling those effects: the VIP
 * glow together with its flag, and the dust particles of each dock.
 */
using UnityEngine;

/// <summary>
/// The run's shared state and settings, and the stage effects the astronauts and docks drive.
/// </summary>
public class GameplayManager : MonoBehaviour
{
    public static GameplayManager instance;

    public bool GameOver;
    /// <summary>
    /// The time scale gameplay should run at: UnpauseGame restores this value instead of 1, and
    /// ResetGame sets both this value and the engine's time scale back to 1.
    /// </summary>
    public float GameTimeScale = 1f;
    public int GemsInGameplay;
    public int VipProgress;
    public bool isVipEnabled;

    [Header("Settings")]
    public float gameSpeed = 1f;
    public int maxAstronauts = 4;
    public float timebucket = 1f;
    public int MaxSpecialsOnScreen = 2;

    [Header("Effects")]
    public GameObject vipEffect;
    public GameObject SkullyEffect;
    public GameObject TeleportEffect;
    public GameObject VIPRedLightPrefab;
    public ParticleSystem[] dustLeft;
    public ParticleSystem[] dustRight;

    [Header("Sounds")]
    public AudioClip GemsSound, PointsSound, VIPBonusSound;

    public GemPoints pointsLeft, pointsRight;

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

    public float GetGameSpeed()
    {
        return gameSpeed;
    }

    public int getMaxAstronauts()
    {
        return maxAstronauts;
    }

    public float getTimebucket()
    {
        return timebucket;
    }

    public void ShowVipEffect()
    {
        // The flag and the effect always change together, so isVipEnabled tells AstronautLost
        // whether a VIP glow needs clearing.
        isVipEnabled = true;
        vipEffect.SetActive(true);
    }

    public void HideVipEffect()
    {
        isVipEnabled = false;
        vipEffect.SetActive(false);
    }

    /// <summary>
    /// Each side has one dust effect per mode (0 normal, 1 VIP); only the given mode plays.
    /// </summary>
    public void PlayDustEffect(bool rightDock, int mode)
    {
        ParticleSystem[] dust = rightDock ? dustRight : dustLeft;
        // Example: mode 1 on the right dock stops dustRight[0] and plays dustRight[1]; a mode
        // outside the array stops every system on that side.
        for (int i = 0; i < dust.Length; i++)
        {
            if (i == mode)
                dust[i].Play();
            else
                dust[i].Stop();
        }
    }

    public void StopDustEffect(bool rightDock)
    {
        foreach (ParticleSystem dust in rightDock ? dustRight : dustLeft)
        {
            dust.Stop();
        }
    }
}
