/*
 * Moves an alien astronaut along tweened paths and seats it on a platform between paths. Bounce
 * kills the running path tween, parents the alien to platforms[1], plays the sit animation and
 * schedules BounceAfterTime for 2.2 s later. BounceAfterTime unparents it, counts the bounce and
 * calls SetMove. SetMove picks the next path and starts a speed-based DOTween path with opacity
 * and rotation effects. It also sets timeToPlatform, which Update counts down. The getOff flag
 * blocks new bounces for 1 s after each departure.
 */
using UnityEngine;
using System;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

public class AstronautAlien : Astronaut {

	public bool getOff;
	public int bounceCounter = 0;

	/// <summary>
	/// Ignored while already seated or during the 1 s departure window, so one landing schedules
	/// only one BounceAfterTime.
	/// </summary>
	public override void Bounce() {
		// nie skacemy jeśli juz mozemy na platformę albo skaczemy (czekamy w procesie na wyrzucenie z platformy)
		if (isOnPlatform || getOff)
			return;

		// The engineer's sit sound is delayed 0.3 s; other types play it at once.
		if (AstronautType == "engineer")
			Invoke ("PlaySitSound", 0.3f);
		else
			PlaySitSound ();

		//wyłącz animację drogi w przypadku Alien'a (siedzącego na zielonym ustrojstwie)
		pathTween.Kill();
		// The seat lasts 2.2 s, the same value AlienSitTimer is reset to on departure.
		Invoke ("BounceAfterTime", 2.2f);
		isOnPlatform = true;

		//przygotowanie animacji siedzenia
		animator.SetBool ("Sit", true);
		// While parented to the platform, the alien follows that platform's movement.
		transform.parent = Platforms.instance.platforms [1].transform;
		AlienSit = true;
	}

	void PlaySitSound() {
		// The integer Random.Range excludes its upper bound, so any clip index from 0 to length−1
		// can be picked.
		AudioController.instance.PlayClip (BounceSound [UnityEngine.Random.Range(0, BounceSound.GetLength(0))], 1f, 1f, false);
	}

	/// <summary>
	/// Clears the parent first so the new path is no longer carried by the platform.
	/// </summary>
	public void BounceAfterTime() {
		bounceCounter++;

		// skakanie alien'a zalezne od poprzedniej drogi i dalej do nastepnej
		getOff = true;
		// getOff stays true for 1 s, which suppresses Bounce and the State change in Update.
		Invoke ("ReadyToNextSit", 1f);
		transform.parent = null;
		animator.SetBool ("Sit", false);
		animator.SetInteger ("State", 0);
		isOnPlatform = false;
		PathNr++;
		SetMove (false, false);
		Invoke ("ToIdle", 0.34f);
		AlienSit = false;
		AlienSitTimer = 2.2f;
	}

	/// <summary>
	/// Sets animator State 1 once 0.246 s or less remains before reaching a non-centre platform.
	/// </summary>
	public override void Update () {
		timeToPlatform -= Time.deltaTime;
		if (timeToPlatform < 0)
			timeToPlatform = 0;

		if (AlienSit)
			AlienSitTimer -= Time.deltaTime;

		if (AlienSitTimer < 0)
			AlienSitTimer = 0f;

		if (getOff)
			return;

		if (timeToPlatform <= 0.246f && goesToPlatform != PlatformPosition.CENTER) {
			animator.SetInteger ("State", 1);
		}
	}

	void ReadyToNextSit() {
		getOff = false;
	}

