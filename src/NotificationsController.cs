/*
 * Schedules local notifications through ELANNotification while the app is paused and cancels them
 * when it resumes. For each entry in timesInMinutes, SendNotification builds one silent,
 * non-repeating notification. Each uses a random message from notificationTexts and is delayed by
 * that many minutes. When sendTestNotification is set, a two-minute test notification with the
 * fixed ID 923 is added, and RemoveNotifications cancels that ID before clearing the rest.
 */
using UnityEngine;

public class NotificationsController : MonoBehaviour {
	public static NotificationsController instance;
	public string[] notificationTexts;
	public int[] timesInMinutes;
	private bool sendTestNotification;
	public string notificationTitle="Space Transfer";
	private string testNotificationText = "Test Notification";

	void Awake () {
		instance = this;
	}

	void Start () {

	}

	/// <summary>
	/// Called with true when the app goes to the background and false when it returns, so reminders
	/// are queued on leaving and cleared on coming back.
	/// </summary>
	void OnApplicationPause (bool paused) {
		if (paused)
			SendAllNotifications ();
		else
			RemoveNotifications ();
	}

	public string GetRandomNotificationText () {
		// The int overload of Random.Range excludes its upper bound, so i lies in 0..Length-1;
		// notificationTexts needs at least one entry.
		int i = Random.Range (0, notificationTexts.Length);
		return notificationTexts [i];
	}

	public void SendAllNotifications () {
		for (var i = 0; i < timesInMinutes.Length; i++) {
			SendNotification (timesInMinutes[i]);
		}
		if (sendTestNotification)
			SendTestNotification ();
	}

	void SendNotification (int delayInMinutes){
		string randomNotificationText = GetRandomNotificationText ();
		// The plugin delay is in seconds: an entry of 30 gives 1800.
		int delayInSeconds = delayInMinutes * 60;
		ELANNotification note = new ELANNotification ();
		note.fullClassName = "com.unity3d.player.UnityPlayerNativeActivity";
		note.message = randomNotificationText;
		note.title = notificationTitle;
		note.repetition = 0;
		note.delay = delayInSeconds;
		note.useSound = false;
		note.soundName = "bing";
		note.useVibration = false;
		// The minute value doubles as the ID, so equal entries in timesInMinutes give
		// notifications the same ID.
		note.ID = delayInMinutes;
		note.send ();
	}

	void SendTestNotification (){
		string testNotificationText = this.testNotificationText;
		string notificationTitle = this.testNotificationText;
		int delayInSeconds = 120;
		ELANNotification note = new ELANNotification();
		note = new ELANNotification();
		note.fullClassName = "com.unity3d.player.UnityPlayerNativeActivity";
		note.message = testNotificationText;
		note.title = "TEST NOTIFICATION!";
		note.repetition = 0;
		note.delay = delayInSeconds;
		note.useSound = false;
		note.soundName = "bing";
		note.useVibration = false;
		note.ID = 923;
		note.send();
	}

	public void RemoveNotifications () {
		ELANManager.CancelLocalNotification (923);
		ELANManager.CancelAllNotifications ();
		ELANManager.CancelRepeatingNotification ();
	}

}
