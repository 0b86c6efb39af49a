/*
 * Signs the player in to Google Play Games and sends achievements and the high score through
 * Unity's Social API. The first instance survives scene loads. On Awake it activates the Play
 * Games platform and tries an automatic sign-in unless an earlier failed attempt stored
 * CanceledLogin as true. CheckAchievements reports each astronaut that Prefs records as unlocked
 * as a completed achievement. ReportScoreToLeaderboard sends the stored high score.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using CodeStage.AntiCheat.ObscuredTypes;

public class SocialController : MonoBehaviour {

	const string leaderboardID = "YOUR_LEADERBOARD_ID";
	
	//ACHIEVEMENTS
	const string achievementCarnivore = "YOUR_ACHIEVEMENT_CARNIVORE_ID";
	const string achievementSkully = "YOUR_ACHIEVEMENT_SKULLY_ID";
	const string achievementHouston = "YOUR_ACHIEVEMENT_HOUSTON_ID";
	const string achievementEngineer = "YOUR_ACHIEVEMENT_ENGINEER_ID";
	const string achievementGeneral = "YOUR_ACHIEVEMENT_GENERAL_ID";
	const string achievementAlien = "YOUR_ACHIEVEMENT_ALIEN_ID";
	const string achievementTuft = "YOUR_ACHIEVEMENT_TUFT_ID";
	const string achievementSlomo = "YOUR_ACHIEVEMENT_SLOMO_ID";
	const string achievementSleepy = "YOUR_ACHIEVEMENT_SLEEPY_ID";
	const string achievementRobot = "YOUR_ACHIEVEMENT_ROBOT_ID";
	const string achievementKids = "YOUR_ACHIEVEMENT_KIDS_ID";
	const string achievementClown = "YOUR_ACHIEVEMENT_CLOWN_ID";
	const string achievementFastro = "YOUR_ACHIEVEMENT_FASTRO_ID";
	const string achievementLaika = "YOUR_ACHIEVEMENT_LAIKA_ID";
	const string achievementTeleport = "YOUR_ACHIEVEMENT_TELEPORT_ID";

	public static SocialController instance;
	
	void Awake(){
		// Destroy takes effect at the end of the frame and does not stop this method, so a
		// duplicate still runs the activation and sign-in below.
		if(instance == null){
			instance = this;
			DontDestroyOnLoad (this.gameObject);
		}
		else {
			Destroy(this.gameObject);
		}
		
		// Makes Play Games the active Social platform, so the Social calls in this class go
		// through it.
		PlayGamesPlatform.Activate ();
		if (!Social.localUser.authenticated) {
			//auto login unless the player cancelled it before
			if (!ObscuredPrefs.GetBool("CanceledLogin")) {
				Auth ();
			}
		}
	}
	
	void Auth () {
		Social.localUser.Authenticate ((bool success) => {
			if (success) {
				Debug.Log ("You've logged in");
				ObscuredPrefs.SetBool("CanceledLogin", false);
			} else {
				Debug.Log ("You've failed to log in");
				ShowNativeAuthError ();
				// Any failure, including a cancel, stores true, which skips the automatic attempt
				// on later launches.
				ObscuredPrefs.SetBool("CanceledLogin", true);
			}
		});
	}
	
	void ShowNativeAuthError(){
		UnityAndroidExtras.instance.alert ("Failed to sign in to Google Play Games. Please check your network connection and try again", "OK");
	}
		
	
	public void CheckAchievements () {
		// Nothing is sent while signed out; each call reports every unlocked astronaut again, not
		// only newly unlocked ones.
		if (Social.localUser.authenticated) {
			// These names must match, in spelling and case, the names passed to
			// Prefs.UnlockAstronaut.
			if (Prefs.IsAstronautUnlocked ("carnivore")) {
				UnlockAchievement (achievementCarnivore);
			}
			if (Prefs.IsAstronautUnlocked ("skully")) {
				UnlockAchievement (achievementSkully);
			}
			if (Prefs.IsAstronautUnlocked ("houston")) {
				UnlockAchievement (achievementHouston);
			}
			if (Prefs.IsAstronautUnlocked ("engineer")) {
				UnlockAchievement (achievementEngineer);
			}
			if (Prefs.IsAstronautUnlocked ("general")) {
				UnlockAchievement (achievementGeneral);
			}
			if (Prefs.IsAstronautUnlocked ("alien")) {
				UnlockAchievement (achievementAlien);
			}
			if (Prefs.IsAstronautUnlocked ("tuft")) {
				UnlockAchievement (achievementTuft);
			}
			if (Prefs.IsAstronautUnlocked ("slomo")) {
				UnlockAchievement (achievementSlomo);
			}
			if (Prefs.IsAstronautUnlocked ("sleepy")) {
				UnlockAchievement (achievementSleepy);
			}
			if (Prefs.IsAstronautUnlocked ("robot")) {
				UnlockAchievement (achievementRobot);
			}
			if (Prefs.IsAstronautUnlocked ("kids")) {
				UnlockAchievement (achievementKids);
			}
			if (Prefs.IsAstronautUnlocked ("clown")) {
				UnlockAchievement (achievementClown);
			}
			if (Prefs.IsAstronautUnlocked ("fastro")) {
				UnlockAchievement (achievementFastro);
			}
			if (Prefs.IsAstronautUnlocked ("laika")) {
				UnlockAchievement (achievementLaika);
			}
			if (Prefs.IsAstronautUnlocked ("teleport")) {
				UnlockAchievement (achievementTeleport);
			}
		}
	}
	
	public void UnlockAchievement (string achievementID) {
		// A progress of 100 marks the achievement as complete.
		Social.ReportProgress (achievementID, 100.0d, (bool result) => {
			if (result) {
				Debug.Log ("Successfully reported achievement progress " + achievementID);
			} else {
			Debug.Log ("Failed to report achievement " + achievementID);
			}
		});
	}
	
	public void ReportScoreToLeaderboard () {
		if (Social.localUser.authenticated) {
			Debug.Log ("Reporting high score to leaderboard");
			// Sends the stored best score, not the last game's; the int widens to the long that
			// ReportScore takes.
			ReportScore (ObscuredPrefs.GetInt (Prefs.HIGHSCORE), leaderboardID);
		}
	}
	
	public void ReportScore (long score, string leaderboardID) {
		Debug.Log ("Reporting score " + score + " on leaderboard " + leaderboardID);
		Social.ReportScore (score, leaderboardID, (bool success) => {
			Debug.Log(success ? "Reported score successfully" : "Failed to report score");
			Debug.Log("Reported Score: " + score);
		});	
	}
	
	public void ShowLeaderboards () {
		Social.ShowLeaderboardUI ();
	}
	
	public void ShowAchievements () {
		Social.ShowAchievementsUI ();
	}
	
	public void LogIn () {
		// Unlike Auth, neither outcome updates CanceledLogin.
		Social.localUser.Authenticate ((bool success) => {
			if (success) {
				Debug.Log ("You've logged in");
			} else {
				Debug.Log ("You've failed to log in");
				ShowNativeAuthError ();
			}
		});
	}
	
	public void LogOut () {
		PlayGamesPlatform.Instance.SignOut ();
	}
	
}