	public override void SetMove(bool fall, bool immediateMove) {
		// ustalenie drogi
		if (bounceCounter == 1) {
			if (Platforms.instance.currentPosition == "left")
				PathNr = 1;
			else if (Platforms.instance.currentPosition == "center")
				PathNr = 2;
			else if (Platforms.instance.currentPosition == "right")
				PathNr = 3;

		} else if (bounceCounter > 1)
			PathNr = 4;


		if (pathS.transform.childCount < 1)
			return;
		if (!fall) {
			pathWayAttached = GamePathManager.instance.AstronautAllPathWays (AstronautType) [PathWayNr];
			pathS = pathWayAttached.GetPath (PathNr);
		}
		else {
			pathWayAttached = GamePathManager.instance.AstronautAllPathWays (AstronautType) [PathWayNr];
			if (pathS.transform.childCount < 1)
				return;
			pathS = pathWayAttached.GetFallPath (PathNr);
		}

		goesToPlatform = pathS.ToPlatform;

		// Snaps to the path's first node instead of starting from the current position.
		if (immediateMove)
			transform.localPosition = pathS.Path.nodes.ToArray () [0];

		AnimationCurve speedCurve;
		float rotationEnd;
		// A CurveSpeedMove component always supplies the rotation end. It supplies the speed curve
		// only for paths not heading to the centre.
		if (GetComponent<CurveSpeedMove> () != null) { //jeśli mamy kartę z taką zmiana:  nie umiem sensownie ogarnąć tej speed curve w trybie relative
			rotationEnd = GetComponent<CurveSpeedMove>().AllRotateEnd;
			if (goesToPlatform != PlatformPosition.CENTER)
				speedCurve = GetComponent<CurveSpeedMove> ().SpeedCurve;
			else
				speedCurve = pathS.SpeedCurve;
		} else {
			speedCurve = pathS.SpeedCurve;
			rotationEnd = pathS.RotationEnd;
		}

		TweenParams tweenParams = new TweenParams ();
		if (!fall)
			tweenParams.SetEase (speedCurve);
		else
			tweenParams.SetEase (GamePathManager.instance.FallPathCurve);
		// For example, speed 2 × game speed 1.5 × velocityFactor 1 gives 3 units per second. With
		// SetSpeedBased, DOPath reads that value as speed, not duration.
		ActualSpeed = AstronautsData.instance.GetAstronautByName (AstronautType).speed * GameplayManager.instance.GetGameSpeed () * pathS.velocityFactor;
		if (bounceCounter == 1)
			pathTween = transform.DOPath (pathS.Path.nodes.ToArray (),  ActualSpeed, PathType.Linear, PathMode.Full3D, 10).SetAs (tweenParams).SetSpeedBased();
		else
			pathTween = transform.DOPath (pathS.Path.nodes.ToArray (),  ActualSpeed, PathType.CatmullRom, PathMode.Full3D, 10).SetAs (tweenParams).SetSpeedBased();

		// SwitchToKillPath runs when the path tween completes.
		pathTween.OnComplete (() => SwitchToKillPath ()); 

		// For example, a path of length 6 at 3 units per second gives 2 s.
		timeToPlatform = pathS.GetLength () / (AstronautsData.instance.GetAstronautByName (AstronautType).speed * GameplayManager.instance.GetGameSpeed () * pathS.velocityFactor);

		// zmiana opacity
		if (pathS.ChangeOpacity) {
			// With 2 s to the platform, the alien fades to 0.1 alpha over 0–0.4 s and returns to 1
			// over 1.2–1.4 s. PlaySpecial runs at the start and again at 1.2 s.
			DOTween.ToAlpha (() => GetComponent<SpriteRenderer> ().color, x => GetComponent<SpriteRenderer> ().color = x, 0.1f, timeToPlatform * 0.2f).SetEase (GetComponent<ChangeOpacity> ().OpacityCurve);
			DOTween.ToAlpha (() => GetComponent<SpriteRenderer> ().color, x => GetComponent<SpriteRenderer> ().color = x, 1f, timeToPlatform * 0.1f).SetEase (GetComponent<ChangeOpacity> ().OpacityCurve).SetDelay (timeToPlatform * 0.6f);
			PlaySpecial ();
			Invoke ("PlaySpecial", timeToPlatform * 0.6f);
		}

		// zmiana rotacji
		iTween.RotateBy (gameObject, iTween.Hash ("amount", new Vector3 (0, 0, pathS.RotationAmmount), "time", timeToPlatform * rotationEnd - pathS.RotationStart, "delay", pathS.RotationStart, "EaseType", "linear"));

	}

}
