/*
 * Drives one spawned character along chains of paths, from arrival to death or scoring. Awake
 * reads its rewards and idle-animation count from AstronautsData by AstronautType. Start calls
 * SetMove, which builds a speed-based DOTween along the current path's nodes. That tween's
 * completion calls SwitchToKillPath, and Bounce moves on to the next PathNr. Update watches the
 * tween's progress for special-move events and counts down timeToPlatform. PathWayNr must be set
 * before Start runs, because SetMove uses it to index the path-way list; pathTween and pathS are
 * shared by every movement, kill and destroy method.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using System;

public class Astronaut : MonoBehaviour
{

	[Header("Sounds")]
	public AudioClip[] SpawnSound;
	public AudioClip[] BounceSound;
	public AudioClip[] FlightSound;
	public AudioClip[] SpecialSound;
	public AudioClip[] DieSound;
	/// <summary>
	/// Two slots for looping flight sounds. The second stays null unless the type is "houston", and
	/// both stay null when FlightSound is empty; the fade and stop methods skip null slots.
	/// </summary>
	private AudioSource[] loopedSoundAudio;

	[Header("Settings")]
	public bool isVIP;
	public bool isKidVIP;
	public bool isChildOfVIP;
	public ParticleSystem KillPartice;
	public string AstronautType = "regulars";
	public int scoreValue;
	public int gemValue;
	public ParticleSystem[] SpecialParticles;
	public int AstronautRandomType;
	public bool FemaleSounds;
	public bool isMovingRight = true;
	public float timeToPlatform;
	public float ActualSpeed;
	public float astronaut_size;
	public int PathWayNr, PathNr, RandomIdleState, State;
	public PlatformPosition goesToPlatform;
	public bool killed;
	public bool isOnPlatform;
	public PathSettings pathS;
	public PathWay pathWayAttached;
	/// <summary>
	/// pathTween is the current movement tween; SetMove replaces it, and Bounce, the kill methods
	/// and the destroy methods kill it.
	/// </summary>
	public Tween pathTween, rotationTween;
	public Animator animator;
	/// <summary>
	/// Set by Bounce and cleared 0.5 s later by CanBounceAgain, so repeated hits within that window
	/// are ignored.
	/// </summary>
	public bool JustBounced;
	public bool TutorialAstronaut;
	public GameObject VIPRedLight;
	/// <summary>
	/// Counts down in Update only while TuftChange is set, which is during the stop-and-change
	/// sequence.
	/// </summary>
	public float TuftchangeTimer = 2.5f;
	bool TuftChange;
	/// <summary>
	/// Nothing sets these flags back to true, so each special event fires at most once in the
	/// object's life, even across later paths.
	/// </summary>
	bool SpecialTrigerStart = true, SpecialTrigerEnd = true;
	public bool AlienSit;
	public float AlienSitTimer = 2.2f;

	public virtual void Awake()
	{	
		// The kill particle is created at spawn and parented here so that it follows the
		// character; SlowKill detaches it before playing it.
		KillPartice = Instantiate(AstronautsManager.instance.AstronautKillPartice,Vector3.zero,Quaternion.identity) as ParticleSystem;
		KillPartice.transform.position = transform.position;
		KillPartice.transform.parent = transform;
		// Height of the sprite's world bounds; Update refreshes it every frame because the kill
		// tweens change the scale.
		astronaut_size = transform.GetComponent<SpriteRenderer>().bounds.size.y;
		// Unity's integer Random.Range excludes its upper bound. For example, RandomIdleAnimations
		// = 3 gives 0, 1 or 2.
		RandomIdleState = UnityEngine.Random.Range(0, AstronautsData.instance.GetAstronautByName(AstronautType).RandomIdleAnimations);
		animator = GetComponent<Animator>();
		animator.SetInteger("State", 0);
		animator.SetInteger("RandomIdle", RandomIdleState);
		gemValue = AstronautsData.instance.GetAstronautByName(AstronautType).gemReward;
		scoreValue = AstronautsData.instance.GetAstronautByName(AstronautType).pointsReward;
	}

    /// <summary>
    /// Only selects the path and estimates the travel time; no tween starts here. Example: a path
    /// length of 12, speed 2, game speed 1.5 and velocityFactor 1 give 12 / 3 = 4 s.
    /// </summary>
    public void SetPathWayNr(int pathWay)
    {
        PathWayNr = pathWay;
        pathWayAttached = GamePathManager.instance.AstronautAllPathWays(AstronautType)[PathWayNr];
        pathS = pathWayAttached.GetPath(PathNr);
        timeToPlatform = pathS.GetLength() / (AstronautsData.instance.GetAstronautByName(AstronautType).speed * GameplayManager.instance.GetGameSpeed() * pathS.velocityFactor);
        goesToPlatform = pathS.ToPlatform;
    }

	public virtual void Start()
	{
		SetMove(false, true);
		// Non-regular types are tracked in Specials and removed again by Scored, DestroyAstronaut
		// and JustDestroyAstronaut.
		if (AstronautType != "regulars") AstronautsManager.instance.Specials.Add(this);
		if (isVIP)
		{
			GameplayManager.instance.ShowVipEffect();
			VIPRedLight = Instantiate(GameplayManager.instance.VIPRedLightPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			VIPRedLight.transform.position = transform.position;
			VIPRedLight.transform.parent = transform;
			VIPRedLight.GetComponent<Animator>().ResetTrigger("EndAllarm");
			VIPRedLight.GetComponent<Animator>().SetTrigger("StartAllarm");
		}
		loopedSoundAudio = new AudioSource[2];
		// The "houston" type needs at least two FlightSound clips, one for each audio source.
		if (AstronautType == "houston")
		{
			// separate clips -> play with 2 audio sources
			loopedSoundAudio[0] = AudioController.instance.PlayClip(FlightSound[0], 1f, 1f, true);
			loopedSoundAudio[1] = AudioController.instance.PlayClip(FlightSound[1], 1f, 1f, true);
		}
		else if (FlightSound.GetLength(0) != 0)
		{
			// one loop -> play with 1 audio source
			loopedSoundAudio[0] = AudioController.instance.PlayClip(FlightSound[UnityEngine.Random.Range(0, FlightSound.GetLength(0))], 1f, 1f, true);
			loopedSoundAudio[1] = null;
		}
		if (SpawnSound.GetLength(0) != 0) AudioController.instance.PlayClip(SpawnSound[UnityEngine.Random.Range(0, SpawnSound.GetLength(0))], 1f, 1f, false);
		if (AstronautType == "clown") foreach (ParticleSystem p in SpecialParticles) p.Play();
    }

	public void SetMoveDirection(bool right)
	{
		isMovingRight = right;
	}

    public virtual void Update()
    {
		// Clamped at zero, so the platform check below stays true until SetMove sets a new time.
		timeToPlatform -= Time.deltaTime;
		if (timeToPlatform < 0) timeToPlatform = 0;
		if (TuftChange) TuftchangeTimer -= Time.deltaTime;

		// SpecialStart and SpecialEnd are fractions of the tween's elapsed time, from 0 to 1. For
		// example, 0.3 fires once 30% of the tween's duration has passed.
		if (pathS.SpectialMove)
        {
			if (SpecialTrigerStart && pathTween.ElapsedPercentage() >= pathS.SpecialStart)
			{
				if (isVIP)
				{
					VIPRedLight.GetComponent<Animator>().ResetTrigger("StartAllarm");
					VIPRedLight.GetComponent<Animator>().SetTrigger("EndAllarm");
				}
				SpecialTrigerStart = false;
				animator.SetTrigger("SpecialStart");
				PlaySpecial();
				if (AstronautType == "jetman")
				{
					foreach (ParticleSystem p in SpecialParticles) p.Play();
					// iTween's RotateBy amount counts in full turns, so -0.5 is -180° over 0.2 s;
					// the same call at the special end completes a full turn.
					iTween.RotateBy(gameObject, iTween.Hash("amount", new Vector3(0, 0, -0.5f), "time", 0.2f, "EaseType", "linear"));
				}
			}
			if (SpecialTrigerEnd && pathTween.ElapsedPercentage() >= pathS.SpecialEnd)
			{
				SpecialTrigerEnd = false;
				animator.SetTrigger("SpecialEnd");
				if (isVIP)
				{
					VIPRedLight.GetComponent<Animator>().ResetTrigger("EndAllarm");
					VIPRedLight.GetComponent<Animator>().SetTrigger("StartAllarm");
				}
				if (AstronautType == "jetman")
				{
					iTween.RotateBy(gameObject, iTween.Hash("amount", new Vector3(0, 0, -0.5f), "time", 0.2f, "EaseType", "linear"));
					foreach (ParticleSystem p in SpecialParticles) p.Stop();
				}
				else PlaySpecial();
			}
		}
		// Once within 0.164 s of a side platform, the character switches to animation state 1 and
		// returns to idle 0.34 s later. Because timeToPlatform stays at 0, this branch runs again
		// on every following frame.
		if (timeToPlatform <= 0.164f && goesToPlatform != PlatformPosition.CENTER)
        {
            animator.SetInteger("State", 1);
            Invoke("ToIdle", 0.34f);
        }
        astronaut_size = transform.GetComponent<SpriteRenderer>().bounds.size.y;
    }

    public void ToIdle()
    {
        // Returning early keeps the death state 2 from being replaced by idle once the character
        // is killed.
        if (killed) return;
        else animator.SetInteger("State", 0);
        animator.SetInteger("RandomIdle", RandomIdleState);
    }

    /// <summary>
    /// Kills the current tween and starts path PathNr + 1 from its first node. The immediateMove
    /// flag snaps the position there.
    /// </summary>
    public virtual void Bounce()
    {
		if (JustBounced) return;
		JustBounced = true;
		Invoke("CanBounceAgain", 0.5f);
		pathTween.Kill();
        PathNr += 1;
        SetMove(false, true);
        animator.SetInteger("State", 4);
        if (BounceSound.GetLength(0) != 0) AudioController.instance.PlayClip(BounceSound[UnityEngine.Random.Range(0, BounceSound.GetLength(0))], 1f, 1f, false);
    }

	public void CanBounceAgain()
	{
		JustBounced = false;
	}

    /// <summary>
    /// Runs when a path tween completes. With StopAndChange, it chains a 0.5 s spin, FastRotate,
    /// ChangeAnim after 1 s and ToNextPath after 1 s more. Otherwise it switches to the fall path
    /// for the same PathNr.
    /// </summary>
    public void SwitchToKillPath()
    {
		if (pathS.StopAndChange)
		{
			iTween.RotateBy(gameObject, iTween.Hash("amount", new Vector3(0, 0, 1), "time", 0.5F, "EaseType", "easeInExpo"));
			TuftChange = true;
			Invoke("FastRotate", 0.5f);
		}
		else
		{
			// Checked only in the fall branch; a killed character does not start falling.
			if (killed) return;
			pathTween.Kill();
			SetMove(true, true);
		}
    }

	public void FastRotate()
	{
		// "loop" repeats a full turn every 0.2 s with no end.
		iTween.RotateBy(gameObject, iTween.Hash("amount", new Vector3(0, 0, 1), "time", 0.2F, "looptype", "loop", "EaseType", "linear"));
		Invoke("ChangeAnim", 1);
	}

	public void ChangeAnim()
	{
		animator.SetTrigger("Change");
		Invoke("ToNextPath", 1);
	}

	public void ToNextPath()
	{
		if (TuftChange) TuftChange = false;
		PathNr += 1;
		SetMove(false, true);
	}

    /// <summary>
    /// The fall flag chooses between the normal path and the fall path of the same PathNr. The fall
    /// curve then replaces the speed curve.
    /// </summary>
    public virtual void SetMove(bool fall, bool immediateMove)
    {
        if (fall == false)
        {
            pathWayAttached = GamePathManager.instance.AstronautAllPathWays(AstronautType)[PathWayNr];
		    pathS = pathWayAttached.GetPath(PathNr);
        }
        else
        {
            pathWayAttached = GamePathManager.instance.AstronautAllPathWays(AstronautType)[PathWayNr];
			// Returns before anything changes when the current path's transform has no children.
			// The caller has already killed the tween, so the character stops where it is.
			if (pathS.transform.childCount < 1) return;
            pathS = pathWayAttached.GetFallPath(PathNr);
        }
		goesToPlatform = pathS.ToPlatform;
		if (AstronautType == "slomo")
		{
			if (goesToPlatform != PlatformPosition.CENTER) PlaySpecial();
		}
        // Snaps the character to the path's first node, so a bounce or path change begins exactly
        // at the path's start.
        if (immediateMove) transform.localPosition = pathS.Path.nodes.ToArray()[0];
        AnimationCurve Speed;
        float end;
        // A CurveSpeedMove component always supplies the rotation end fraction. It supplies the
        // speed curve only for paths to side platforms.
        if (transform.GetComponent<CurveSpeedMove>() != null)
        {
            end = transform.GetComponent<CurveSpeedMove>().AllRotateEnd;
			if (goesToPlatform != PlatformPosition.CENTER) Speed = transform.GetComponent<CurveSpeedMove>().SpeedCurve;
			else Speed = pathS.SpeedCurve;
		}
        else
        {
            Speed = pathS.SpeedCurve;
            end = pathS.RotationEnd;
        }
		TweenParams tweenParams = new TweenParams();
		if (!fall) tweenParams.SetEase(Speed);
		else tweenParams.SetEase(GamePathManager.instance.FallPathCurve);
		ActualSpeed = AstronautsData.instance.GetAstronautByName(AstronautType).speed * GameplayManager.instance.GetGameSpeed() * pathS.velocityFactor;
		// With SetSpeedBased, the second argument to DOPath is units per second rather than a
		// duration. The path is Catmull-Rom with a resolution of 10. Completion chains into
		// SwitchToKillPath.
		pathTween = transform.DOPath(pathS.Path.nodes.ToArray(), ActualSpeed, PathType.CatmullRom, PathMode.Full3D, 10).SetAs(tweenParams).SetSpeedBased();
		pathTween.OnComplete(() =>
		{
			SwitchToKillPath();
		});
        // This is the same formula as in SetPathWayNr, and its denominator equals ActualSpeed.
        timeToPlatform = pathS.GetLength() / (AstronautsData.instance.GetAstronautByName(AstronautType).speed * GameplayManager.instance.GetGameSpeed() * pathS.velocityFactor);
        if (pathS.ChangeOpacity)
        {
			// Fades to an alpha of 0.1 over the first 20% of the travel time, then back to 1 over
			// 10% starting at 60%. For a 5 s path, that is out from 0 to 1 s and in from 3 to 3.5
			// s. It needs a ChangeOpacity component.
			DOTween.ToAlpha(() => GetComponent<SpriteRenderer>().color, x => GetComponent<SpriteRenderer>().color = x, 0.1f, timeToPlatform * 0.2f).SetEase(GetComponent<ChangeOpacity>().OpacityCurve);
			Tweener tweener = DOTween.ToAlpha(() => GetComponent<SpriteRenderer>().color, x => GetComponent<SpriteRenderer>().color = x, 1f, timeToPlatform * 0.1f).SetEase(GetComponent<ChangeOpacity>().OpacityCurve);
			tweener.SetDelay(timeToPlatform * 0.6f);

			if (isVIP)
			{
				VIPRedLight.GetComponent<Animator>().ResetTrigger("StartAllarm");
				VIPRedLight.GetComponent<Animator>().SetTrigger("EndAllarm");
			}
			PlaySpecial();
			// The special sound plays when the fade starts and again when the sprite fades back
			// in.
			Invoke("PlaySpecial", timeToPlatform * 0.6f);
						
		}
        // Waits RotationStart seconds, then rotates until timeToPlatform * end. Example: 4 s of
        // travel, end 0.75 and start 0.5 give a 0.5 s delay and 2.5 s of rotation, which finishes
        // at 3 s.
        iTween.RotateBy(gameObject, iTween.Hash("amount", new Vector3(0, 0, pathS.RotationAmmount), "time", timeToPlatform * end - pathS.RotationStart, "delay", pathS.RotationStart, "EaseType", "linear"));
    }
	public void PlaySpecial ()
    {
        // The teleport effect is a shared object on GameplayManager, not a child of this
        // character.
        if (AstronautType == "teleport") GameplayManager.instance.TeleportEffect.GetComponent<Animator>().SetTrigger("Show");
        if (SpecialSound.GetLength(0) != 0) AudioController.instance.PlayClip(SpecialSound[UnityEngine.Random.Range(0, SpecialSound.GetLength(0))], 1f, 1f, false);
	}
    public bool IsMovingRight()
    {
        if (isMovingRight) return true;
        else return false;
    }
    /// <summary>
    /// Plays the same shrink-and-spin death as Kill, but without a death sound and without killing
    /// the path tween early.
    /// </summary>
    public void JustKill()
    {
        killed = true;
        animator.SetInteger("State", 2);
        Invoke("SlowKill", 0.4f);
		float KillTimeout = 1;
		transform.DOScale(0, KillTimeout).SetEase(Ease.InBack);
		transform.DORotate(new Vector3(0, 0, 180), KillTimeout, RotateMode.WorldAxisAdd).SetEase(Ease.InBack);
	}

    public void Kill()
    {
        killed = true;
        animator.SetInteger("State", 2);
        Invoke("SlowKill", 0.4f);
		float KillTimeout = 1;
		// Movement stops at once only outside the band y ∈ [-4, 4]. Inside it, the character keeps
		// moving until SlowKill kills the tween 0.4 s later.
		if(transform.position.y > 4f || transform.position.y < -4f) pathTween.Kill();
		// Over 1 s with InBack easing, the scale goes to 0 and the character turns a further 180°
		// about the world axis.
		transform.DOScale(0, KillTimeout).SetEase(Ease.InBack);
		transform.DORotate(new Vector3(0, 0, 180), KillTimeout, RotateMode.WorldAxisAdd).SetEase(Ease.InBack);
		if (AstronautType == "regulars")
		{
			// For "regulars", DieSound needs at least 4 clips: indices 0–1 are the female voices
			// and 2–3 the others.
			if (FemaleSounds) AudioController.instance.PlayClip(DieSound[UnityEngine.Random.Range(0, 2)], 1f, 1f, false);
			else AudioController.instance.PlayClip(DieSound[UnityEngine.Random.Range(2, 4)], 1f, 1f, false);
		}
		else if (DieSound.GetLength(0) != 0) AudioController.instance.PlayClip(DieSound[UnityEngine.Random.Range(0, DieSound.GetLength(0))], 1f, 1f, false);
    }

	public void SlowKill()
    {
        // Detached so that the shrinking and rotating parent no longer transforms the particle
        // while it plays.
        KillPartice.transform.parent = null;
        KillPartice.Play();
        pathTween.Kill();
		FadeoutLoopedSound();
		// Only tutorial characters destroy themselves here; any other caller must call a destroy
		// method itself.
		if (TutorialAstronaut) Invoke("DestroyAstronaut", 2f);
    }

	public void FadeoutLoopedSound ()
	{
		foreach (AudioSource au in loopedSoundAudio)
		{
			// A copy is made for each slot so that each closure captures its own source.
			AudioSource aud = au;
			if (aud != null)
				DOTween.To(
					() => 0f, 
					i => aud.volume = i, 
					aud.volume, 
					2f
				).From();

		}
		// Stops the sources after 1.2 s, when the fade has covered 60%.
		Invoke("KillLoopedSound", (float)(2 * 0.6));
	}
	void KillLoopedSound()
	{
		foreach (AudioSource au in loopedSoundAudio)
		{
			if (au != null)
				au.Stop();
		}
	}

    public virtual void Scored()
    {
        if (AstronautType != "regulars") AstronautsManager.instance.Specials.Remove(this);
        // Game time is reset only when SkullyOnStage, which is counted elsewhere, is zero or less.
        if(AstronautType == "skully" && AstronautsManager.instance.SkullyOnStage <= 0)
        {
            Time.timeScale = 1;
            GameplayManager.instance.GameTimeScale = 1;
        }
        // Scored only unregisters the character; DestroyScored removes the objects.
        AstronautsManager.instance.AllAstronauts.Remove(this);
		if (isVIP && VIPRedLight) Destroy(VIPRedLight);
    }

    public virtual void DestroyScored()
    {
        foreach (ParticleSystem p in SpecialParticles) Destroy(p.gameObject);
        pathTween.Kill();
        // KillPartice is destroyed separately, because SlowKill may have detached it from this
        // object.
        Destroy(KillPartice.gameObject);
        Destroy(gameObject);
    }

	/// <summary>
	/// Fades the looped sound and clears the VIP state. For "kids", that needs isKidVIP and an
	/// enabled VIP mode; other types need isVIP.
	/// </summary>
	public virtual void DestroyVIP()
	{
		FadeoutLoopedSound();
		if (AstronautType == "skully" && AstronautsManager.instance.SkullyOnStage <= 0)
		{
			Time.timeScale = 1;
			GameplayManager.instance.GameTimeScale = 1;
		}
		if (AstronautType == "kids" && isKidVIP && GameplayManager.instance.isVipEnabled)
		{
			GameplayManager.instance.HideVipEffect();
			GameController.instance.uiGameplay.ResetVIP();
		}
		if(isVIP && AstronautType != "kids")
		{
			GameplayManager.instance.HideVipEffect();
			GameController.instance.uiGameplay.ResetVIP();
		}
	}

	public virtual void DestroyAstronaut()
    {
		if (AstronautType == "skully" && AstronautsManager.instance.SkullyOnStage <= 0)
		{
			Time.timeScale = 1;
			GameplayManager.instance.GameTimeScale = 1;
		}
		if (isVIP) GameplayManager.instance.HideVipEffect();
		// A tutorial character that dies asks TutorialManager to repeat its step on the same
		// path-way.
		if (TutorialAstronaut) TutorialManager.instance.TryAgainTutorial(AstronautType, PathWayNr);
		if (AstronautType != "regulars") AstronautsManager.instance.Specials.Remove(this);
		AstronautsManager.instance.AllAstronauts.Remove(this);
		if (isVIP && VIPRedLight) Destroy(VIPRedLight);
		foreach (ParticleSystem p in SpecialParticles) Destroy(p.gameObject);
        pathTween.Kill();
        Destroy(KillPartice.gameObject);
        Destroy(gameObject);
    }

    /// <summary>
    /// Unlike DestroyAstronaut, this leaves AllAstronauts and the VIP effect untouched.
    /// </summary>
    public virtual void JustDestroyAstronaut()
    {
		if (AstronautType == "skully" && AstronautsManager.instance.SkullyOnStage <= 0)
		{
			Time.timeScale = 1;
			GameplayManager.instance.GameTimeScale = 1;
		}
		FadeoutLoopedSound();
		// The object goes now, which cancels the delayed stop, so the looped sound stops here.
		KillLoopedSound();
		if (AstronautType != "regulars") AstronautsManager.instance.Specials.Remove(this);
		if (isVIP && VIPRedLight) Destroy(VIPRedLight);
        foreach (ParticleSystem p in SpecialParticles) Destroy(p.gameObject);
        pathTween.Kill();
        Destroy(KillPartice.gameObject);
        Destroy(gameObject);
    }
}
