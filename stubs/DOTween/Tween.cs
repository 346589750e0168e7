// Stand-in for DOTween's tweens (DG.Tweening): Tween/Tweener/Sequence, their settings (delay, ease,
// loops) and the update that advances them on UnityEngine.EngineLoop.Tick. A tween sets its end value
// once delay + duration x loops has passed, then calls onComplete; infinite loops (-1) never end.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// DOTween's Ease has many more curves, such as the Sine, Cubic, Elastic and Bounce families;
    /// only these five exist in this stub.
    /// </summary>
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InBack,
        OutBack
    }

    /// <summary>
    /// DOTween also has LoopType.Incremental, which this stub does not define.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    /// <summary>
    /// DOTween also has WorldAxisAdd and LocalAxisAdd, which this stub does not define.
    /// </summary>
    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    public abstract class Tween
    {
        public TweenCallback onComplete;

        internal Component target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal Action begin;
        internal Action<float> apply;
        internal float elapsed;
        internal bool started;
        internal bool killed;

        /// <summary>
        /// Moves the tween on by dt; true once it has reached its end value.
        /// </summary>
        internal bool Advance(float dt)
        {
            elapsed += dt;
            if (elapsed < delay)
            {
                return false;
            }
            if (!started)
            {
                started = true;
                begin();
            }
            float time = elapsed - delay;
            int count = loops == 0 ? 1 : loops;
            if (count > 0 && time >= duration * count)
            {
                apply(Eased(loopType == LoopType.Yoyo && count % 2 == 0 ? 0f : 1f));
                return true;
            }
            int loop = duration > 0f ? (int)(time / duration) : 0;
            float p = duration > 0f ? (time - loop * duration) / duration : 1f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                p = 1f - p;
            }
            apply(Eased(p));
            return false;
        }

        private float Eased(float p)
        {
            const float s = 1.70158f;
            if (curve != null)
            {
                return curve.Evaluate(p);
            }
            switch (ease)
            {
                case Ease.InQuad:
                    return p * p;
                case Ease.OutQuad:
                    return p * (2f - p);
                case Ease.InBack:
                    return p * p * ((s + 1f) * p - s);
                case Ease.OutBack:
                    p -= 1f;
                    return p * p * ((s + 1f) * p + s) + 1f;
                default:
                    return p;
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener()
        {
        }
    }

    /// <summary>
    /// Unlike DOTween's Sequence, this one has no Append, Join or Insert and runs as one tween with
    /// a single apply step.
    /// </summary>
    public sealed class Sequence : Tween
    {
        internal Sequence()
        {
        }
    }

    /// <summary>
    /// The running tweens; a tween whose target was destroyed stops without completing.
    /// </summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> _tweens = new List<Tween>();

        internal static T Add<T>(T tween, Component target, float duration, Action begin, Action<float> apply) where T : Tween
        {
            tween.target = target;
            tween.duration = duration;
            tween.begin = begin;
            tween.apply = apply;
            // Subscribing again each time keeps the tweens running after EngineLoop.Reset cleared the event.
            EngineLoop.Tick -= Update;
            EngineLoop.Tick += Update;
            _tweens.Add(tween);
            return tween;
        }

        internal static int Kill(Component target)
        {
            int count = 0;
            foreach (Tween tween in _tweens)
            {
                if (!tween.killed && ReferenceEquals(tween.target, target))
                {
                    tween.killed = true;
                    count++;
                }
            }
            return count;
        }

        private static void Update(float dt)
        {
            foreach (Tween tween in _tweens.ToArray())
            {
                if (tween.killed)
                {
                    continue;
                }
                if (tween.target == null)
                {
                    tween.killed = true;
                    continue;
                }
                if (tween.Advance(dt))
                {
                    tween.killed = true;
                    if (tween.onComplete != null)
                    {
                        tween.onComplete();
                    }
                }
            }
            _tweens.RemoveAll(t => t.killed);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            t.curve = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.curve = animCurve;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
    }
}
