// Stand-in for DOTween's typed tweener (DG.Tweening.Core), its plug-in options (DG.Tweening.Plugins.Options)
// and the shortcut extensions the game calls (DO...). A small replacement written for this project.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions
    {
    }

    public struct ColorOptions
    {
    }

    public struct VectorOptions
    {
    }

    public struct QuaternionOptions
    {
    }
}

namespace DG.Tweening.Core
{
    /// <summary>
    /// A tweener typed as DOTween types it: T1 the property's type, T2 the tweened value's type.
    /// </summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal TweenerCore(UnityEngine.Object target, float duration, Action captureStart, Action<float> apply, Action applyEnd)
            : base(target, duration, captureStart, apply, applyEnd)
        {
        }
    }
}

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Fades the color's alpha, keeping its current red, green and blue.
        /// </summary>
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration) =>
            Create<Color, Color, ColorOptions, float>(target, duration, () => target.color.a,
                x => target.color = WithAlpha(target.color, x), endValue, LerpFloat);

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration) =>
            Create<Color, Color, ColorOptions, float>(target, duration, () => target.color.a,
                x => target.color = WithAlpha(target.color, x), endValue, LerpFloat);

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration) =>
            Create<float, float, FloatOptions, float>(target, duration, () => target.alpha, x => target.alpha = x, endValue, LerpFloat);

        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration) =>
            Create<float, float, FloatOptions, float>(target, duration, () => target.fillAmount, x => target.fillAmount = x, endValue, LerpFloat);

        /// <summary>
        /// Tweens localScale.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration) =>
            Create<Vector3, Vector3, VectorOptions, Vector3>(target, duration, () => target.localScale, x => target.localScale = x,
                endValue, Vector3.LerpUnclamped);

        /// <summary>
        /// Tweens the world position.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration) =>
            Create<Vector3, Vector3, VectorOptions, Vector3>(target, duration, () => target.position, x => target.position = x,
                endValue, Vector3.LerpUnclamped);

        /// <summary>
        /// Tweens the world euler angles. FastBeyond360 goes from the current angles to the given ones as they are;
        /// Fast takes the shortest way round on each axis.
        /// </summary>
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration,
            RotateMode mode = RotateMode.Fast) =>
            Create<Quaternion, Vector3, QuaternionOptions, Vector3>(target, duration, () => target.eulerAngles, x => target.eulerAngles = x,
                endValue, (a, b, t) => Vector3.LerpUnclamped(a, mode == RotateMode.Fast ? a + ShortestTurn(b - a) : b, t));

        private static TweenerCore<T1, T2, TOptions> Create<T1, T2, TOptions, TValue>(UnityEngine.Object target, float duration,
            Func<TValue> getter, Action<TValue> setter, TValue endValue, Func<TValue, TValue, float, TValue> lerp) where TOptions : struct
        {
            var start = default(TValue);
            return new TweenerCore<T1, T2, TOptions>(target, duration,
                () => start = getter(),
                t => setter(lerp(start, endValue, t)),
                () => setter(endValue));
        }

        private static float LerpFloat(float a, float b, float t) => a + (b - a) * t;

        private static Color WithAlpha(Color color, float alpha)
        {
            color.a = alpha;
            return color;
        }

        private static Vector3 ShortestTurn(Vector3 delta) => new Vector3(Wrap(delta.x), Wrap(delta.y), Wrap(delta.z));

        private static float Wrap(float angle)
        {
            angle %= 360f;
            if (angle > 180f)
                angle -= 360f;
            else if (angle < -180f)
                angle += 360f;
            return angle;
        }
    }
}
