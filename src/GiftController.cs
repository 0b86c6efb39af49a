/*
 * Schedules a recurring gem gift. The next-gift time is kept in Prefs as a string. It is compared
 * with the clock to report whether a gift is available and how long remains, and it is pushed
 * forward each time a gift is opened. The length of each wait is picked from giftIntervals by how
 * many gifts have been opened so far.
 */
using UnityEngine;

public class GiftController : MonoBehaviour {

    private const int GIFT_GEM_AMOUNT = 50;

    public static GiftController instance;

    public int[] giftIntervals;

    void Awake (){
		if(instance == null){
			instance = this;

			DontDestroyOnLoad(this.gameObject);
		} else {
			Destroy(this.gameObject);
		}
		CheckFirstLaunch();
	}

    void CheckFirstLaunch() {
		// An empty stored date means no gift has been scheduled yet, so the first wait starts
		// counting from now.
		if(Prefs.GetString("NextGiftDate").Length < 1){
			SetNextGiftDate();
		}
	}

	void SetNextGiftDate() {
		// The opened-gift count indexes giftIntervals, clamped so counts past the end reuse the
		// last entry; e.g. intervals {10, 60, 240} with 5 gifts opened gives a 240-minute wait.
		int giftMinutesInterval = giftIntervals[Mathf.Clamp(Prefs.GetInt("GiftsOpened"), 0, giftIntervals.Length-1)];
        System.DateTime nextDate = System.DateTime.Now.AddMinutes(giftMinutesInterval);
        Prefs.SetString("NextGiftDate", nextDate.ToString());
	}

    public void OpenGift() {
        UIController.instance.ShowCanvas("UIGiftReward");
        GameController.instance.AddGems(GIFT_GEM_AMOUNT);
        Prefs.AddInt("GiftsOpened", 1);
        SetNextGiftDate();
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("GiftOpened");
    }

    public bool IsGiftAvailable() {
        System.DateTime giftDate = System.DateTime.Parse(Prefs.GetString("NextGiftDate"));
        if(System.DateTime.Now > giftDate) {
            return true;
        }
        return false;
    }

    public System.TimeSpan GetTimeToGift() {
        System.DateTime giftDate = System.DateTime.Parse(Prefs.GetString("NextGiftDate"));
        System.TimeSpan timeToGift = giftDate - System.DateTime.Now;
        return timeToGift;
    }

    public string GetFormattedTimeToGift() {
        System.DateTime giftDate = System.DateTime.Parse(Prefs.GetString("NextGiftDate"));
        System.TimeSpan timeToGift = giftDate - System.DateTime.Now;
        int hours = timeToGift.Hours;
        // Minutes are bumped by one and capped at 59 so a partial minute still shows, e.g. 0h 4m
        // 10s left reads "0H 5M"; Hours is only the hour component of the span, not its total
        // hours.
        int minutes = Mathf.Clamp(timeToGift.Minutes+1, 0, 59);
        string time = string.Format("{0}H {1}M\nLEFT", hours, minutes);
        return time;
    }
}
