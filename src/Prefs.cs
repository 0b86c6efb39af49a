/*
 * Gathers the preference key strings in one place and wraps ObscuredPrefs reads and writes as
 * extension methods on string, so a key constant can be used directly, as in GEMS.AddInt(5).
 * Astronaut unlocks are stored as booleans under a key built from a fixed prefix and the
 * astronaut's name. Unlocking an astronaut also clears the BONUS_SHOP flag.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Player prefs. Uses antiCheat libraries.
/// </summary>
public static class Prefs {

	/// <summary>
	/// Each value is the stored key itself; changing one leaves data saved under the old string
	/// unread.
	/// </summary>
	public const string GEMS = "Gems";
	public const string SCORE_THIS_GAME = "Score";
	public const string SCORE_TOTAL = "ScoreTotal";
	public const string HIGHSCORE = "HighScore";
	public const string LASTSCORE = "LastScore";
	public const string GAMES_PLAYED = "GamesPlayed";

	public const string SOUND_MUTED = "SoundMuted";
	public const string MUSIC_MUTED = "MusicMuted";

	public const string TUTORIAL_COMPLETED = "ShowTutorial";
	public const string ADS_REMOVED = "AdsRemoved";
	public const string GAMES_SINCE_INTERSTITIAL_AD = "GamesSinceInterstitial";

	public const string CURRENT_VIP = "CurrentVIP";
	public const string RATED = "Rated";

	public const string HIGHSCORE_TIMES_BEATEN = "HighScoreTimesBeaten";

	public const string GIFTS_OPENED_TOTAL = "GiftsOpened";
	public const string GIFT_LAST_DATE = "LastGiftDate";
	public const string GIFT_NEXT_DATE = "NextGiftDate";
	public const string DID_CLICK_SHEEP_FRENZY = "DidClickSheepFrenzy";
	public const string NEXT_GEM_VIDEO_IAP_DATE = "NextGemVideoIAPDate";
	public const string NEXT_GEM_VIDEO_GAMEOVER_DATE = "NextGemVideoGameOverDate";

	public const string IS_EVERYPLAY_RECORDING = "IsEveryplayRecording";

	public const string BONUS_SHOP = "BonusShopVisit";

	//astronauts
	public const string ASTRONAUT_LOST_ID = "AstronautLostID";
	public const string ASTRONAUT_LOST_ID_RANDOM = "AstronautLostIDRandom";

	public const string WAS_SOUND_ENABLED = "WasSoundEnabled";
	public const string WAS_MUSIC_ENABLED = "WasMusicEnabled";

	public const string SEEN_ENGINEER = "SeenEngineer";

	public const string SHOP_OPENED = "ShopOpened";


	//generic ints and booleans
	public static int GetInt(this string name) {
		// Because the first parameter is marked this, Prefs.GetInt(KEY) and KEY.GetInt() are the
		// same call.
		return ObscuredPrefs.GetInt(name);
	}

	public static void SetInt(this string name, int value) {
		ObscuredPrefs.SetInt(name, value);
	}

	public static void AddInt(this string name, int amount) {
		// Read-modify-write: a stored 10 with amount -3 becomes 7, so negative amounts subtract.
		ObscuredPrefs.SetInt(name, ObscuredPrefs.GetInt(name) + amount);
	}

	public static bool GetBool(this string name) {
		return ObscuredPrefs.GetBool(name);
	}
	
	public static void SetBool(this string name, bool value) {
		ObscuredPrefs.SetBool(name, value);
	}

	public static string GetString(this string name) {
		return ObscuredPrefs.GetString(name);
	}
	
	public static void SetString(this string name, string value) {
		ObscuredPrefs.SetString(name, value);
	}

	public static void UnlockAstronaut(string name) {
		// The name "carnivore" gives the key "IsUnlocked_carnivore"; the name is used as is, so
		// every caller must use the same spelling and case.
		ObscuredPrefs.SetBool("IsUnlocked_" + name, true);
		BONUS_SHOP.SetBool (false);
	}

	public static bool IsAstronautUnlocked(string name) {
		if (ObscuredPrefs.GetBool ("IsUnlocked_" + name)) {
			return true;
		} else {
			return false;
		}
	}




}
