using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadGame : MonoBehaviour {

	public Image progressBar;
	AsyncOperation async;

	// Use this for initialization
	void Start () {
		// Loading starts half a second after Start. Until then async is null and the bar stays
		// untouched.
		Invoke("LoadNextLevel", 0.5f);
	}

	//To load the main next scene
	void LoadNextLevel() {
		async = Application.LoadLevelAsync("02-Main");
	}

	void Update() {
		if(async != null){
			UpdateProgressBar();
		}
	}

	void UpdateProgressBar(){
		progressBar.fillAmount = async.progress;
	}
}
