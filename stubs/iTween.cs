// Stand-in for the iTween animation library: Hash builds the argument table and RotateBy adds a
// component that turns the object's transform by "amount" (whole turns per axis) over "time" seconds,
// after "delay" seconds, on scaled time; "looptype" "loop" repeats it forever. A new RotateBy ends
// the one running on the same object. Keys are matched without regard to case; the easing is always
// linear. iTweenPath only holds a path's nodes.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 amount;
    float time, delay, elapsed, done;
    bool loop;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void RotateBy(GameObject target, Hashtable args)
    {
        object amount = Get(args, "amount"), time = Get(args, "time"), delay = Get(args, "delay");
        Vector3 turns = amount is Vector3 v ? v : Vector3.zero;
        float seconds = time != null ? System.Convert.ToSingle(time) : 1f;
        float wait = delay != null ? System.Convert.ToSingle(delay) : 0f;
        bool loop = string.Equals(Get(args, "looptype") as string, "loop", System.StringComparison.OrdinalIgnoreCase);
        foreach (iTween running in target.GetComponents<iTween>()) Destroy(running);
        if (seconds <= 0 && wait <= 0)
        {
            target.transform.Rotate(turns * 360);
            return;
        }
        iTween tween = target.AddComponent<iTween>();
        tween.amount = turns * 360;
        tween.time = seconds;
        tween.delay = wait;
        tween.loop = loop && seconds > 0;
    }

    static object Get(Hashtable args, string key)
    {
        foreach (DictionaryEntry entry in args)
            if (string.Equals(entry.Key as string, key, System.StringComparison.OrdinalIgnoreCase)) return entry.Value;
        return null;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        float progress = time > 0 ? (elapsed - delay) / time : 1;
        if (!loop && progress > 1) progress = 1;
        transform.Rotate(amount * (progress - done));
        done = progress;
        if (!loop && progress >= 1) Destroy(this);
    }
}

public class iTweenPath : MonoBehaviour
{
    public List<Vector3> nodes = new List<Vector3>();
}
