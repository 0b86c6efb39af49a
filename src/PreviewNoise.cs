/*
 * Plays two noise clips through AudioController and keeps the returned sources, so disabling this
 * object stops any that were started.
 */
using UnityEngine;

public class PreviewNoise : MonoBehaviour {
	private AudioSource one;
	private AudioSource two;

	public void PlayNoise1 () {
		one = AudioController.instance.PlayClip ("zaklocenia1", 1f, 1f);
	}

	public void PlayNoise2 () {
		two = AudioController.instance.PlayClip ("zaklocenia2", 1f, 1f);
	}

	void OnDisable () {
		if (one)
			one.Stop ();
		if (two)
			two.Stop ();
	}

}
