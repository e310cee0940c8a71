// Replacement for DG.Tweening (DOTween): DOTween.To moves a value linearly to its end over game
// time, stepped by the engine stand-in's frame loop.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<T>();
    public delegate void DOSetter<T>(T value);

    public class Tween
    {
        internal bool killed;
        public void Kill() { killed = true; }
    }

    public static class DOTween
    {
        /// <summary>
        /// Moves the value linearly, unlike DOTween, whose default ease is OutQuad.
        /// </summary>
        public static Tween To(DOGetter<long> getter, DOSetter<long> setter, long endValue, float duration)
        {
            long start = getter();
            return Run(t => setter(t >= 1 ? endValue : start + (long)((endValue - start) * (double)t)), duration);
        }
        public static Tween To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = getter();
            return Run(t => setter(t >= 1 ? endValue : start + (endValue - start) * t), duration);
        }
        static Tween Run(Action<float> apply, float duration)
        {
            Tween tween = new Tween();
            float elapsed = 0;
            Engine.AddTicker(dt =>
            {
                if (tween.killed) return false;
                elapsed += dt;
                float t = duration <= 0 ? 1 : Math.Min(1f, elapsed / duration);
                apply(t);
                return t < 1;
            });
            return tween;
        }
    }
}
