// Stand-in for DOTween (DG.Tweening): tweens, sequences, eases and callbacks.
// A small replacement written for this project from the game's calls; tweens run on the engine's frame step.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        OutQuad,
        InExpo,
        OutExpo,
        OutBack
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    /// <summary>
    /// A running animation. It plays from creation, captures its start value on its first update and calls
    /// onComplete once when it reaches its end.
    /// </summary>
    public abstract class Tween
    {
        public TweenCallback onComplete;

        internal Ease ease = Ease.OutQuad;
        internal Sequence owner;
        internal bool isStarted;
        internal bool isComplete;
        internal bool isKilled;

        internal bool IsDone => isComplete || isKilled;

        /// <summary>
        /// Stops the tween; with complete, it first jumps to its end values and calls onComplete.
        /// </summary>
        public void Kill(bool complete = false)
        {
            if (IsDone)
                return;
            if (complete && IsTargetAlive())
                Finish();
            isKilled = true;
            TweenManager.Remove(this);
        }

        internal abstract bool IsTargetAlive();

        /// <summary>
        /// Advances by deltaTime; returns the time left over once the tween completes, or a negative number
        /// while it still runs.
        /// </summary>
        internal abstract float Advance(float deltaTime);

        /// <summary>
        /// Jumps to the end values and completes.
        /// </summary>
        internal abstract void Finish();

        internal void Complete()
        {
            isComplete = true;
            if (onComplete == null)
                return;
            try
            {
                onComplete();
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }
    }

    /// <summary>
    /// A tween of one value of one target between its start value and an end value.
    /// </summary>
    public class Tweener : Tween
    {
        private readonly UnityEngine.Object target;
        private readonly float duration;
        private readonly Action captureStart;
        private readonly Action<float> apply;
        private readonly Action applyEnd;
        private float elapsed;

        /// <param name="captureStart">Reads the start value.</param>
        /// <param name="apply">Sets the value at an eased fraction (unclamped) between start and end.</param>
        /// <param name="applyEnd">Sets the exact end value.</param>
        internal Tweener(UnityEngine.Object target, float duration, Action captureStart, Action<float> apply, Action applyEnd)
        {
            this.target = target;
            this.duration = Math.Max(0f, duration);
            this.captureStart = captureStart;
            this.apply = apply;
            this.applyEnd = applyEnd;
            TweenManager.Add(this);
        }

        internal override bool IsTargetAlive() => UnityEngine.Object.IsAlive(target);

        internal override float Advance(float deltaTime)
        {
            Start();
            elapsed += deltaTime;
            // The small tolerance absorbs the rounding of summed frame times (30 frames of 1/60 s end 0.5 s).
            if (elapsed >= duration - 1e-5f)
            {
                applyEnd();
                Complete();
                return Math.Max(0f, elapsed - duration);
            }
            apply(EaseMath.Evaluate(ease, elapsed / duration));
            return -1f;
        }

        internal override void Finish()
        {
            Start();
            applyEnd();
            Complete();
        }

        private void Start()
        {
            if (isStarted)
                return;
            isStarted = true;
            captureStart();
        }
    }

    /// <summary>
    /// Plays its appended tweens one after the other.
    /// </summary>
    public class Sequence : Tween
    {
        private readonly List<Tween> tweens = new List<Tween>();

        internal Sequence()
        {
            TweenManager.Add(this);
        }

        /// <summary>
        /// Moves the tween into the sequence, to play after the ones already appended.
        /// </summary>
        public Sequence Append(Tween tween)
        {
            if (tween == null || tween.IsDone || tween.owner != null || tween == this)
                return this;
            TweenManager.Remove(tween);
            tween.owner = this;
            tweens.Add(tween);
            return this;
        }

        internal override bool IsTargetAlive()
        {
            foreach (var tween in tweens)
            {
                if (!tween.IsDone && !tween.IsTargetAlive())
                    return false;
            }
            return true;
        }

        internal override float Advance(float deltaTime)
        {
            isStarted = true;
            foreach (var tween in tweens)
            {
                if (tween.IsDone)
                    continue;
                if (!tween.IsTargetAlive())
                {
                    isKilled = true;
                    return -1f;
                }
                deltaTime = tween.Advance(deltaTime);
                if (isKilled)
                    return -1f;
                if (deltaTime < 0f)
                    return -1f;
            }
            Complete();
            return deltaTime;
        }

        internal override void Finish()
        {
            isStarted = true;
            foreach (var tween in tweens)
            {
                if (!tween.IsDone)
                    tween.Finish();
            }
            Complete();
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// Sets the callback run once when the tween completes.
        /// </summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
                t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
                t.ease = ease == Ease.Unset ? Ease.OutQuad : ease;
            return t;
        }
    }

    /// <summary>
    /// The tweens playing on their own (tweens appended to a sequence are played by it).
    /// </summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween) => tweens.Add(tween);

        internal static void Remove(Tween tween) => tweens.Remove(tween);

        internal static void Step(float deltaTime)
        {
            // Tweens created by callbacks during this step start on the next frame.
            foreach (var tween in tweens.ToArray())
            {
                if (tween.IsDone || tween.owner != null)
                    continue;
                if (!tween.IsTargetAlive())
                {
                    tween.isKilled = true;
                    continue;
                }
                tween.Advance(deltaTime);
            }
            tweens.RemoveAll(x => x.IsDone || x.owner != null);
        }

        internal static void Reset()
        {
            foreach (var tween in tweens)
                tween.isKilled = true;
            tweens.Clear();
        }
    }

    /// <summary>
    /// Eased fraction of a normalized time t (0..1); Back eases go beyond 0..1.
    /// </summary>
    internal static class EaseMath
    {
        private const float Overshoot = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InExpo:
                    return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo:
                    return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
                default:
                    // OutQuad, the default ease.
                    return t * (2f - t);
            }
        }
    }
}
