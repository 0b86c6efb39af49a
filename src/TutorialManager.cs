/*
 * Runs a first-launch tutorial as a numbered sequence of steps. StartTutorial shows the tutorial
 * canvas and enters step 1 when no completion marker is in Prefs. Later steps come from
 * NextTutorialStep, which is called by other code such as the scoring trigger or by delayed
 * Invokes here. Steps 1–2 dim one side and wait for a button press; steps 3, 5 and 6 show text and
 * spawn an astronaut two seconds later; step 7 stores the completion marker. A failed attempt
 * replays the current step.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour {

	public static TutorialManager instance;

	public bool ActivatedTutorial = false;
	public bool WaitForLeftButton;
	public bool WaitForRightButton;

	public GameObject DarkSideLeft;
	public GameObject DarkSideRight;

	UITutorial uiTutorial;
	public int tutorialStep = 0;

	void Awake(){
		if(instance == null){
			instance = this;

			DontDestroyOnLoad(this.gameObject);
		} else {
			Destroy(this.gameObject);
		}
	}

	void Start () {
		// Any non-empty ShowTutorial value, such as the one written at step 7, turns the tutorial
		// off on later launches.
		if(Prefs.GetString("ShowTutorial").Length < 1) {
			ActivatedTutorial = true;
		} else {
			ActivatedTutorial = false;
		}
	}

	void Update () {
		
	}

	void ShowDarkSide(bool right){
		// The opposite trigger on each overlay is reset first so a trigger still pending from the
		// previous step can't fire afterwards and undo the swap.
		if(right == true) {
			DarkSideLeft.GetComponent<Animator>().ResetTrigger("ShowDark");
	        DarkSideLeft.GetComponent<Animator>().SetTrigger("HideDark");

	        DarkSideRight.GetComponent<Animator>().ResetTrigger("HideDark");
	        DarkSideRight.GetComponent<Animator>().SetTrigger("ShowDark");
	    } else {
	    	DarkSideRight.GetComponent<Animator>().ResetTrigger("ShowDark");
	        DarkSideRight.GetComponent<Animator>().SetTrigger("HideDark");

	        DarkSideLeft.GetComponent<Animator>().ResetTrigger("HideDark");
	        DarkSideLeft.GetComponent<Animator>().SetTrigger("ShowDark");
	    }
	}

	void HideDarkSide() {
		DarkSideRight.GetComponent<Animator>().SetTrigger("HideDark");
        DarkSideLeft.GetComponent<Animator>().SetTrigger("HideDark");
	}

	public void StartTutorial() {
		//Show the static UI for tutorial!
		UIController.instance.ShowCanvas("UITutorial");
		// uiTutorial is only assigned here, so StartTutorial must run before any step or retry
		// that uses it.
		uiTutorial = UIController.instance.GetCanvas("UITutorial").GetComponent<UITutorial>();
		//Start the textualTutorial
		if(ActivatedTutorial == true) {
			NextTutorialStep();
		}
	}

	public void NextTutorialStep(){
		// The counter advances before the switch, so each case, and any TutorialSpwaner it
		// schedules, sees the step just entered; values past 7 match no case and do nothing.
		tutorialStep ++;
		switch(tutorialStep) {
			case 1:
				WaitForLeftButton = true;
				uiTutorial.ShowClickTutorial("left");
				ShowDarkSide(true);

			break;
			case 2:
				WaitForLeftButton = false;
				WaitForRightButton = true;

				uiTutorial.ShowClickTutorial("right");
				ShowDarkSide(false);

			break;
			case 3:
				uiTutorial.HideAll();
				HideDarkSide();

				WaitForRightButton = false;

				uiTutorial.ShowTextInfo("TRANSFER THE ASTRONAUT", false);
				Invoke("TutorialSpwaner", 2f);
			break;
			case 4:
				uiTutorial.HideAll();

				uiTutorial.ShowTextInfo("Great!", false);

				// Step 4 is a brief pause that moves on to step 5 by itself after one second.
				Invoke("NextTutorialStep", 1);
			break;
			case 5:
				uiTutorial.HideAll();

				uiTutorial.ShowTextInfo("NOW SAVE THE SPECIAL ONE", false);
				Invoke("TutorialSpwaner", 2f);
			break;
			case 6:
				uiTutorial.HideAll();

				uiTutorial.ShowTextInfo("SAVE VIP & GET +5 GEMS", true);
				GameController.instance.uiGameplay.ForceMaxVipBar();
				Invoke("TutorialSpwaner", 2f);
			break;
			case 7:
				uiTutorial.HideAll();

				// Gems collected during the tutorial are cleared from the session count before it
				// closes.
				GameplayManager.instance.GemsInGameplay = 0;
				//CloseTutorial
				Invoke("CloseTutorial", 2);
				ActivatedTutorial = false;
				Prefs.SetString("ShowTutorial", "TutorialCompleted");
			break;
		}
	}

	void CloseTutorial() {
		uiTutorial.HideAll();
		UIController.instance.HideCanvas("UITutorial");
	}

	/// <summary>
	/// Clears every astronaut and replays the current step two seconds later.
	/// </summary>
	public void TryAgainTutorial(string name, int pathWayNr){
		uiTutorial.ShowTextInfo("LET'S TRY AGAIN", false);
		AstronautsManager.instance.DestroyAllAstronats();
		Invoke("RetryTutorialStep", 2f);
	}

	//Don't touch this! It will be called when we fail in tutorial!
	void RetryTutorialStep() {
		// Stepping back one and then advancing lands on the same step again; e.g. a failure during
		// step 5 re-runs case 5, which respawns its astronaut.
		tutorialStep --;
		NextTutorialStep();
	}

	void TutorialSpwaner() {
		// tutorialStep is read when the delayed call fires, so the spawn matches whatever step is
		// current at that moment.
		switch(tutorialStep) {
			case 1: //Click left.
			break;
			case 2: //Click right.
			break;
			case 3: //Heroes
			AstronautSpawner.instance.SpawnAstronautByName("regulars", 0);
			break;
			case 4: //Text Info
			
			break;
			case 5: //Special 
			// Spawns a special astronaut that differs from the stored current VIP: engineer, or
			// jetman when engineer is the VIP.
			if(Prefs.GetString("CurrentVIP") != "engineer") {
				AstronautSpawner.instance.SpawnAstronautByName("engineer", 0);
			} else {
				AstronautSpawner.instance.SpawnAstronautByName("jetman", 0);
			}
			break;
			case 6: //Current VIP!
			AstronautSpawner.instance.SpawnAstronaut(Prefs.GetString("CurrentVIP"), 0, false);
			break;
			case 7: //Closed
			
			break;
		}
	}
}
