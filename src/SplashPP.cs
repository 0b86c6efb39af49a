/*
 * Start uses Invoke to schedule LoadNextLevel by name, which loads the 01-Loading scene after
 * splashDurationAndroid seconds.
 */
using UnityEngine;

public class SplashPP : MonoBehaviour {
	public float splashDurationIOS = 2f;
	public float splashDurationAndroid = 1f;

	// Use this for initialization
	void Start () {
		Invoke ("LoadNextLevel", splashDurationAndroid);
	}

	private void LoadNextLevel () {
		Application.LoadLevel ("01-Loading");

	}
}
