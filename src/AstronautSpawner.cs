/*
 * A persistent singleton that decides when and what astronaut to spawn. Update runs a
 * FixedSpawnTime countdown and, on each expiry, schedules one SpawnAstronautUpdated call per free
 * slot under the gameplay maximum. SpawnAstronaut picks a name and path, then lists per-side
 * arrival times for every astronaut on stage and for the candidate path. It compares those times
 * against SamePlatformTimeTrashold and calls SpawnAstronautByName only when no pair is too close.
 * A held-back spawn is queued for a 0.2-second retry only in series mode or when it repeats the
 * last spawn. Kids and general picks start series of scheduled follow-ups, tracked by KidsSeries
 * and GeneralSeries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AstronautSpawner : MonoBehaviour
{
    /// <summary>
    /// Cumulative arrival times, in seconds from now, of all on-stage astronauts at left, center
    /// and right platforms; rebuilt on every SpawnAstronaut call.
    /// </summary>
    public List<float> LeftBars;
    public List<float> CenterBars;
    public List<float> RightBars;
    /// <summary>
    /// The same per-side arrival times for the candidate path only.
    /// </summary>
    public List<float> SpawnedLeftBars;
    public List<float> SpawnedCenterBars;
    public List<float> SpawnedRightBars;
    /// <summary>
    /// Overwritten in SpawnAstronaut: 0.4 in series mode, otherwise the gameplay time bucket.
    /// </summary>
    public float SamePlatformTimeTrashold = 1;

    /// <summary>
    /// unlockedAstronauts holds every unlocked entry; the NoVIP list leaves out the one whose name
    /// matches the CurrentVIP pref.
    /// </summary>
    public List<AstronautData> unlockedAstronauts;
    public List<AstronautData> unlockedAstronautsNoVIP;
    
    public static AstronautSpawner instance;

    public Transform spawnPointLeft;
    public Transform spawnPointRight;
    public GameObject[] astronautPrefabs;
    private Astronaut spawnedAstronaut;
    public int ActualPathNr;
    private PathWay randPathWay;

    public float ActualTimeToNextSpawn;
    public float FixedSpawnTime = 0.5f;
    private int astrounautRand;
    public bool createVIP;

    public int GeneralSeries = 0;
    public int KidsSeries = 0;

    public bool SeriesMode;

    public bool SeriesModeKids;
    public bool SeriesModeGeneral;

    public bool temp = true;

    private string astronautName;

    private void Awake()
    {
        // The first instance survives scene loads; later copies destroy their own object.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

        LeftBars = new List<float>();
        CenterBars = new List<float>();
        RightBars = new List<float>();

        unlockedAstronauts = new List<AstronautData>();
    }

    public void SpawnVIP()
    {
        // The request stays set until SpawnAstronautByName actually spawns the CurrentVIP
        // astronaut.
        createVIP = true;
    }

    public bool isVipSpawned()
    {
        return createVIP;
    }

    public void Reset()
    {
        // Clears the VIP request and both series, so the next game starts from random spawns.
        astrounautRand = 0;
        createVIP = false;
        SeriesMode = false;

        GeneralSeries = 0;
        KidsSeries = 0;

        SeriesModeKids = false;
        SeriesModeGeneral = false;

        UpdateUnlockedAstronautsList();
    }

    // Start is called before the first frame update
    void Start()
    {
        ActualTimeToNextSpawn = FixedSpawnTime;
        UpdateUnlockedAstronautsList();
    }

    /// <summary>
    /// Rebuilt before each spawn decision, so newly unlocked astronauts or a changed CurrentVIP
    /// take effect immediately.
    /// </summary>
    void UpdateUnlockedAstronautsList()
    {
        unlockedAstronautsNoVIP.Clear();
        unlockedAstronauts.Clear();
        for(int i=0; i < AstronautsData.instance.GetAstronautsCount(); i++)
        {
            AstronautData data = AstronautsData.instance.GetAstronautByOrder(i);
            if (data.isUnlocked)
            {

                if(data.name != Prefs.GetString("CurrentVIP"))
                {
                    unlockedAstronautsNoVIP.Add(data);
                }

                unlockedAstronauts.Add(data);
            }
        }
    }

    /// <summary>
    /// Seconds since the last real spawn; together with LastSpawnName and LastSpawnPath it detects
    /// the same name and path repeated within 0.1 seconds.
    /// </summary>
    public float MinSpawnTimer = 0;
    public string LastSpawnName;
    public int LastSpawnPath;

    // Update is called once per frame
    void Update()
    {
        // Counts up even during the tutorial, while the spawn countdown below is paused.
        MinSpawnTimer += Time.deltaTime;

        if (TutorialManager.instance.ActivatedTutorial)
        {
            return;
        }

        ActualTimeToNextSpawn -= Time.deltaTime;

        if (ActualTimeToNextSpawn <= 0)
        {

            if (AstronautsManager.instance.AllAstronauts.Count < GameplayManager.instance.getMaxAstronauts())
            {
                // One call per free slot, delayed 1, 4, 7 and so on seconds; for example, max 4
                // with 1 on stage gives calls at 1, 4 and 7 seconds. Nothing is added to the list
                // inside the loop, so the bound stays fixed.
                for (int i = 0; i < GameplayManager.instance.getMaxAstronauts() - AstronautsManager.instance.AllAstronauts.Count; i++)
                {
                    this.Invoke("SpawnAstronautUpdated", i * 3 + 1);
                }
            }
            // The countdown restarts even if nothing was scheduled; extra calls that fire after
            // the stage fills are dropped by the limit check in SpawnAstronaut.
            ActualTimeToNextSpawn = FixedSpawnTime;
        }

    }

    public void SpawnAstronautUpdated()
    {
        SpawnAstronaut("random", -1, true);
    }
    public void SpawnAstronautNotUpdated()
    {
        SpawnAstronaut("random", -1, false);
    }

    IEnumerator SpawnAstronautDelyed(object[] parms)
    {
        SpawnAstronaut((string)parms[0], (int)parms[1], false);
        yield return new WaitForSeconds((float)parms[2]);

    }

    /// <summary>
    /// nameToSpawn and PathNrToSpawn override the random choice. update marks a timer call, and
    /// such calls are dropped while a series runs, so the series' own scheduled spawns fill the
    /// stage.
    /// </summary>
    public void SpawnAstronaut(string nameToSpawn = "random", int PathNrToSpawn = -1, bool update = false)
    {
        if (SeriesModeKids || SeriesModeGeneral)
        {
            SeriesMode = true;
        }
        else
        {
            SeriesMode = false;
        }

        if (update)
        {
            if (SeriesMode)
            {
                return;
            }
        }

        if (!GameController.instance.isGameStarted)
        {
            return;
        }

        // In series mode the stage limit does not apply, so series spawns can exceed
        // getMaxAstronauts.
        if (AstronautsManager.instance.AllAstronauts.Count >= GameplayManager.instance.getMaxAstronauts())
        {
            if (!SeriesMode)
            {
                return;
            }
        }

        UpdateUnlockedAstronautsList();

        if (SeriesMode)
        {
            SamePlatformTimeTrashold = 0.4f;
        } else
        {
            SamePlatformTimeTrashold = GameplayManager.instance.getTimebucket();
        }

        float ROLL;

        // The integer Range gives 0 to 5; 0 or 1 (one chance in three) picks a special, anything
        // else a regular. With one unlocked astronaut or none, ROLL is fixed at 2, which always
        // picks regulars.
        if (unlockedAstronauts.Count > 1)
        {
            ROLL = Random.Range(0, 6);
        } else
        {
            ROLL = 2;
        }

        // A pending VIP request overrides the roll and uses the pref name.
        if (createVIP)
        {
            astronautName = Prefs.GetString("CurrentVIP");
        }
        else
        {
            // Specials already at MaxSpecialsOnScreen also force a regular.
            if (ROLL > 1 || AstronautsManager.instance.Specials.Count >= GameplayManager.instance.MaxSpecialsOnScreen)
            {
                astronautName = "regulars";
            }
            else
            {
                int randAstr = Random.Range(0, unlockedAstronautsNoVIP.Count);
                astronautName = unlockedAstronautsNoVIP[randAstr].name;
            }
        }


        // An explicit name wins over both the VIP request and the roll, while createVIP stays set.
        if (nameToSpawn != "random")
        {
            astronautName = nameToSpawn;
        }

        int MaxpathNr = GamePathManager.instance.AstronautAllPathWays(astronautName).Count;
        // The path index is random over the chosen name's pathways unless PathNrToSpawn is given.
        ActualPathNr = Random.Range(0, MaxpathNr);

        if (PathNrToSpawn != -1)
        {
            ActualPathNr = PathNrToSpawn;
        }


        randPathWay = GamePathManager.instance.AstronautAllPathWays(astronautName)[ActualPathNr];

        bool canSpawn = false;

        LeftBars.Clear();
        CenterBars.Clear();
        RightBars.Clear();

        // ALL ASTRONAUTS BARS CALCULATION
        foreach (Astronaut astr in AstronautsManager.instance.AllAstronauts)
        {
            // Starts from the time left to the astronaut's current target platform. The loop then
            // walks its remaining segments, adding each running arrival time to the list for that
            // platform's side. The D and U platforms of a side share one list.
            float oppper = astr.timeToPlatform;
            PlatformPosition curr = astr.goesToPlatform;

            if (astr.AstronautType == "tuft")
            {
                // A tuft on its first path has TuftchangeTimer added to every arrival time counted
                // for it.
                if (astr.PathNr == 0)
                {
                    oppper = oppper + astr.TuftchangeTimer;
                }
            }

            for (int i = astr.PathNr; i < astr.pathWayAttached.transform.childCount - 1; i++)
            {

                if (curr == PlatformPosition.PLATFORM_D_L || curr == PlatformPosition.PLATFORM_U_L)
                {
                    LeftBars.Add(oppper);
                }
                else if (curr == PlatformPosition.PLATFORM_D_C || curr == PlatformPosition.PLATFORM_U_C)
                {
                    CenterBars.Add(oppper);
                }
                else if (curr == PlatformPosition.PLATFORM_D_R || curr == PlatformPosition.PLATFORM_U_R)
                {
                    RightBars.Add(oppper);
                }

                if (i + 1 <= astr.pathWayAttached.transform.childCount - 1)
                {

                    // An alien at segment 0 adds three arrivals on its movement side, for segments
                    // 1 to 3. Each is measured from the current total plus AlienSitTimer rather
                    // than chained. i then jumps by 3, so the next step reads segment 4 without
                    // adding the times of segments 1 to 3.
                    if (astr.AstronautType == "alien" && i == 0)
                    {
                        if (astr.isMovingRight)
                        {
                            RightBars.Add(oppper + astr.pathWayAttached.GetPath(1).GetTimeToPlatform(astr.AstronautType) + astr.AlienSitTimer);
                            RightBars.Add(oppper + astr.pathWayAttached.GetPath(2).GetTimeToPlatform(astr.AstronautType) + astr.AlienSitTimer);
                            RightBars.Add(oppper + astr.pathWayAttached.GetPath(3).GetTimeToPlatform(astr.AstronautType) + astr.AlienSitTimer);
                        }
                        else
                        {
                            LeftBars.Add(oppper + astr.pathWayAttached.GetPath(1).GetTimeToPlatform(astr.AstronautType) + astr.AlienSitTimer);
                            LeftBars.Add(oppper + astr.pathWayAttached.GetPath(2).GetTimeToPlatform(astr.AstronautType) + astr.AlienSitTimer);
                            LeftBars.Add(oppper + astr.pathWayAttached.GetPath(3).GetTimeToPlatform(astr.AstronautType) + astr.AlienSitTimer);
                        }
                        i += 3;
                    }

                    // Advances to the next segment: its target platform, with its travel time
                    // added to the running total.
                    curr = astr.pathWayAttached.GetPath(i + 1).ToPlatform;
                    oppper = oppper + astr.pathWayAttached.GetPath(i + 1).GetTimeToPlatform(astr.AstronautType);
                }
            }
        }


        // SPAWNED ASTRONAUT BARS CALC
        SpawnedLeftBars.Clear();
        SpawnedCenterBars.Clear();
        SpawnedRightBars.Clear();

        // The candidate path is measured the same way from segment 0. Fixed delays replace the
        // live timers: 2.5 seconds for a tuft and 2.2 seconds of sit time for an alien.
        float spoppo = randPathWay.GetPath(0).GetTimeToPlatform(astronautName);
        PlatformPosition scurr = randPathWay.GetPath(0).ToPlatform;

        if (astronautName == "tuft")
        {
            spoppo += 2.5f;
        }


        for (int i = 0; i < randPathWay.transform.childCount - 1; i++)
        {

            if (scurr == PlatformPosition.PLATFORM_D_L || scurr == PlatformPosition.PLATFORM_U_L)
            {
                SpawnedLeftBars.Add(spoppo);
            }
            else if (scurr == PlatformPosition.PLATFORM_D_C || scurr == PlatformPosition.PLATFORM_U_C)
            {
                SpawnedCenterBars.Add(spoppo);
            }
            else if (scurr == PlatformPosition.PLATFORM_D_R || scurr == PlatformPosition.PLATFORM_U_R)
            {
                SpawnedRightBars.Add(spoppo);
            }

            if (i + 1 <= randPathWay.transform.childCount - 1)
            {
                if (astronautName == "alien" && i == 0)
                {
                    if (randPathWay.isMovingRight)
                    {
                        SpawnedRightBars.Add(spoppo + randPathWay.GetPath(1).GetTimeToPlatform(astronautName) + 2.2f);
                        SpawnedRightBars.Add(spoppo + randPathWay.GetPath(2).GetTimeToPlatform(astronautName) + 2.2f);
                        SpawnedRightBars.Add(spoppo + randPathWay.GetPath(3).GetTimeToPlatform(astronautName) + 2.2f);
                    } else
                    {
                        SpawnedLeftBars.Add(spoppo + randPathWay.GetPath(1).GetTimeToPlatform(astronautName) + 2.2f);
                        SpawnedLeftBars.Add(spoppo + randPathWay.GetPath(2).GetTimeToPlatform(astronautName) + 2.2f);
                        SpawnedLeftBars.Add(spoppo + randPathWay.GetPath(3).GetTimeToPlatform(astronautName) + 2.2f);
                    }
                    i += 3;
                }

                scurr = randPathWay.GetPath(i + 1).ToPlatform;
                spoppo = spoppo + randPathWay.GetPath(i + 1).GetTimeToPlatform(astronautName);
            }
        }


        // Retry delay for a held-back spawn.
        float timeBacket = 0.2f;

        // Each candidate arrival is compared with every on-stage arrival on the other two sides;
        // same-side times are never compared. Left against right needs twice the threshold, and
        // neighbouring sides one threshold. Example: with threshold 0.5, a candidate left arrival
        // at 3.0 and an on-stage right arrival at 3.8 give 0.8 < 1.0. canSpawn then ends true,
        // which holds the spawn back.
        foreach (float f in SpawnedLeftBars)
        {
            foreach (float fi in RightBars)
            {
                if (Mathf.Abs(f - fi) < SamePlatformTimeTrashold * 2)
                {
                    canSpawn = true;
                }
            }
            foreach (float fe in CenterBars)
            {
                if (Mathf.Abs(f - fe) < SamePlatformTimeTrashold)
                {
                    canSpawn = true;
                }
            }
        }

        // Center is the neighbour of both sides, so both comparisons use the single threshold.
        foreach (float f in SpawnedCenterBars)
        {
            foreach (float fl in LeftBars)
            {
                if (Mathf.Abs(f - fl) < SamePlatformTimeTrashold)
                {
                    canSpawn = true;
                }
            }
            foreach (float fr in RightBars)
            {
                if (Mathf.Abs(f - fr) < SamePlatformTimeTrashold)
                {
                    canSpawn = true;
                }
            }
        }

        foreach (float f in SpawnedRightBars)
        {
            foreach (float fl in LeftBars)
            {
                if (Mathf.Abs(f - fl) < SamePlatformTimeTrashold * 2)
                {
                    canSpawn = true;
                }
            }
            foreach (float fr in CenterBars)
            {
                if (Mathf.Abs(f - fr) < SamePlatformTimeTrashold)
                {
                    canSpawn = true;
                }
            }
        }

        bool sameAstr = false;
        
        // The same name and path within 0.1 seconds of the last spawn is treated as a clash and
        // sent to the retry queue.
        if (astronautName == LastSpawnName && ActualPathNr == LastSpawnPath && MinSpawnTimer < 0.1f)
        {
            canSpawn = true;
            sameAstr = true;
        }


        if (!canSpawn)
        {
            // A kids series schedules paths 1 and 2 at 0.5 and 1 second. Counting this spawn as
            // the first, KidsSeries reaches 3 on the third kid, and the series ends.
            if (astronautName == "kids" && !SeriesModeKids)
            {
                SeriesModeKids = true;
                KidsSeries = 0;
                this.Invoke("SpawnKid1", 0.5f);
                this.Invoke("SpawnKid2", 1f);
            }
            // A general series schedules four regulars between 2.5 and 3.4 seconds. This general
            // spawn counts as 1, so GeneralSeries reaches 5 after the fourth regular and the
            // series ends.
            if (astronautName == "general" && !SeriesModeGeneral)
            {
                SeriesModeGeneral = true;
                GeneralSeries = 0;
                this.Invoke("SpawnRegular", 1.5f + 1f);
                this.Invoke("SpawnRegular", 1.8f + 1f);
                this.Invoke("SpawnRegular", 2.1f + 1f);
                this.Invoke("SpawnLastRegular", 2.4f + 1f);
            }
            SpawnAstronautByName(astronautName, ActualPathNr);
        }
        else
        {
            // A clash outside series mode that is not a repeat is simply dropped.
            if (SeriesMode || sameAstr)
            {

                delayedSpawns.Enqueue(new KeyValuePair<string, int>(astronautName, ActualPathNr));
                this.Invoke("SpawnDelayed", timeBacket);
            }
        }
    }

    /// <summary>
    /// Every retry waits the same delay, so each one fires in the order it was queued.
    /// </summary>
    Queue<KeyValuePair<string, int>> delayedSpawns = new Queue<KeyValuePair<string, int>>();

    void SpawnDelayed()
    {
        // Retries carry explicit name and path and pass update as false, so the series check does
        // not drop them.
        KeyValuePair<string, int> retry = delayedSpawns.Dequeue();
        SpawnAstronaut(retry.Key, retry.Value);
    }

    public void SpawnKid1()
    {
        // Series follow-ups use fixed path numbers but still go through the clash check and can be
        // queued for retry.
        SpawnAstronaut("kids", 1);
    }

    public void SpawnKid2()
    {
        SpawnAstronaut("kids", 2);
    }

    public void SpawnRegular()
    {
        SpawnAstronaut("regulars", 0);
    }

    public void SpawnLastRegular()
    {
        SpawnAstronaut("regulars", 0);
    }
    
    /// <summary>
    /// Creates the astronaut at spawnPointLeft whatever its side, and takes path and direction from
    /// the named pathway. It applies the VIP and series flags, then registers the astronaut in
    /// AllAstronauts, which the next clash check reads.
    /// </summary>
    public void SpawnAstronautByName(string name, int PathNr)
    {
        int randPath = PathNr;

        // Resets the repeat-detection state checked in SpawnAstronaut.
        MinSpawnTimer = 0;

        LastSpawnName = name;
        LastSpawnPath = PathNr;

        GameObject astro = Instantiate(AstronautsData.instance.GetAstronautByName(name).astronautPrefabs, spawnPointLeft.position, Quaternion.identity);
        spawnedAstronaut = astro.GetComponent<Astronaut>();
        spawnedAstronaut.SetPathWayNr(randPath);

        bool direction = GamePathManager.instance.AstronautAllPathWays(name)[PathNr].isMovingRight;
        spawnedAstronaut.SetMoveDirection(direction);

        // The VIP flag is used up by the spawn of the chosen VIP only, so a series or other named
        // spawn in between leaves it pending.
        if (createVIP && name == Prefs.GetString("CurrentVIP"))
        {
            spawnedAstronaut.isVIP = true;
            createVIP = false;
        }

        if (name == "kids")
        {
            // Kids after the first in a series get SetController with their position, 1 or 2.
            if (KidsSeries > 0)
            {
                spawnedAstronaut.GetComponent<AstronautKid>().SetController(KidsSeries);
            }
        }

        if (name == "kids" && SeriesModeKids)
        {
            KidsSeries++;

            if (KidsSeries == 3)
            {
                KidsSeries = 0;
                // The third kid of a series is flagged isKidVIP.
                spawnedAstronaut.isKidVIP = true;
                SeriesModeKids = false;
            }
        }

        bool eh = false;

        // Both general and regulars count towards GeneralSeries.
        if (name == "general" || name == "regulars")
        {
            eh = true;
        }

        if (eh && SeriesModeGeneral)
        {
            GeneralSeries++;

            if (GeneralSeries == 5)
            {
                GeneralSeries = 0;
                SeriesModeGeneral = false;
            }
        }

        if (TutorialManager.instance.ActivatedTutorial)
        {
            spawnedAstronaut.TutorialAstronaut = true;
        }

        AstronautsManager.instance.AllAstronauts.Add(spawnedAstronaut);
    }
}
