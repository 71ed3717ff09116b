// Stand-in for DOTween (DG.Tweening): tweens, sequences and their settings. The real library isn't available here.
// Tweens run on UnityEngine.EngineLoop.Tick by Time.deltaTime, linearly (Ease is accepted and ignored).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear }

    public enum ScrambleMode { None }

    public abstract class Tween
    {
        public float timeScale = 1f;
        internal TweenCallback onStart, onUpdate, onComplete;
        internal object target; // a UnityEngine.Object whose destruction stops the tween silently, or null
        internal float duration, position;
        internal bool started, completed, killed, nested;

        internal bool Done => completed || killed;
        internal bool TargetGone => target is UnityEngine.Object o && o == null;
        internal abstract void Startup();
        internal abstract void Render(float pos);

        /// <summary>Moves the tween to pos (clamped to its duration): starts it first, then OnUpdate, then OnComplete at the end.</summary>
        internal void Goto(float pos)
        {
            if (Done) return;
            if (TargetGone) { killed = true; return; }
            if (!started)
            {
                started = true;
                Startup();
                if (killed) return;
                onStart?.Invoke();
            }
            position = pos >= duration - 1e-4f ? duration : pos; // rounding of summed frame times must not cost a frame
            Render(position);
            if (killed) return;
            onUpdate?.Invoke();
            if (position >= duration && !killed) { completed = true; onComplete?.Invoke(); }
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> startup;
        Action<float> apply;

        /// <summary>startup runs when the tween begins: it reads the start value and returns the setter for progress 0..1.</summary>
        internal Tweener(object target, float duration, Func<Action<float>> startup)
        {
            this.target = target; this.duration = Math.Max(duration, 0f); this.startup = startup;
            TweenManager.Add(this);
        }

        internal override void Startup()
        {
            try { apply = startup(); }
            catch (Exception e) { Stop(e); }
        }

        internal override void Render(float pos)
        {
            try { apply(duration <= 0f ? 1f : Math.Min(pos / duration, 1f)); }
            catch (Exception e) { Stop(e); }
        }

        void Stop(Exception e)
        {
            killed = true;
            Debug.LogWarning("[DOTween stand-in] tween stopped: " + e.Message);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float start, Tween tween)> items = new List<(float, Tween)>();

        internal Sequence() { TweenManager.Add(this); }

        public Sequence Append(Tween t)
        {
            t.nested = true;
            items.Add((duration, t));
            duration += t.duration;
            return this;
        }

        /// <summary>Sequences play by themselves from the next frame on; Play only returns the sequence.</summary>
        public Sequence Play() => this;

        internal override void Startup() { }

        internal override void Render(float pos)
        {
            bool end = pos >= duration;
            foreach (var (start, t) in items)
            {
                if (!end && pos < start) break;
                t.Goto(end ? float.MaxValue : pos - start);
                if (t.killed || killed) { killed = true; return; }
            }
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        public static Tweener To(Func<Vector2> getter, Action<Vector2> setter, Vector2 endValue, float duration) =>
            new Tweener(null, duration, () => { Vector2 a = getter(); return p => setter(p >= 1f ? endValue : a + (endValue - a) * p); });

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) =>
            new Tweener(null, duration, () => { Vector3 a = getter(); return p => setter(p >= 1f ? endValue : a + (endValue - a) * p); });
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
    }

    /// <summary>Runs the top-level tweens once a frame, in the order they were made.</summary>
    static class TweenManager
    {
        static readonly List<Tween> active = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween t)
        {
            if (!hooked) { hooked = true; EngineLoop.Tick += Update; }
            active.Add(t);
        }

        internal static IEnumerable<Tween> Running()
        {
            foreach (Tween t in active.ToArray())
                if (!t.nested && !t.Done) yield return t;
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in Running()) t.Goto(t.position + dt * t.timeScale);
            active.RemoveAll(t => t.nested || t.Done);
        }
    }
}
