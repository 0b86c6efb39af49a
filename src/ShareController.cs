/*
 * ShareScore formats the share text from the stored last score and starts TakeScreenShot, which
 * spans two frames. The coroutine clones goToCopy under copiedParent and waits for the end of the
 * frame. It then renders screenshotCam into a temporary RenderTexture, reads it back and crops a
 * region at the bottom-left corner. The crop is saved as a PNG under persistentDataPath. Outside
 * the editor, that PNG is offered to other Android apps through an ACTION_SEND chooser, together
 * with the text and subject.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;

public class ShareController : MonoBehaviour {
	public static ShareController instance;
	public Camera screenshotCam;
	public GameObject goToCopy;
	public Transform copiedParent;

	string textForSharing;
	byte[] imgBytes;
	private string subjectTitle= "Space Transfer";
	
	void Awake () {
		instance = this;
	}
	
	
	void Start () {
	}

	public void ShareScore () {
		textForSharing = string.Format("I just scored {0} playing Space Transfer! #SpaceTransfer #SolmeLinGames", Prefs.GetInt(Prefs.LASTSCORE));
		StartCoroutine (TakeScreenShot ());
	}
	
	public IEnumerator TakeScreenShot () {
		GameObject go = Instantiate (goToCopy) as GameObject;
		// Sizes the parent to the camera's pixel dimensions, so the copy is laid out at the size
		// it is rendered.
		copiedParent.GetComponent<RectTransform>().sizeDelta = new Vector2(screenshotCam.pixelWidth, screenshotCam.pixelHeight);
		go.transform.SetParent (copiedParent);
		go.transform.localScale = Vector2.one;
		// Pivot and anchors at the bottom-left put the copy's origin at the texture origin, where
		// ReadPixels and the crop start counting.
		go.GetComponent<RectTransform>().pivot = new Vector2(0,0);
		go.GetComponent<RectTransform> ().anchorMin = new Vector2 (0, 0);
		go.GetComponent<RectTransform> ().anchorMax = new Vector2 (0, 0);
		go.transform.localPosition = new Vector3(0f,0f,0f);
		go.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);
		go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);


		// The clone is rendered only after this yield, at the end of the current frame.
		yield return new WaitForEndOfFrame();
		int width = screenshotCam.pixelWidth;
		int height = screenshotCam.pixelHeight;

		Texture2D screenshot = new Texture2D (width, height, TextureFormat.RGB24, false);
		RenderTexture renderTex = new RenderTexture(screenshotCam.pixelWidth, screenshotCam.pixelHeight, 24);
		// ReadPixels copies from the active render target, so the camera renders into renderTex
		// and that texture is made active first.
		screenshotCam.targetTexture = renderTex;
		screenshotCam.Render();
		RenderTexture.active=renderTex;
		screenshot.ReadPixels (new Rect(0, 0, screenshotCam.pixelWidth, screenshotCam.pixelHeight),0,0);
		screenshot.Apply(false);
		
		screenshotCam.targetTexture = null;
		RenderTexture.active = null; // added to avoid errors
		Destroy(renderTex);
		Destroy(go);

		// Both sides come from the pixel width: at 1080 the width is 367 and the height 365, read
		// from row 2 upward.
		int finalWidth = (int)(screenshotCam.pixelWidth * 0.34f);
		int finalHeight = (int)(screenshotCam.pixelWidth * 0.34f) - 2;
		Color[] pixels = screenshot.GetPixels(0,2,finalWidth,finalHeight, 0);
		Texture2D croppedScreenshot = new Texture2D(finalWidth, finalHeight, TextureFormat.RGB24, false);
		croppedScreenshot.SetPixels(0,0,finalWidth,finalHeight, pixels, 0);
		croppedScreenshot.Apply();
		
		imgBytes = croppedScreenshot.EncodeToPNG();
		Destroy(screenshot);
		Destroy(croppedScreenshot);
		// The file name has one-second resolution, so two shares within the same second write to
		// the same path.
		string destination = Path.Combine(Application.persistentDataPath,System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss")+ ".png");
		File.WriteAllBytes(destination, imgBytes);
		
		// In the editor only the PNG is written; the Android intent is built only outside it.
		if(!Application.isEditor){
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
			
			AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri"); 
			AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination); 
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), textForSharing);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subjectTitle);
			intentObject.Call<AndroidJavaObject>("setType", "image/png"); //Set type to image and png
			
			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share your score!"); 
			currentActivity.Call("startActivity", jChooser);
			
		}
	}
}
