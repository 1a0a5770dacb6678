// Stand-in for DOTween: tweens and sequences advanced on the engine's frame loop (scaled time, or
// unscaled after SetUpdate(true)). A tween takes its start value when it starts; new tweens play at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>
    /// Only seven ease values exist here, where DOTween has many more. Unset falls to the default
    /// branch, OutQuad, which is also DOTween's default ease.
    /// </summary>
    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad, InBack, OutBack }

    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;
        internal bool unscaled, started, completed, killed, paused, inSequence;
        internal Ease ease = Ease.OutQuad;
        internal float overshoot = 1.70158f;
        internal TweenCallback onStart, onComplete;
        private TaskCompletionSource<bool> _done = new TaskCompletionSource<bool>();

        public bool IsActive() => !killed && !completed;

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete && !completed) Goto(duration);
            killed = true;
            _done.TrySetResult(true);
        }

        public Task AsyncWaitForCompletion() => _done.Task;

        internal float Eased(float t)
        {
            float s = overshoot;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                default: return -t * (t - 2);
            }
        }

        /// <summary>Moves the tween to the given time of its own; returns true once it has completed.</summary>
        internal bool Goto(float time)
        {
            if (killed || completed) return completed;
            if (!started)
            {
                started = true;
                Begin();
                onStart?.Invoke();
            }
            elapsed = Math.Min(time, duration);
            Apply(duration <= 0 ? 1 : elapsed / duration);
            if (elapsed >= duration)
            {
                completed = true;
                onComplete?.Invoke();
                _done.TrySetResult(true);
            }
            return completed;
        }

        internal abstract void Begin();
        internal abstract void Apply(float t);
    }

    public sealed class Tweener : Tween
    {
        private readonly Action _begin;
        private readonly Action<float> _apply;
        internal Tweener(float duration, Action begin, Action<float> apply)
        {
            this.duration = duration;
            _begin = begin;
            _apply = apply;
            DOTween.Add(this);
        }
        internal override void Begin() => _begin();
        internal override void Apply(float t) => _apply(Eased(t));
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween, TweenCallback callback)> _items = new List<(float, Tween, TweenCallback)>();
        private readonly HashSet<int> _called = new HashSet<int>();
        private float _lastStart;

        internal Sequence() { ease = Ease.Linear; DOTween.Add(this); }

        private Sequence Put(float at, Tween t)
        {
            t.inSequence = true;
            _items.Add((at, t, null));
            duration = Math.Max(duration, at + t.duration);
            return this;
        }

        public Sequence Append(Tween t) { _lastStart = duration; return Put(duration, t); }
        public Sequence Join(Tween t) => Put(_lastStart, t);
        public Sequence Insert(float atPosition, Tween t) => Put(atPosition, t);
        public Sequence AppendInterval(float interval) { duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback)
        {
            _items.Add((duration, null, callback));
            return this;
        }

        internal override void Begin() { }

        internal override void Apply(float t)
        {
            float time = t * duration;
            for (int i = 0; i < _items.Count && !killed; i++)
            {
                var (at, tween, callback) = _items[i];
                if (time < at || (duration > 0 && time == 0 && at > 0)) continue;
                if (tween != null) tween.Goto(time - at);
                else if (_called.Add(i)) callback?.Invoke();
            }
        }
    }

    public static class DOTween
    {
        private static List<Tween> _tweens = new List<Tween>();
        internal static void Add(Tween t) => _tweens.Add(t);
        internal static void Clear() => _tweens = new List<Tween>();

        public static Sequence Sequence() => new Sequence();

        /// <summary>Called by the engine stand-in once a frame.</summary>
        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in _tweens.ToList())
            {
                if (t.inSequence || !t.IsActive() || t.paused) continue;
                t.Goto(t.elapsed + (t.unscaled ? unscaledDeltaTime : deltaTime));
            }
            _tweens.RemoveAll(t => !t.IsActive() || t.inSequence);
        }

        internal static Tweener To(float duration, Action begin, Action<float> apply) => new Tweener(duration, begin, apply);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { t.ease = ease; t.overshoot = overshoot; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T Play<T>(this T t) where T : Tween { t.paused = false; return t; }
    }

    public static class ShortcutExtensions
    {
        /// <summary>A tween from the value read when it starts to the end value, stopped from writing once the target is destroyed.</summary>
        private static Tweener To<T>(Object target, Func<T> get, Action<T> set, Func<T, T, float, T> lerp, T endValue, float duration)
        {
            T from = default;
            return DOTween.To(duration, () => from = get(), t => { if (target) set(lerp(from, endValue, t)); });
        }

        public static Tweener DOFloat(this Material mat, float endValue, string property, float duration) =>
            To(mat, () => mat.GetFloat(property), v => mat.SetFloat(property, v), (a, b, t) => a + (b - a) * t, endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            To(target, () => target.localScale, v => target.localScale = v, Vector3.LerpUnclamped, endValue, duration);
        public static Tweener DOScale(this Transform target, float endValue, float duration) => target.DOScale(Vector3.one * endValue, duration);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            To(target, () => target.position, v => target.position = v, Vector3.LerpUnclamped, endValue, duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            To(target, () => target.localPosition, v => target.localPosition = v, Vector3.LerpUnclamped, endValue, duration);

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration) =>
            To(target, () => target.rotation, v => target.rotation = v, Quaternion.SlerpUnclamped, endValue, duration);

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration) =>
            To(target, () => target.localRotation, v => target.localRotation = v, Quaternion.SlerpUnclamped, endValue, duration);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration) =>
            target.DOLocalRotateQuaternion(Quaternion.Euler(endValue), duration);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            To(target, () => target.anchoredPosition, v => target.anchoredPosition = v, Vector2.LerpUnclamped, endValue, duration);
    }
}
