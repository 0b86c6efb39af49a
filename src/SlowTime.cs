using UnityEngine;

/// <summary>
/// Sets the global time scale on start and mirrors it in GameplayManager. A value of 1 leaves speed
/// unchanged.
/// </summary>
public class SlowTime : MonoBehaviour {

	public float SlowTimeTo = 1f;

	// Use this for initialization
	void Start () {
		Time.timeScale = SlowTimeTo;
		GameplayManager.instance.GameTimeScale = SlowTimeTo;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
