// Stand-in for the Unity engine (headless, for running the game's scripts without Unity):
// the player loop that a start or a test drives, the scripts' lifecycle, cloning, scenes,
// time, input and the application. Engine is the stand-in's own control surface, not Unity's.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation { public MonoBehaviour target; public string method; public float left, repeat; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float left)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<(System.Type, string, int), MethodInfo> methods = new Dictionary<(System.Type, string, int), MethodInfo>();
        static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static List<Component> pending;
        static string sceneToLoad;
        internal static AsyncOperation loading;

        /// <summary>What the player was shown by the stand-ins (alerts, toasts, pages, shares...).</summary>
        public static readonly List<string> Told = new List<string>();
        /// <summary>Exceptions thrown by the game's scripts; like Unity, the loop logs them and goes on.</summary>
        public static readonly List<System.Exception> Errors = new List<System.Exception>();
        public static bool QuitRequested;
        public static System.IO.TextWriter Output = System.Console.Out;

        /// <summary>Drops every object and queue and starts the clock and the prefs (kept in dataPath) anew.</summary>
        public static void Reset(string dataPath)
        {
            // The previous game quits: its scripts are disabled and everything it had is destroyed.
            foreach (MonoBehaviour mb in Behaviours().ToList()) Deactivate(mb);
            foreach (GameObject go in objects.ToList())
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear(); invokes.Clear(); coroutines.Clear(); destroyQueue.Clear(); scenes.Clear();
            resources.Clear(); contacts.Clear(); Told.Clear(); Errors.Clear();
            pending = null; sceneToLoad = null; loading = null; QuitRequested = false;
            Time.Reset();
            Input.Clear();
            DG.Tweening.DOTween.Clear();
            Social.Reset();
            GooglePlayGames.PlayGamesPlatform.Reset();
            ELANManager.Reset();
            AdNetwork.Reset();
            AppStore.Reset();
            Application.persistentDataPath = dataPath;
            System.IO.Directory.CreateDirectory(dataPath);
            PlayerPrefs.Load();
        }

        public static void Tell(string message)
        {
            Told.Add(message);
            Output.WriteLine("  >> " + message);
        }

        public static void RegisterScene(string name, System.Action build) => scenes[name] = build;
        public static void AddResource(string path, Object asset) => resources[path] = asset;

        /// <summary>Unloads the scene (all but DontDestroyOnLoad objects) and builds the named one.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects.Where(g => !g.destroyed && !g.isTemplate && g.transform.parent == null && !g.keep).ToList()) DestroyNow(go);
            Time.timeSinceLevelLoad = 0;
            Build(scenes[name]);
        }

        /// <summary>Runs a scene builder: the objects it makes get Awake and OnEnable after it is done, in creation order.</summary>
        public static void Build(System.Action build)
        {
            List<Component> outer = pending, mine = new List<Component>();
            pending = mine;
            try { build(); } finally { pending = outer; }
            foreach (Component c in mine) Activate(c);
        }

        /// <summary>A template object (a prefab): it and its children get no lifecycle calls and no frames.</summary>
        public static GameObject Prefab(string name, params System.Type[] types)
        {
            List<Component> outer = pending;
            pending = new List<Component>();
            try { return new GameObject(name, types) { template = true }; } finally { pending = outer; }
        }

        public static void Tap(float x, float y) => Input.Queue(null, new Vector3(x, y, 0));
        public static void Press(KeyCode key) => Input.Queue(key, null);
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in Behaviours().Where(b => b.awoken)) Send(mb, "OnApplicationPause", paused);
        }

        public static void Run(float seconds, float step = 1f / 30f)
        {
            for (float t = 0; t < seconds - 1e-4f && !QuitRequested; t += step) Frame(step);
        }

        public static void Frame(float dt = 1f / 30f)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            // Only Start and Update are sent each frame; FixedUpdate and LateUpdate, which Unity
            // also calls, never run here.
            foreach (MonoBehaviour mb in Behaviours().ToList())
                if (mb.live && !mb.started && !mb.destroyed) { mb.started = true; Send(mb, "Start"); }
            foreach (MonoBehaviour mb in Behaviours().ToList())
                if (mb.live && mb.started && !mb.destroyed) Send(mb, "Update");
            RunInvokes();
            foreach (Coroutine c in coroutines.ToList())
                if (!(c.waitingFor is WaitForEndOfFrame) && c.frame < Time.frameCount && coroutines.Contains(c) && (c.waitLeft -= Time.deltaTime) <= 0) Step(c);
            DG.Tweening.DOTween.Step(Time.deltaTime);
            // Trigger contacts are checked once per frame, after the tweens, not in Unity's fixed
            // physics step before Update.
            Physics2D.Contacts(contacts);
            foreach (Coroutine c in coroutines.ToList())
                if (c.waitingFor is WaitForEndOfFrame && coroutines.Contains(c)) Step(c);
            EndOfFrame();
            Input.EndFrame();
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToList())
            {
                if (!invokes.Contains(i)) continue;
                if (i.target == null) { invokes.Remove(i); continue; }
                if ((i.left -= Time.deltaTime) > 0) continue;
                if (i.repeat > 0) i.left += i.repeat; else invokes.Remove(i);
                MethodInfo m = Find(i.target.GetType(), i.method, 0);
                if (m == null) { Debug.LogError("Invoke: no method " + i.method + " on " + i.target.GetType().Name); continue; }
                Call(i.target, m);
            }
        }

        static void EndOfFrame()
        {
            for (int k = 0; k < destroyQueue.Count; k++)
                if (destroyQueue[k].left > 0) destroyQueue[k] = (destroyQueue[k].obj, destroyQueue[k].left - Time.deltaTime);
            foreach (var d in destroyQueue.Where(d => d.left <= 0).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            // An async load always takes three frames. Progress goes 0.3, then 0.6, then 0.9, and
            // at the end of that third frame the scene loads with progress 1 and isDone true. In
            // Unity the time depends on the real load.
            if (loading != null && (loading.progress = Mathf.Min(0.9f, loading.progress + 0.3f)) >= 0.9f && sceneToLoad == null)
                sceneToLoad = loading.scene;
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                if (loading != null) { loading.progress = 1; loading.isDone = true; loading = null; }
                LoadScene(name);
            }
        }

        internal static void RequestScene(string name) => sceneToLoad = name;

        // ---- objects and lifecycle ----

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed && !g.isTemplate && g.activeInHierarchy);
        internal static IEnumerable<MonoBehaviour> Behaviours()
        {
            objects.RemoveAll(g => g.destroyed);
            return objects.Where(g => !g.isTemplate).SelectMany(g => g.components).OfType<MonoBehaviour>();
        }

        internal static Component Attach(GameObject go, System.Type type, bool fillDefaults)
        {
            Component c = (Component)System.Activator.CreateInstance(type);
            c.owner = go;
            go.components.Add(c);
            if (fillDefaults) FillSerializedDefaults(c);
            if (pending != null) pending.Add(c); else Activate(c);
            return c;
        }

        // Unity's serializer gives every serialized list, array and string an empty value.
        static void FillSerializedDefaults(Component c)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                if (f.FieldType == typeof(string)) f.SetValue(c, "");
                else if (f.FieldType.IsArray) f.SetValue(c, System.Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, System.Activator.CreateInstance(f.FieldType));
            }
        }

        static readonly Dictionary<System.Type, List<FieldInfo>> fieldCache = new Dictionary<System.Type, List<FieldInfo>>();
        static List<FieldInfo> SerializedFields(System.Type type)
        {
            if (fieldCache.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            for (System.Type t = type; t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(System.NonSerializedAttribute), false) || f.IsInitOnly || typeof(System.Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool engineOwn = t.Assembly == typeof(Engine).Assembly;
                    if (engineOwn || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
                }
            return fieldCache[type] = list;
        }

        static void Activate(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed || !mb.gameObject.activeInHierarchy || mb.gameObject.isTemplate) return;
            if (pending != null && pending.Contains(c)) return;
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.live && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.live = true; Send(mb, "OnEnable"); }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            if (!mb.live) return;
            mb.live = false;
            coroutines.RemoveAll(c => c.owner == mb);
            Send(mb, "OnDisable");
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (Transform t in go.transform.Subtree().ToList())
                foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                    if (nowActive) Activate(mb); else Deactivate(mb);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb)) return;
            // Disabling a script here also drops its coroutines through Deactivate, while in Unity
            // a script that is only disabled keeps its coroutines running.
            if (b.enabled) Activate(mb); else Deactivate(mb);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj != null) destroyQueue.Add((obj, t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.Subtree().Reverse().ToList())
                {
                    foreach (Component c in t.gameObject.components.ToList())
                    {
                        if (c is MonoBehaviour mb) Deactivate(mb);
                        c.destroyed = true;
                    }
                    t.gameObject.destroyed = true;
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb) Deactivate(mb);
                c.destroyed = true;
                c.owner.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        /// <summary>Instantiate: clones the whole hierarchy, copies the serialized fields and points references inside it at the copy.</summary>
        internal static T Clone<T>(T original, System.Action<Transform> place) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new System.ArgumentException("Instantiate: not a game object or component: " + original);
            var map = new Dictionary<Object, Object>();
            GameObject copy = null;
            Build(() =>
            {
                copy = CloneTree(source, null, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.Where(p => p.Key is Component).ToList())
                    foreach (FieldInfo f in SerializedFields(pair.Key.GetType()))
                        f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                place?.Invoke(copy.transform);
            });
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : null)
            { active = src.active, tag = src.tag, layer = src.layer };
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Component c in src.components.Where(c => !(c is Transform))) map[c] = Attach(go, c.GetType(), false);
            foreach (Transform child in src.transform.children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (value is System.Array a)
            {
                System.Array copy = System.Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList l && value.GetType().IsGenericType)
            {
                IList copy = (IList)System.Activator.CreateInstance(value.GetType());
                foreach (object e in l) copy.Add(Remap(e, map));
                return copy;
            }
            // Other values are passed on as the same reference, so an instance of a plain
            // serializable class is shared between the original and the clone; Unity's Instantiate
            // gives the clone its own copy.
            return value;
        }

        // ---- messages, invokes, coroutines ----

        internal static MethodInfo Find(System.Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out var m)) return m;
            for (System.Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[(type, name, args)] = m;
        }

        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo m = Find(mb.GetType(), message, args.Length);
            if (m != null) Call(mb, m, args);
        }

        static void Call(MonoBehaviour mb, MethodInfo m, params object[] args)
        {
            try
            {
                if (m.Invoke(mb, args) is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException);
                System.Console.Error.WriteLine("[error] " + mb.GetType().Name + "." + m.Name + ": " + e.InnerException);
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
            => invokes.Add(new Invocation { target = target, method = method, left = time, repeat = repeat });

        internal static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (System.Exception e)
            {
                Errors.Add(e);
                System.Console.Error.WriteLine("[error] coroutine of " + c.owner.GetType().Name + ": " + e);
                more = false;
            }
            if (!more) { coroutines.Remove(c); return; }
            c.waitingFor = c.routine.Current;
            c.frame = Time.frameCount;
            // Any yielded value other than WaitForSeconds and WaitForEndOfFrame, such as an
            // AsyncOperation or another IEnumerator, resumes on the next frame; Unity waits for
            // those to finish.
            c.waitLeft = c.waitingFor is WaitForSeconds w ? w.seconds : 0;
        }

        internal static IEnumerable<Collider2D> Colliders()
            => LiveObjects().SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.enabled);

        internal static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                if (mb.live) Send(mb, message, arg);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;

        internal static void Reset() { deltaTime = time = timeSinceLevelLoad = 0; frameCount = 0; timeScale = 1; }
        internal static void Advance(float dt)
        {
            deltaTime = dt * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
            frameCount++;
        }
    }

    public enum KeyCode { None, Escape }

    /// <summary>Input fed by the start or a test: a key press or a tap lasts one frame.</summary>
    public static class Input
    {
        static KeyCode? queuedKey, key;
        static Vector3? queuedTap, tap;
        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// A second key or tap queued before the next frame replaces the first, so at most one key
        /// and one tap are seen per frame; Unity reports every key pressed in a frame.
        /// </summary>
        internal static void Queue(KeyCode? k, Vector3? t) { if (k != null) queuedKey = k; if (t != null) queuedTap = t; }
        internal static void Clear() { queuedKey = key = null; queuedTap = tap = null; }
        internal static void BeginFrame()
        {
            key = queuedKey; tap = queuedTap; queuedKey = null; queuedTap = null;
            if (tap != null) mousePosition = tap.Value;
        }
        internal static void EndFrame() { key = null; tap = null; }

        public static bool GetKeyDown(KeyCode k) => key == k;
        public static bool GetMouseButtonDown(int button) => button == 0 && tap != null;
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = ".";
        public static bool isEditor => false;

        public static void LoadLevel(string name) => Engine.RequestScene(name);
        public static AsyncOperation LoadLevelAsync(string name) => Engine.loading = new AsyncOperation { scene = name };
        /// <summary>
        /// No page opens; the address is only recorded in Told and printed.
        /// </summary>
        public static void OpenURL(string url) => Engine.Tell("Opened " + url);
        /// <summary>
        /// Quit only sets a flag that ends Run and records the event. Unlike in Unity, no
        /// OnApplicationQuit is sent, and Frame can still be called afterwards.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; Engine.Tell("The game quits"); }
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.resources.TryGetValue(path, out var o) ? o : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public static class Debug
    {
        /// <summary>
        /// Log and LogWarning print only when the GAME_LOG environment variable is set, while
        /// LogError always prints; Unity's console shows all three.
        /// </summary>
        public static bool enabled = System.Environment.GetEnvironmentVariable("GAME_LOG") != null;
        public static void Log(object message) { if (enabled) System.Console.Error.WriteLine(message); }
        public static void LogWarning(object message) => Log("warning: " + message);
        public static void LogError(object message) => System.Console.Error.WriteLine("error: " + message);
    }

    /// <summary>Kept in a file under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string File => System.IO.Path.Combine(Application.persistentDataPath, "prefs.json");

        internal static void Load()
        {
            values = System.IO.File.Exists(File)
                ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File))
                : new Dictionary<string, string>();
        }
        public static void Save() => System.IO.File.WriteAllText(File, System.Text.Json.JsonSerializer.Serialize(values));

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// Each set writes the whole file at once, while Unity keeps changes in memory until Save
        /// is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = value.ToString(); Save(); }
        public static void SetString(string key, string value) { values[key] = value; Save(); }
    }
}
