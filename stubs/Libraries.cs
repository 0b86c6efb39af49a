// Stand-ins for the small outside libraries the scripts call: the anti-cheat preferences
// (ObscuredPrefs over PlayerPrefs), Unity's social API with a Google Play Games sign-in stand-in that
// keeps achievements and best scores, a GameAnalytics that drops its events, Everyplay pages, ELAN local
// notifications, the Android extras (alert, toast) and the Android Java bridge used to share a
// screenshot. Whatever the player would see goes through Engine.Tell.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Values go into PlayerPrefs as they are in this stub, unlike ObscuredPrefs, which stores keys
    /// and values encrypted.
    /// </summary>
    public static class ObscuredPrefs
    {
        public static int GetInt(string key) => PlayerPrefs.GetInt(key, 0);
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
        public static bool GetBool(string key) => PlayerPrefs.GetInt(key, 0) != 0;
        public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
        public static string GetString(string key) => PlayerPrefs.GetString(key, "");
        public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(System.Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string id, double progress, System.Action<bool> callback);
        void ReportScore(long score, string board, System.Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>
        /// Active stays null until something sets it, so each Social call throws until
        /// PlayGamesPlatform.Activate runs; in Unity it starts as the platform's default
        /// implementation.
        /// </summary>
        public static ISocialPlatform Active { get; set; }
        internal static void Reset() => Active = null;
        public static ILocalUser localUser => Active.localUser;
        public static void ReportProgress(string id, double progress, System.Action<bool> callback) => Active.ReportProgress(id, progress, callback);
        public static void ReportScore(long score, string board, System.Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }

    // The Android Java bridge: each object keeps the calls made on it, and describes itself by them.
    public class AndroidJavaObject
    {
        public readonly string className;
        public readonly object[] args;
        public readonly List<KeyValuePair<string, object[]>> calls = new List<KeyValuePair<string, object[]>>();

        /// <summary>
        /// No Java object exists in this stub; in Unity the constructor creates one through JNI and
        /// works only on Android.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            this.args = args;
        }

        public void Call(string method, params object[] args)
        {
            calls.Add(new KeyValuePair<string, object[]>(method, args));
            if (method == "startActivity") Engine.Tell("Share: " + string.Join(", ", args.Select(a => a?.ToString())));
        }

        // Builder calls such as setAction and putExtra answer the object itself.
        public T Call<T>(string method, params object[] args)
        {
            Call(method, args);
            return this is T self ? self : default;
        }

        /// <summary>
        /// Gives a string or object built from the class and field names instead of reading the
        /// Java static field, and default for any other type.
        /// </summary>
        public T GetStatic<T>(string field)
        {
            object value = null;
            if (typeof(T) == typeof(string)) value = className + "." + field;
            else if (typeof(T) == typeof(AndroidJavaObject)) value = new AndroidJavaObject(className + "." + field);
            return value is T result ? result : default;
        }

        // Answers an object that names the call, e.g. android.net.Uri.parse(file://...).
        public T CallStatic<T>(string method, params object[] args)
        {
            object value = new AndroidJavaObject(className + "." + method, args);
            return value is T result ? result : default;
        }

        public override string ToString()
        {
            string text = className;
            if (args.Length > 0) text += "(" + string.Join(", ", args.Select(a => a?.ToString())) + ")";
            if (calls.Count > 0) text += " {" + string.Join(", ", calls.Select(c => c.Key + " " + string.Join(" = ", c.Value.Select(a => a?.ToString())))) + "}";
            return text;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace GooglePlayGames
{
    // The sign-in service: signing in always succeeds; achievements and best scores are kept.
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();
        internal static void Reset() => Instance = new PlayGamesPlatform();

        public HashSet<string> Achievements = new HashSet<string>();
        public Dictionary<string, long> Scores = new Dictionary<string, long>();
        readonly User user = new User();

        class User : ILocalUser
        {
            public bool authenticated { get; set; }

            public void Authenticate(System.Action<bool> callback)
            {
                authenticated = true;
                Engine.Tell("Signed in");
                callback?.Invoke(true);
            }
        }

        public static void Activate() => Social.Active = Instance;

        public ILocalUser localUser => user;

        public void SignOut() => user.authenticated = false;

        public void ReportProgress(string id, double progress, System.Action<bool> callback)
        {
            // Any progress value, even 0, unlocks the achievement here; in Play Games a standard
            // achievement unlocks only at 100.
            if (user.authenticated) Achievements.Add(id);
            callback?.Invoke(user.authenticated);
        }

        public void ReportScore(long score, string board, System.Action<bool> callback)
        {
            if (user.authenticated && (!Scores.TryGetValue(board, out long best) || score > best)) Scores[board] = score;
            callback?.Invoke(user.authenticated);
        }

        public void ShowAchievementsUI()
        {
            Engine.Tell("Achievements: " + (Achievements.Count == 0 ? "none unlocked" : string.Join(", ", Achievements)));
        }

        public void ShowLeaderboardUI()
        {
            Engine.Tell("Leaderboards: " + (Scores.Count == 0 ? "no scores" : string.Join(", ", Scores.Select(s => s.Key + " " + s.Value))));
        }
    }
}

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        // Events go nowhere: there is no analytics service here.
        public static void NewDesignEvent(string eventName) { }
    }
}

public static class Everyplay
{
    public static void ShowWithPath(string path) => Engine.Tell("Everyplay opens " + path);

    public static void ShowSharingModal() => Engine.Tell("Everyplay sharing dialog opens");
}

public class ELANNotification
{
    public string fullClassName, message, title, soundName;
    public int repetition, delay, ID;   // delay in seconds
    public bool useSound, useVibration;

    public void send()
    {
        ELANManager.Scheduled[ID] = this;
        Engine.Tell("Notification in " + delay + " s: " + title + " – " + message);
    }
}

public static class ELANManager
{
    public static Dictionary<int, ELANNotification> Scheduled = new Dictionary<int, ELANNotification>();
    internal static void Reset() => Scheduled.Clear();

    public static void CancelLocalNotification(int id)
    {
        if (Scheduled.Remove(id)) Engine.Tell("Notification " + id + " cancelled");
    }

    public static void CancelAllNotifications()
    {
        if (Scheduled.Count > 0) Engine.Tell(Scheduled.Count + " notifications cancelled");
        Scheduled.Clear();
    }

    public static void CancelRepeatingNotification()
    {
        List<int> repeating = Scheduled.Where(n => n.Value.repetition > 0).Select(n => n.Key).ToList();
        foreach (int id in repeating) Scheduled.Remove(id);
        if (repeating.Count > 0) Engine.Tell(repeating.Count + " repeating notifications cancelled");
    }
}

public class UnityAndroidExtras
{
    static UnityAndroidExtras current;

    public static UnityAndroidExtras instance => current ?? (current = new UnityAndroidExtras());

    public void alert(string message, string button) => Engine.Tell("Alert: " + message + " [" + button + "]");

    public void makeToast(string message, int length) => Engine.Tell("Toast: " + message);
}
