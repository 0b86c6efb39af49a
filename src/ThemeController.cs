/*
 * Picks and builds a visual theme at startup and keeps one instance across scene loads. A theme id
 * from themes selects the prefabs Themes/<id>/<id>_docks, _platforms and _background in Resources.
 * They are instantiated under their parent objects after the old children are destroyed, and the
 * scoreboard takes the color at the id's index. The Temp variants rebuild only docks and
 * background and leave the platforms in place. FadeOut, FadeIn and ShowGame drive the DarkFadeout
 * Animator.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ThemeController : MonoBehaviour {

	public static ThemeController instance;
	[Header("Scene references")]
	public Text scoreboard;
	public GameObject platformParent;
	public GameObject backgroundParent;
	public GameObject docksParent;
	public GameObject DarkFadeout;
	public List<string> themes;
	/// <summary>
	/// Parallel to themes: entry i colors the scoreboard for themes[i], so this array needs at
	/// least as many entries.
	/// </summary>
	public Color[] scoreboardColors;
	private string currentTheme;
	
	void Awake () {
		// A duplicate is destroyed only at frame end, so it still runs RandomizeTheme below.
		if(instance == null){
			instance = this;
			DontDestroyOnLoad (this.gameObject);
		}
		else {
			Destroy(this.gameObject);
		}

		RandomizeTheme();
	}

	public void FadeOut () {
		DarkFadeout.GetComponent<Animator>().SetBool ("Dark", true);
	}

	public void FadeIn () {
		DarkFadeout.GetComponent<Animator>().SetBool ("Dark", false);
	}

	private void SetTheme (string id) {
		Debug.Log ("Changing theme to: " + id);
		DestroyOldThemeObjects ();

		currentTheme = id;
		scoreboard.material.color = scoreboardColors [themes.IndexOf (currentTheme)];

		// For a theme id "moon" this loads "Themes/moon/moon_docks"; the prefab must exist at that
		// path.
		GameObject docksObject = Instantiate (Resources.Load<GameObject> ("Themes/" + currentTheme + "/" + currentTheme +"_docks"));
		docksObject.transform.parent = docksParent.transform;

		GameObject platformObject = Instantiate (Resources.Load<GameObject> ("Themes/" + currentTheme + "/" + currentTheme +"_platforms"));
		// The parent and the new platforms are both placed at the world origin before parenting,
		// and setting transform.parent keeps that world position.
		platformParent.transform.position = Vector3.zero;
		platformObject.transform.position = Vector3.zero;
		platformObject.transform.parent = platformParent.transform;

		GameObject backgroundObject = Instantiate (Resources.Load<GameObject> ("Themes/" + currentTheme + "/" + currentTheme +"_background"));
		backgroundObject.transform.parent = backgroundParent.transform;
	}

	private void SetThemeTemp (string id) {
		Debug.Log ("Changing theme to: " + id);
		DestroyOldThemeObjectsTemp ();

		currentTheme = id;
		scoreboard.material.color = scoreboardColors [themes.IndexOf (currentTheme)];
		
		GameObject docksObject = Instantiate (Resources.Load<GameObject> ("Themes/" + currentTheme + "/" + currentTheme +"_docks"));
		docksObject.transform.parent = docksParent.transform;

		GameObject backgroundObject = Instantiate (Resources.Load<GameObject> ("Themes/" + currentTheme + "/" + currentTheme +"_background"));
		backgroundObject.transform.parent = backgroundParent.transform;
	}

	private void ShowGame () {
		// Clears any pending ShowDark so it cannot fire after HideDark.
		DarkFadeout.GetComponent<Animator>().ResetTrigger("ShowDark");
		DarkFadeout.GetComponent<Animator>().SetTrigger ("HideDark");
	}

	void DestroyOldThemeObjects () {
		if (backgroundParent.transform.childCount > 0) {
			// Destroy is deferred to frame end, so childCount does not shrink inside the loop and
			// every old child is reached.
			for (int i = 0; i<backgroundParent.transform.childCount; i++) {
				Destroy (backgroundParent.transform.GetChild (i).gameObject);
			}
		}
		if (docksParent.transform.childCount > 0) {
			for (int i = 0; i<docksParent.transform.childCount; i++) {
				Destroy (docksParent.transform.GetChild (i).gameObject);
			}
		}
		if (platformParent.transform.childCount > 0) {
			for (int i = 0; i<platformParent.transform.childCount; i++) {
				Destroy (platformParent.transform.GetChild (i).gameObject);
			}
		}
	}

	void DestroyOldThemeObjectsTemp () {
		if (backgroundParent.transform.childCount > 0) {
			for (int i = 0; i<backgroundParent.transform.childCount; i++) {
				Destroy (backgroundParent.transform.GetChild (i).gameObject);
			}
		}
		if (docksParent.transform.childCount > 0) {
			for (int i = 0; i<docksParent.transform.childCount; i++) {
				Destroy (docksParent.transform.GetChild (i).gameObject);
			}
		}

	}

	public void RandomizeTheme () {
		// The upper bound is exclusive, giving an index in 0..Count-1; themes must not be empty.
		int rndTheme = Random.Range (0, themes.Count);
		SetTheme (themes [rndTheme]);
		currentTheme = themes [rndTheme];
	}

	public void RandomizeThemeTemp () {
		int rndTheme = Random.Range (0, themes.Count);
		SetThemeTemp (themes [rndTheme]);
		currentTheme = themes [rndTheme];
	}

	public string GetCurrentTheme () {
		return currentTheme;
	}

	public int GetCurrentThemeIndex () {
		return themes.IndexOf (currentTheme);
	}

	public Sprite GetGameOverArtBackground () {
		// Loads Themes/<id>/gameover_bg_<id> and returns null, with a log, when no such sprite
		// exists.
		Sprite spr = Resources.Load<Sprite> ("Themes/" + currentTheme +"/gameover_bg_" + currentTheme);
		if (spr) {
			return spr;

		} else {
			Debug.Log ("Sprite not found!");
			return null;
		}
	}
}
