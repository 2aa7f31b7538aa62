// Stand-in for DOTween's tweens and sequences: timed changes driven each frame by the engine's clock.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// No Incremental loop type, unlike DOTween.
    /// </summary>
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// Only four eases, where DOTween has many more.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad, InOutQuad }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Full3D }
    public enum RotateMode { Fast }
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);
    public delegate void DOSetter<in T>(T value);

    public abstract class Tween
    {
        internal object id, target;
        internal float delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, nested, started, complete, active = true;
        internal TweenCallback onComplete;

        internal abstract float Duration { get; }
        internal float FullDuration => loops < 0 ? float.PositiveInfinity : delay + Duration * loops;
        internal abstract void Startup();
        // Puts the target where it is after time pos of one loop.
        internal abstract void Apply(float pos, bool callbacks);

        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        // Puts the tween at time t since it was started (delay included); nested callbacks only when asked.
        internal void Goto(float t, bool callbacks)
        {
            if (complete || t < delay || TargetGone) return;
            if (!started) { started = true; Startup(); }
            float local = t - delay, d = Duration, pos;
            int loop;
            bool end = loops >= 0 && local >= d * loops - 1e-5f;
            if (end) { loop = loops - 1; pos = d; }
            else { loop = d > 0 ? (int)(local / d) : 0; pos = local - loop * d; }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) pos = d - pos;
            Apply(pos, callbacks);
            if (!end) return;
            complete = true;
            if (!nested || callbacks) onComplete?.Invoke();
        }

        internal void Tick(float dt)
        {
            elapsed += dt;
            Goto(elapsed, true);
            if (complete || TargetGone) active = false;
        }

        internal void Complete(bool callbacks)
        {
            if (loops < 0) return;
            Goto(FullDuration, callbacks);
            active = false;
        }

        public bool IsPlaying() => active && !complete;

        public CustomYieldInstruction WaitForCompletion() => new WaitForTween(this);

        class WaitForTween : CustomYieldInstruction
        {
            readonly Tween tween;
            public WaitForTween(Tween tween) { this.tween = tween; }
            public override bool keepWaiting => tween.active && !tween.complete && !tween.TargetGone;
        }
    }

    public class Tweener : Tween
    {
        readonly float duration;
        internal Action startup;
        internal Action<float> apply;
        internal TweenCallback<int> onWaypointChange;

        internal Tweener(object target, float duration) { this.target = target; this.duration = duration; DOTween.Add(this); }

        internal override float Duration => duration;
        internal override void Startup() => startup?.Invoke();

        internal override void Apply(float pos, bool callbacks)
        {
            float f = duration > 0 ? pos / duration : 1f;
            switch (ease)
            {
                case Ease.InQuad: f *= f; break;
                case Ease.OutQuad: f = f * (2f - f); break;
                case Ease.InOutQuad: f = f < 0.5f ? 2f * f * f : 1f - 2f * (1f - f) * (1f - f); break;
            }
            apply(f);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> children = new List<(float, Tween)>();
        readonly List<(float at, TweenCallback callback)> callbacks = new List<(float, TweenCallback)>();
        float minEnd, lastInsert, lastPos = -1f;

        internal Sequence() { DOTween.Add(this); }

        internal override float Duration => children.Select(c => c.at + c.tween.FullDuration).Append(minEnd).Max();
        internal override void Startup() { }

        /// <summary>
        /// The sequence's own ease is never read, so SetEase on a Sequence has no effect here;
        /// DOTween eases the whole timeline.
        /// </summary>
        internal override void Apply(float pos, bool fire)
        {
            if (pos < lastPos)
            {
                lastPos = -1f;
                foreach (var c in children) c.tween.complete = false;
            }
            foreach (var c in children) if (pos >= c.at) c.tween.Goto(pos - c.at, fire);
            if (fire)
                foreach (var c in callbacks.ToList()) if (c.at > lastPos && c.at <= pos) c.callback();
            lastPos = pos;
        }

        Sequence Add(float at, Tween t)
        {
            DOTween.tweens.Remove(t);
            t.nested = true;
            children.Add((at, t));
            lastInsert = at;
            return this;
        }

        public Sequence Append(Tween t) => Add(Duration, t);
        public Sequence Join(Tween t) => Add(lastInsert, t);
        public Sequence Insert(float atPosition, Tween t) => Add(atPosition, t);
        public Sequence AppendInterval(float interval) { minEnd = Duration + interval; return this; }
        public Sequence AppendCallback(TweenCallback callback) { callbacks.Add((Duration, callback)); return this; }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tweener { t.onWaypointChange = action; return t; }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static TweenRunner runner;

        internal static void Add(Tween t)
        {
            if (runner == null)
            {
                if (!(runner is null)) tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            tweens.Add(t);
        }

        internal static void Tick()
        {
            foreach (Tween t in tweens.ToList()) if (t.active) t.Tick(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            tweens.RemoveAll(t => !t.active);
        }

        static List<Tween> Matching(object targetOrId) => tweens.Where(t => t.active && (Equals(t.id, targetOrId) || Equals(t.target, targetOrId))).ToList();

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            new Tweener(null, duration) { apply = f => setter(startValue + (endValue - startValue) * f) };

        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            var list = Matching(targetOrId);
            foreach (Tween t in list) t.Complete(withCallbacks);
            return list.Count;
        }

        public static int CompleteAll(bool withCallbacks = false)
        {
            var list = tweens.Where(t => t.active).ToList();
            foreach (Tween t in list) t.Complete(withCallbacks);
            return list.Count;
        }

        /// <summary>
        /// Internal and without DOTween's complete flag; it is reached through DOKill.
        /// </summary>
        internal static int Kill(object targetOrId)
        {
            var list = Matching(targetOrId);
            foreach (Tween t in list) t.active = false;
            return list.Count;
        }

        public static bool IsTweening(object targetOrId) => Matching(targetOrId).Count > 0;
    }

    // Lives on a hidden object that survives scene loads and advances every tween once a frame.
    internal class TweenRunner : MonoBehaviour
    {
        void Update() => DOTween.Tick();
    }
}
