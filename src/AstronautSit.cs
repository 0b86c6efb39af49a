/*
 * An astronaut variant that sits on a platform instead of bouncing off it. Bounce stops its path
 * tween, parents it to platforms[1] and schedules BounceAfterTime 2.2 seconds later.
 * BounceAfterTime unparents it, advances PathNr and resumes movement. The getOff flag then blocks
 * another sit until ReadyToNextSit clears it one second later. Start and BounceAfterTime pass
 * false to the platforms' destroy effect for the three D platforms and true for any other target.
 */
using UnityEngine;
using DG.Tweening;

public class AstronautSit : Astronaut
{
	public bool getOff;

	public override void Start()
	{
		if (this.goesToPlatform == PlatformPosition.PLATFORM_D_C || this.goesToPlatform == PlatformPosition.PLATFORM_D_L || this.goesToPlatform == PlatformPosition.PLATFORM_D_R)
		{
			Platforms.instance.SetDestroyEffect(false);
		}
		else
		{
			Platforms.instance.SetDestroyEffect(true);
		}
		base.Start();
	}

	public override void Bounce()
	{
		// A second Bounce while sitting, or during the one-second getOff window, is ignored.
		if (this.isOnPlatform || this.getOff)
		{
			return;
		}
		if (this.AstronautType == "engineer")
		{
			// The engineer's sit sound starts 0.3 seconds late; every other type plays it at once.
			base.Invoke("PlaySitSound", 0.3f);
		}
		else
		{
			this.PlaySitSound();
		}
		this.pathTween.Kill(false);
		base.Invoke("BounceAfterTime", 2.2f);
		this.isOnPlatform = true;
		this.animator.SetBool("Sit", true);
		// Parenting to the platform makes the sitting astronaut follow that platform's transform.
		base.transform.parent = Platforms.instance.platforms[1].transform;
	}

	private void PlaySitSound()
	{
		AudioController.instance.PlayClip(this.BounceSound[Random.Range(0, this.BounceSound.GetLength(0))], 1f, 1f, false);
	}

	public void BounceAfterTime()
	{
		if (this.goesToPlatform == PlatformPosition.PLATFORM_D_C || this.goesToPlatform == PlatformPosition.PLATFORM_D_L || this.goesToPlatform == PlatformPosition.PLATFORM_D_R)
		{
			Platforms.instance.ClearDestroyEffect(false);
		}
		else
		{
			Platforms.instance.ClearDestroyEffect(true);
		}
		this.getOff = true;
		base.Invoke("ReadyToNextSit", 1f);
		base.transform.parent = null;
		this.animator.SetBool("Sit", false);
		this.animator.SetInteger("State", 0);
		this.isOnPlatform = false;
		this.PathNr++;
		this.SetMove(false, false);
		base.Invoke("ToIdle", 0.34f);
	}

	public override void Update()
	{
		// The countdown keeps running during getOff, so it is already current when the flag
		// clears.
		this.timeToPlatform -= Time.deltaTime;
		if (this.getOff)
		{
			return;
		}
		// State 1 is set once 0.246 seconds or less remain before arrival, except when heading to
		// D_C.
		if (this.timeToPlatform <= 0.246f && this.goesToPlatform != PlatformPosition.PLATFORM_D_C)
		{
			this.animator.SetInteger("State", 1);
		}
	}

	private void ReadyToNextSit()
	{
		this.getOff = false;
	}
}
