/*
 * Unity component with empty Start and Update and no state.
 */
using UnityEngine;
using DG.Tweening;

public class GamePath : MonoBehaviour {

	void Start () {
	
	}

	void Update () {
	}

}
