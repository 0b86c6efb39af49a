using UnityEngine;

/// <summary>
/// Holds spawn settings as inspector data. This class does nothing with them itself.
/// </summary>
public class SpawnOthers : MonoBehaviour {

	public string AstronautNameToSpawn;
	public int pathNr;
	public int AstronautsCount;
	public float delay = 1f;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
