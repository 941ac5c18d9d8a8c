// Stand-in for DOTween (DG.Tweening): the DO* shortcuts as tweens advanced by the engine's frame loop (Host.OnFrame), linear easing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InOutBack }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal object target;
        internal float duration, elapsed;
        internal bool backwards, killed;
        internal Func<Action<float>> begin;
        Action<float> apply;

        // Advances by dt; true when the tween has ended (completed, rewound or its target destroyed).
        internal bool Step(float dt)
        {
            if (killed) return true;
            if (target is UnityEngine.Object o && o == null) { killed = true; return true; }
            if (apply == null) apply = begin();
            elapsed = backwards ? Math.Max(0f, elapsed - dt) : Math.Min(duration, elapsed + dt);
            apply(duration > 0f ? elapsed / duration : (backwards ? 0f : 1f));
            if (backwards) return killed = elapsed <= 0f;
            if (elapsed < duration) return false;
            killed = true;
            onComplete?.Invoke();
            return true;
        }
    }

    public sealed class Tweener : Tween { }

    static class TweenRunner
    {
        internal static readonly List<Tween> active = new List<Tween>();
        static TweenRunner() { Host.OnFrame += Update; Host.OnReset += active.Clear; }

        static void Update(float dt)
        {
            foreach (var t in active.ToArray()) if (t.Step(Time.deltaTime)) active.Remove(t);
        }

        internal static Tweener Start(object target, float duration, Func<Action<float>> begin)
        {
            var t = new Tweener { target = target, duration = duration, begin = begin };
            active.Add(t);
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// Ignores ease, so every tween in this stub runs linearly; DOTween applies the given
        /// curve, and its default ease is OutQuad, not linear.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static float Snap(float v, bool snapping) => snapping ? (float)Math.Round(v) : v;
        static Vector3 Lerp(Vector3 a, Vector3 b, float p) => a + (b - a) * p;
        static Vector2 Lerp(Vector2 a, Vector2 b, float p) => a + (b - a) * p;

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenRunner.Start(target, duration, () =>
            {
                Vector3 from = target.position;
                return p => { var v = Lerp(from, endValue, p); target.position = new Vector3(Snap(v.x, snapping), Snap(v.y, snapping), Snap(v.z, snapping)); };
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenRunner.Start(target, duration, () => { Vector3 from = target.localScale; return p => target.localScale = Lerp(from, endValue, p); });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration) => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return TweenRunner.Start(target, duration, () =>
            {
                Vector2 from = target.anchoredPosition;
                return p => { var v = Lerp(from, endValue, p); target.anchoredPosition = new Vector2(Snap(v.x, snapping), Snap(v.y, snapping)); };
            });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return TweenRunner.Start(target, duration, () =>
            {
                float from = target.anchoredPosition.x;
                return p => target.anchoredPosition = new Vector2(Snap(from + (endValue - from) * p, snapping), target.anchoredPosition.y);
            });
        }

        // Plays this target's running tweens backwards to their start; returns how many.
        public static int DOSmoothRewind(this Component target)
        {
            int n = 0;
            foreach (var t in TweenRunner.active) if (ReferenceEquals(t.target, target) && !t.killed) { t.backwards = true; n++; }
            return n;
        }
    }
}
