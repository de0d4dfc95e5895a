// Small working replacement for DOTween: tweens of a transform's position (straight or along a
// path), its scale, a Graphic's color and any float/Rect value, with delay, loops (Restart, Yoyo),
// unscaled update and callbacks; eases are DOTween's default (OutQuad) or Linear. Tweens advance
// once a frame on Engine.Updated and read their start values when they start (after the delay); Engine.Resetting
// drops them all. As in DOTween's safe mode, a tween whose target object was destroyed is killed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// Only Linear is defined here, while DOTween's Ease has many more values; as in DOTween, a
    /// tween with no ease set uses OutQuad.
    /// </summary>
    public enum Ease { Linear }

    public class Tween
    {
        internal object target;
        internal float duration, delay, time;
        internal int loops = 1, done;
        internal LoopType loopType;
        internal bool unscaled, paused, started, killed, linear;
        internal Action start, onPlay, onStepComplete, onComplete;
        internal Action<float> apply;
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Engine.Updated += Update;
            Engine.Resetting += () => { foreach (var t in tweens) t.killed = true; tweens.Clear(); };
        }

        static Tweener Add(object target, float duration, Action start, Action<float> apply)
        {
            var t = new Tweener { target = target, duration = duration, start = start, apply = apply };
            tweens.Add(t);
            return t;
        }

        static float L(float a, float b, float p) => a + (b - a) * p;

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            float a = 0;
            return Add(null, duration, () => a = getter(), p => setter(L(a, endValue, p)));
        }

        public static Tweener To(Func<Rect> getter, Action<Rect> setter, Rect endValue, float duration)
        {
            Rect a = default, b = endValue;
            return Add(null, duration, () => a = getter(),
                p => setter(new Rect(L(a.x, b.x, p), L(a.y, b.y, p), L(a.width, b.width, p), L(a.height, b.height, p))));
        }

        public static Tweener To(Action<float> setter, float startValue, float endValue, float duration) =>
            Add(null, duration, null, p => setter(L(startValue, endValue, p)));

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 a = default;
            return Add(t, duration, () => a = t.position, p => t.position = a + (endValue - a) * p);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            Vector3 a = default, b = new Vector3(endValue, endValue, endValue);
            return Add(t, duration, () => a = t.localScale, p => t.localScale = a + (b - a) * p);
        }

        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
        {
            Color a = default, b = endValue;
            return Add(g, duration, () => a = g.color,
                p => g.color = new Color(L(a.r, b.r, p), L(a.g, b.g, p), L(a.b, b.b, p), L(a.a, b.a, p)));
        }

        // Like DOTween, the path starts at the transform's position when the tween starts, then
        // runs through the waypoints at constant speed.
        public static Tweener DOPath(this Transform t, Vector3[] waypoints, float duration)
        {
            var pts = new Vector3[waypoints.Length + 1];
            var acc = new float[pts.Length];
            Array.Copy(waypoints, 0, pts, 1, waypoints.Length);
            return Add(t, duration, () =>
            {
                pts[0] = t.position;
                for (int i = 1; i < pts.Length; i++) acc[i] = acc[i - 1] + (pts[i] - pts[i - 1]).magnitude;
            }, p =>
            {
                float d = p * acc[acc.Length - 1];
                int i = 1;
                while (i < pts.Length - 1 && acc[i] < d) i++;
                if (i >= pts.Length) { t.position = pts[0]; return; }
                float seg = acc[i] - acc[i - 1];
                t.position = pts[i - 1] + (pts[i] - pts[i - 1]) * (seg > 0 ? (d - acc[i - 1]) / seg : 1f);
            });
        }

        // The tweens whose target is this component, its transform or its game object.
        static List<Tween> Of(Component c) =>
            tweens.FindAll(t => t.target == (object)c || t.target == (object)c.transform || t.target == (object)c.gameObject);

        /// <summary>
        /// Also kills tweens whose target is the component's transform or game object, while
        /// DOTween's DOKill kills only tweens whose target or id is the component itself; it also
        /// has no complete argument.
        /// </summary>
        public static int DOKill(this Component c) { var l = Of(c); l.ForEach(t => t.Kill()); return l.Count; }
        public static int DOPause(this Component c) { var l = Of(c); l.ForEach(t => t.paused = true); return l.Count; }
        public static int DOPlay(this Component c) { var l = Of(c); l.ForEach(t => t.paused = false); return l.Count; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.linear = ease == Ease.Linear; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T OnPlay<T>(this T t, Action action) where T : Tween { t.onPlay = action; return t; }
        public static T OnStepComplete<T>(this T t, Action action) where T : Tween { t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, Action action) where T : Tween { t.onComplete = action; return t; }

        // These accept a null tween, which they leave alone.
        public static void Kill(this Tween t)
        {
            if (t == null) return;
            t.killed = true;
            tweens.Remove(t);
        }

        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.paused = true; return t; }
        public static T Play<T>(this T t) where T : Tween { if (t != null) t.paused = false; return t; }
        public static int Loops(this Tween t) => t == null ? 0 : t.loops;

        static float At(Tween t, float f)
        {
            f = t.loopType == LoopType.Yoyo && t.done % 2 == 1 ? 1 - f : f;
            return t.linear ? f : f * (2 - f);
        }

        static void Update()
        {
            foreach (var t in tweens.ToArray())
                try { Step(t); }
                catch (Exception e) { Debug.LogException(e); t.Kill(); }
        }

        // As in DOTween's safe mode, an exception in a callback is logged and kills that tween.
        static void Step(Tween t)
        {
            if (t.killed || t.paused) return;
            if (t.target is UnityEngine.Object o && !o) { t.Kill(); return; }
            float dt = t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            if (!t.started)
            {
                if (t.delay > dt) { t.delay -= dt; return; }
                dt -= t.delay;
                t.started = true;
                t.start?.Invoke();
                t.onPlay?.Invoke();
                if (t.killed) return;
            }
            t.time += dt;
            while (t.time >= t.duration)
            {
                t.time -= t.duration;
                t.apply(At(t, 1));
                t.done++;
                t.onStepComplete?.Invoke();
                if (t.killed) break;
                if (t.loops >= 0 && t.done >= t.loops)
                {
                    t.Kill();
                    t.onComplete?.Invoke();
                    break;
                }
                if (t.duration <= 0) break;
            }
            if (!t.killed) t.apply(At(t, t.duration > 0 ? t.time / t.duration : 1));
        }
    }
}
