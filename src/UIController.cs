/*
 * Shows and hides the UI canvases that are children of this persistent object, addressed by their
 * GameObject names. Animated canvases play Intro or Outro triggers. A hide switches the canvas off
 * only after the current animation's length, and the pending hide is kept so a later ShowCanvas
 * can cancel it. Escape presses go to the first active screen in a fixed priority order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIController : MonoBehaviour {

	public static UIController instance;

	/// <summary>
	/// Built once from direct children; two children with the same name make Add throw.
	/// </summary>
	Dictionary <string, GameObject> uiCanvases;
	// The hide that is still waiting for each canvas's outro, so showing it again can stop it.
	Dictionary <string, IEnumerator> pendingHides = new Dictionary<string, IEnumerator> ();
	
	void Awake () {
		if(instance == null){
			instance = this;
			DontDestroyOnLoad (this.gameObject);
		}
		else {
			Destroy(this.gameObject);
		}
		CreateCanvasDictionary ();
	}

	private void CreateCanvasDictionary () {
		uiCanvases = new Dictionary<string, GameObject> ();
		for (int i=0; i < transform.childCount; i++){
			uiCanvases.Add (transform.GetChild (i).name, transform.GetChild (i).gameObject);
		}
	}

	// Use this for initialization
	void Start () {
		CheckVIPHelpCanvas ();
	}

	void CheckVIPHelpCanvas () {
		// The destroyed canvas keeps its dictionary key, which is why the back-button chain tests
		// GetCanvas("UIVIPHelp") for truth before reading activeSelf.
		if (AstronautsData.instance.GetUnlockedAstronautsCount () > 2) {
			Destroy (GetCanvas ("UIVIPHelp"));
		}
	}

	public void ShowCanvas (string name) {
		// Unknown names are only logged here; HideCanvas and GetCanvas index the dictionary
		// directly, so names passed to them must exist.
		if (!uiCanvases.ContainsKey (name)) {
			Debug.Log ("THE KEY: " + name + " DOES NOT EXIST! CORRECT THE NAME OF THE CANVAS");
			return;
		}
		//check if canvas is active and not hiding -> if so return!
		bool hiding = pendingHides.ContainsKey (name);
		// A canvas in its outro is still active; stopping its hide keeps it from switching off
		// after being shown again, and the Intro below replays.
		if (hiding) {
			StopCoroutine (pendingHides [name]);
			pendingHides.Remove (name);
		}
		if (uiCanvases[name].activeSelf && !hiding) {
			Debug.Log ("CANVAS ALREADY ACTIVE!");
			return;
		}
		uiCanvases[name].SetActive (true);
		if (uiCanvases[name].GetComponent<Animator>()) {
			// Animated canvases need a CanvasGroup: alpha stays 0 until the end of this frame,
			// then returns to 1.
			StartCoroutine (CanvasAlpha (name));
			Animator anim = uiCanvases[name].GetComponent<Animator> ();
			// Clearing a pending Outro keeps it from firing after the Intro.
			anim.ResetTrigger ("Outro");
			anim.SetTrigger ("Intro");
		}
	}

	IEnumerator CanvasAlpha (string name) {
		uiCanvases[name].GetComponent<CanvasGroup>().alpha = 0f;
		yield return new WaitForEndOfFrame ();
		uiCanvases [name].GetComponent<CanvasGroup> ().alpha = 1f;
	}

	public void HideCanvas (string name) {
		if (uiCanvases[name].GetComponent<Animator>()) {
			Animator anim = uiCanvases[name].GetComponent<Animator>();
			anim.ResetTrigger ("Intro");
			anim.SetTrigger("Outro");
			// Keeps one hide timer per canvas: a repeated hide restarts it, and storing the
			// IEnumerator lets StopCoroutine stop that exact run.
			if (pendingHides.ContainsKey (name)) StopCoroutine (pendingHides [name]);
			pendingHides [name] = DelayedHideCanvas (name);
			StartCoroutine(pendingHides [name]);
		} else {
			uiCanvases[name].SetActive (false);
		}
	}

	IEnumerator DelayedHideCanvas (string name) {
		// The wait is the length of layer 0's current state when the hide starts plus 0.025 s, for
		// example 0.525 s for a 0.5 s clip.
		float delay = uiCanvases [name].GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).length + .025f;
		yield return new WaitForSeconds (delay);
		uiCanvases [name].SetActive (false);
		pendingHides.Remove (name);
	}

	public GameObject GetCanvas (string name) {
		return uiCanvases [name];
	}

	void OnApplicationPause (bool isPaused) {
		// Runs on both pause and resume, since isPaused is not checked.
		if (GetCanvas ("UIGameplay").activeSelf && !GetCanvas ("UIRevive").activeSelf && !GetCanvas ("UIGameOver").activeSelf) {
			//put game to pause ON pause anyway
			GameController.instance.PauseGame ();
		}
	}

	// Update is called once per frame
	void Update () {

		HandleBackButton ();
	}

	/// <summary>
	/// Escape is the Android back key in Unity; the first active canvas in the chain below handles
	/// it, so overlays are tested before the screens beneath them.
	/// </summary>
	void HandleBackButton () {
		//key code .escape = back button
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Debug.Log ("Back Button pressed");
			AudioController.instance.PlayClip ("button_click",1f ,1f);

			if (GetCanvas ("UILoadingIAP").activeSelf) {
				BackButtonNotAvailableInfo ();
			} else if (GetCanvas ("UIQuit").activeSelf) {
				HideCanvas ("UIQuit");
			}  else if (GetCanvas ("UIPause").activeSelf) {
				GameController.instance.UnpauseGame(); 
			} else if (GetCanvas ("UISelfPromoAd").activeSelf) {
				HideCanvas ("UISelfPromoAd");
			} else if (GetCanvas ("UIGiftReward").activeSelf) {
				BackButtonNotAvailableInfo();
			} else if (GetCanvas ("UIInternetError").activeSelf) {
				HideCanvas ("UIInternetError");
			} else if (GetCanvas ("UIGetGems").activeSelf) {
				HideCanvas ("UIGetGems");
			} else if (GetCanvas ("UISocial").activeSelf) {
				HideCanvas ("UISocial");
			} else if (GetCanvas ("UIRate").activeSelf) {
				HideCanvas ("UIRate");
			} else if (GetCanvas ("UIXXXToGo").activeSelf) {
				HideCanvas ("UIXXXToGo");
			} else if (GetCanvas ("UIGameOver").activeSelf) {
				HideCanvas ("UIGameOver");
				ShowCanvas ("UIMainMenu");
				GameController.instance.ResetGame ();
			} else if (GetCanvas ("UIRevive").activeSelf) {
				GameController.instance.GameOver();
			} else if (GetCanvas ("UIHowToPlay").activeSelf) {
				HideCanvas ("UIHowToPlay");
			} else if (GetCanvas ("UIVIPHelp") && GetCanvas ("UIVIPHelp").activeSelf) {
				HideCanvas ("UIVIPHelp");
			} else if (GetCanvas ("UIEveryplay").activeSelf) {
				HideCanvas ("UIEveryplay");
			} else if (GetCanvas ("UIShop").activeSelf) {
				HideCanvas ("UIShop");
				ShowCanvas ("UIMainMenu");
			} else if (GetCanvas ("UIOptions").activeSelf) {
				HideCanvas ("UIOptions");
			} else if (GetCanvas ("UIMainMenu").activeSelf) {
				ShowCanvas ("UIQuit");
			} else if (GetCanvas ("UIGameplay").activeSelf) {
				GameController.instance.PauseGame();  //e.g when the player uses timetravel or something
			} 
			else {
				Debug.LogWarning ("This screen is not supported? Fix this please.");
			}
		} 
	}



	void BackButtonNotAvailableInfo () {
		UnityAndroidExtras.instance.makeToast ("Back button unavailable on this screen",1);
	}


}
