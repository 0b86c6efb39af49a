// Stand-in for the DOTween tweening library: tweens of floats, alpha, scale, rotation and paths that
// really run on scaled time. The engine's frame loop calls DOTween.Step(deltaTime) once per frame and
// DOTween.Clear() on reset. A tween starts on the first Step after it was made, so the settings chained
// on it apply; a tween whose target was destroyed or whose getter/setter throws is dropped silently.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    // Only the namespace is used by the callers.
    public class PathOptions { }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Unset, Linear, InBack }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Full3D }
    public enum RotateMode { WorldAxisAdd }
    public enum LoopType { Restart, Yoyo }

    public class TweenParams
    {
        internal AnimationCurve curve;

        public TweenParams SetEase(AnimationCurve curve) { this.curve = curve; return this; }
    }

    public class Tween
    {
        // Called once when the tween starts (after its delay): reads the start values, may set
        // length, and returns what shows the tween at an eased progress (0 = start, 1 = end).
        internal System.Func<System.Action<float>> begin;
        internal System.Action<float> show;
        internal float length;              // distance covered, for SetSpeedBased
        internal Object target;
        internal bool hasTarget;

        internal float duration, delay;
        internal Ease ease = Ease.Unset;
        internal AnimationCurve curve;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool speedBased, from;
        internal TweenCallback onComplete;

        internal bool killed, completed;
        float waited, position;
        int loopsDone;

        internal bool TargetGone => hasTarget && target == null;

        internal void Start()
        {
            show = begin();
            if (speedBased) duration = duration > 0 ? length / duration : 0;
        }

        // Moves the tween on by dt seconds; returns true when it has just finished.
        internal bool Advance(float dt)
        {
            if (show == null)
            {
                waited += dt;
                if (waited < delay) return false;
                dt = waited - delay;
                Start();
            }
            position += dt;
            if (duration <= 0) return Finish();
            while (position >= duration)
            {
                if (loops > 0 && loopsDone + 1 >= loops) return Finish();
                loopsDone++;
                position -= duration;
            }
            Show(position / duration, loopsDone);
            return false;
        }

        internal bool Finish()
        {
            Show(1, loops > 0 ? loops - 1 : loopsDone);
            killed = completed = true;
            return true;
        }

        void Show(float t, int loop)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
            float e = curve != null ? curve.Evaluate(t) : Eval(ease, t);
            show(from ? 1 - e : e);
        }

        internal float Elapsed(bool includeLoops)
        {
            if (completed) return 1;
            if (show == null || duration <= 0) return 0;
            float inLoop = Mathf.Clamp01(position / duration);
            if (includeLoops && loops > 1) return Mathf.Clamp01((loopsDone + inLoop) / loops);
            return inLoop;
        }

        static float Eval(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InBack: return t * t * (2.70158f * t - 1.70158f);
                default: return -t * (t - 2); // Unset: DOTween's default, an out-quad
            }
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Add(Object target, System.Func<System.Action<float>> begin, float duration)
        {
            var t = new Tweener { target = target, hasTarget = target is object, begin = begin, duration = duration };
            tweens.Add(t);
            return t;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            Tweener t = null;
            t = Add(null, () =>
            {
                float start = getter();
                t.length = System.MathF.Abs(endValue - start);
                return p => setter(start + (endValue - start) * p);
            }, duration);
            return t;
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return To(() => getter().a, a => { Color c = getter(); c.a = a; setter(c); }, endValue, duration);
        }

        // Advances every live tween by the scaled frame time; tweens made during this call wait
        // for the next one.
        internal static void Step(float deltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed) continue;
                if (t.TargetGone) { t.killed = true; continue; }
                bool done;
                try { done = t.Advance(deltaTime); }
                catch { t.killed = true; continue; }
                if (done && t.onComplete != null)
                {
                    // Like the engine with a script's message: the error is recorded and the loop goes on.
                    try { t.onComplete(); }
                    catch (System.Exception e)
                    {
                        Engine.Errors.Add(e);
                        System.Console.Error.WriteLine("[error] OnComplete: " + e);
                    }
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static void Clear()
        {
            foreach (Tween t in tweens) t.killed = true;
            tweens.Clear();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) { t.ease = ease; t.curve = null; }
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween
        {
            if (t != null) t.curve = curve;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null) t.delay = delay;
            return t;
        }

        // loops = -1 repeats forever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null) { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; }
            return t;
        }

        public static T SetAs<T>(this T t, TweenParams p) where T : Tween
        {
            if (t != null && p?.curve != null) t.curve = p.curve;
            return t;
        }

        // The duration argument becomes units per second.
        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            if (t != null) t.speedBased = true;
            return t;
        }

        // Tweens from the end value to the value at the start.
        public static T From<T>(this T t) where T : Tween
        {
            if (t != null) t.from = true;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        // Stops the tween; with complete it first jumps to the end. OnComplete is not called.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            if (complete && !t.TargetGone)
            {
                try
                {
                    if (t.show == null) t.Start();
                    t.Finish();
                }
                catch { }
            }
            t.killed = true;
        }

        // The share of the duration done, without the delay, 0..1.
        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            return t == null ? 0 : t.Elapsed(includeLoops);
        }
    }

    public static class ShortcutExtensions
    {
        // Moves transform.position from where it is at the start through all the waypoints, at
        // constant speed along the path; resolution is the number of samples per curved segment.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            Tweener t = null;
            t = DOTween.Add(target, () =>
            {
                var points = new List<Vector3> { target.position };
                points.AddRange(path);
                List<Vector3> line = pathType == PathType.CatmullRom ? CatmullRom(points, System.Math.Max(1, resolution)) : points;
                var at = new float[line.Count];
                for (int i = 1; i < line.Count; i++) at[i] = at[i - 1] + (line[i] - line[i - 1]).magnitude;
                t.length = at[line.Count - 1];
                return p =>
                {
                    float d = Mathf.Clamp01(p) * t.length;
                    int i = 1;
                    while (i < line.Count - 1 && at[i] < d) i++;
                    if (i >= line.Count) { target.position = line[0]; return; }
                    float seg = at[i] - at[i - 1];
                    float f = seg > 0 ? (d - at[i - 1]) / seg : 1;
                    target.position = line[i - 1] + (line[i] - line[i - 1]) * Mathf.Clamp01(f);
                };
            }, duration);
            return t;
        }

        static List<Vector3> CatmullRom(List<Vector3> p, int resolution)
        {
            var line = new List<Vector3> { p[0] };
            for (int i = 0; i < p.Count - 1; i++)
            {
                Vector3 p0 = i > 0 ? p[i - 1] : p[0] * 2 - p[1];
                Vector3 p1 = p[i], p2 = p[i + 1];
                Vector3 p3 = i + 2 < p.Count ? p[i + 2] : p2 * 2 - p1;
                for (int j = 1; j <= resolution; j++)
                {
                    float s = (float)j / resolution, s2 = s * s, s3 = s2 * s;
                    line.Add((p1 * 2 + (p2 - p0) * s + (p0 * 2 - p1 * 5 + p2 * 4 - p3) * s2 + (p1 * 3 - p0 - p2 * 3 + p3) * s3) * 0.5f);
                }
            }
            return line;
        }

        // Uniform scale to endValue.
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Tweener t = null;
            t = DOTween.Add(target, () =>
            {
                Vector3 start = target.localScale, end = new Vector3(endValue, endValue, endValue);
                t.length = (end - start).magnitude;
                return p => target.localScale = start + (end - start) * p;
            }, duration);
            return t;
        }

        // Adds endValue to the rotation over the duration (the game only asks for RotateMode.WorldAxisAdd).
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            Tweener t = null;
            t = DOTween.Add(target, () =>
            {
                Quaternion startRotation = target.rotation;
                t.length = endValue.magnitude;
                return p => target.rotation = Quaternion.Euler(endValue * p) * startRotation;
            }, duration);
            return t;
        }

        // Swings the scale around its start by punch, vibrato times, the backward swings scaled by
        // elasticity, fading out so that it ends on the start scale.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Tweener t = null;
            t = DOTween.Add(target, () =>
            {
                Vector3 start = target.localScale;
                t.length = punch.magnitude;
                return p =>
                {
                    float wave = System.MathF.Sin(p * System.MathF.PI * 2 * System.Math.Max(1, vibrato));
                    if (wave < 0) wave *= elasticity;
                    target.localScale = start + punch * (wave * (1 - Mathf.Clamp01(p)));
                };
            }, duration);
            return t;
        }
    }
}
