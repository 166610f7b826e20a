// Stand-in for DOTween: tweens that really move, scale and rotate transforms over time, with delay, ease,
// loops, OnComplete and sequences; run each frame by EngineHost, on scaled or (SetUpdate(true)) unscaled time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InBack,
        OutBack,
        InOutBack
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    public abstract class Tween
    {
        internal UnityEngine.Object Target;
        internal float Duration;
        internal float Delay;
        internal Ease EaseType = Ease.OutQuad;
        internal int Loops = 1;
        internal bool Unscaled;
        internal TweenCallback Completed;
        internal bool Killed;
        private float _elapsed;
        private bool _begun;

        internal virtual bool TargetGone
        {
            get { return (object)Target != null && Target == null; }
        }

        internal abstract void Begin();
        internal abstract void Apply(float t);

        internal void BeginOnce()
        {
            if (!_begun)
            {
                _begun = true;
                Begin();
            }
        }

        internal void Update(float step)
        {
            if (Killed)
            {
                return;
            }
            if (TargetGone)
            {
                Killed = true;
                return;
            }
            _elapsed += step;
            if (_elapsed < Delay)
            {
                return;
            }
            BeginOnce();
            float played = _elapsed - Delay;
            if (Loops >= 0 && played >= Duration * Math.Max(Loops, 1))
            {
                Apply(EaseFunctions.Evaluate(EaseType, 1));
                Killed = true;
                if (Completed != null)
                {
                    Completed();
                }
                return;
            }
            Apply(EaseFunctions.Evaluate(EaseType, Duration <= 0 ? 1 : (played % Duration) / Duration));
        }
    }

    public class Tweener : Tween
    {
        private readonly Func<Action<float>> _begin;
        private Action<float> _apply;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            Target = target;
            Duration = duration;
            _begin = begin;
            DOTween.Add(this);
            // This runs inside the constructor, so a zero-duration tween is finished and killed
            // before SetDelay or OnComplete can be chained: its delay is skipped and its callback
            // never runs. DOTween instead completes it on a later update, after the chain is set.
            if (duration <= 0)
            {
                // No time to take: the end value applies at once.
                Update(0);
            }
        }

        internal override void Begin()
        {
            _apply = _begin();
        }

        internal override void Apply(float t)
        {
            _apply(t);
        }
    }

    /// <summary>
    /// A sequence keeps Tween's OutQuad default ease, so its whole timeline is eased unless SetEase
    /// is called. DOTween's sequences default to Linear.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> _items = new List<Tween>();

        public Sequence Append(Tween tween)
        {
            DOTween.Remove(tween);
            _items.Add(tween);
            Duration += tween.Duration + tween.Delay;
            return this;
        }

        internal override bool TargetGone
        {
            get { return _items.Any(i => i.TargetGone); }
        }

        internal override void Begin()
        {
        }

        internal override void Apply(float t)
        {
            float position = t * Duration;
            float start = 0;
            foreach (Tween item in _items)
            {
                // Each item counts one play of its duration plus its delay, and its own Loops
                // setting is ignored here. In DOTween, a nested tween's finite loops lengthen the
                // sequence.
                float length = item.Duration + item.Delay;
                if (position >= start + item.Delay)
                {
                    item.BeginOnce();
                    float local = item.Duration <= 0 ? 1 : Mathf.Clamp01((position - start - item.Delay) / item.Duration);
                    item.Apply(EaseFunctions.Evaluate(item.EaseType, local));
                }
                start += length;
            }
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();

        static DOTween()
        {
            EngineHost.Ticked += Tick;
            EngineHost.Unloaded += () => _tweens.Clear();
        }

        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            Add(sequence);
            return sequence;
        }

        internal static void Add(Tween tween)
        {
            _tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            _tweens.Remove(tween);
        }

        private static void Tick()
        {
            foreach (Tween tween in _tweens.ToList())
            {
                tween.Update(tween.Unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            _tweens.RemoveAll(t => t.Killed);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.EaseType = ease;
            return tween;
        }

        public static T SetUpdate<T>(this T tween, bool isIndependentUpdate) where T : Tween
        {
            tween.Unscaled = isIndependentUpdate;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            tween.Loops = loops;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.Delay = delay;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.Completed = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 start = target.localScale;
                return t => target.localScale = Vector3.LerpUnclamped(start, endValue, t);
            });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 start = target.position;
                return t => target.position = Vector3.LerpUnclamped(start, endValue, t);
            });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float start = target.position.y;
                return t =>
                {
                    Vector3 position = target.position;
                    target.position = new Vector3(position.x, start + (endValue - start) * t, position.z);
                };
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 start = target.localPosition;
                return t => target.localPosition = Vector3.LerpUnclamped(start, endValue, t);
            });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float start = target.localPosition.x;
                return t =>
                {
                    Vector3 position = target.localPosition;
                    target.localPosition = new Vector3(start + (endValue - start) * t, position.y, position.z);
                };
            });
        }

        // Fast takes the shorter way round; FastBeyond360 goes to the end value as given (whole turns).
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 start = target.eulerAngles;
                Vector3 end = endValue;
                if (mode == RotateMode.Fast)
                {
                    end = start + new Vector3(Shortest(start.x, endValue.x), Shortest(start.y, endValue.y), Shortest(start.z, endValue.z));
                }
                return t => target.rotation = Quaternion.Euler(Vector3.LerpUnclamped(start, end, t));
            });
        }

        // Shakes the camera around where it stands, fading out, then puts it back.
        public static Tweener DOShakePosition(this Camera target, float duration, float strength = 3, int vibrato = 10, float randomness = 90)
        {
            Transform transform = target.transform;
            return new Tweener(target, duration, () =>
            {
                Vector3 start = transform.localPosition;
                float angle = UnityEngine.Random.Range(0f, 360f);
                int shakes = Math.Max(1, (int)(vibrato * duration));
                int shake = -1;
                Vector3 offset = Vector3.zero;
                return t =>
                {
                    if (t >= 1)
                    {
                        transform.localPosition = start;
                        return;
                    }
                    if ((int)(t * shakes) != shake)
                    {
                        shake = (int)(t * shakes);
                        angle += 180 + UnityEngine.Random.Range(-randomness, randomness);
                        float radians = angle * Mathf.PI / 180;
                        offset = new Vector3(Mathf.Cos(radians), Mathf.Sin(radians), 0) * strength * (1 - t);
                    }
                    transform.localPosition = start + offset;
                };
            }).SetEase(Ease.Linear);
        }

        private static float Shortest(float from, float to)
        {
            float delta = Mathf.Repeat(to - from, 360);
            return delta > 180 ? delta - 360 : delta;
        }
    }

    internal static class EaseFunctions
    {
        private const float Overshoot = 1.70158f;

        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - Mathf.Pow(-2 * t + 2, 2) / 2;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - Mathf.Pow(1 - t, 3);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - Mathf.Pow(-2 * t + 2, 3) / 2;
                case Ease.InBack: return (Overshoot + 1) * t * t * t - Overshoot * t * t;
                case Ease.OutBack: return 1 + (Overshoot + 1) * Mathf.Pow(t - 1, 3) + Overshoot * Mathf.Pow(t - 1, 2);
                case Ease.InOutBack: return t < 0.5f ? Evaluate(Ease.InBack, 2 * t) / 2 : (1 + Evaluate(Ease.OutBack, 2 * t - 1)) / 2;
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }
}
