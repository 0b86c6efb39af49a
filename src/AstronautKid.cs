/*
 * Kid astronaut that swaps its animator controller by kid number.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class AstronautKid : Astronaut {

	public int KidNr = 0;
	public bool isChildOfKid = false;
	public List<RuntimeAnimatorController> controllers;
	public int KidsToSpawn = 2;

	public override void Awake() {
		base.Awake ();
		animator.runtimeAnimatorController = controllers [0];
	}

	public override void Start() {
		base.Start ();

		// Resets the spawner's ActualPathNr to 0.
		AstronautSpawner.instance.ActualPathNr = 0;
	}

	/// <summary>
	/// kidNr indexes controllers directly.
	/// </summary>
	public void SetController(int kidNr) {
		animator.runtimeAnimatorController = controllers [kidNr];
	}

}
