// Stand-in for DOTween: linear tweens of a Transform from its current value, advanced by the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private class Tween
        {
            public Transform target;
            public float duration, elapsed;
            public Action<float> apply;
        }

        private static readonly List<Tween> tweens = new List<Tween>();

        private static void Run(Transform target, float duration, Action<float> apply)
        {
            tweens.Add(new Tween { target = target, duration = duration, apply = apply });
        }

        private static float Lerp(float from, float to, float k)
        {
            return from + (to - from) * k;
        }

        internal static void Step(float deltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                t.elapsed += deltaTime;
                float k = t.duration <= 0 ? 1 : Math.Min(1, t.elapsed / t.duration);
                if (t.target)
                {
                    t.apply(k);
                }
                if (k >= 1 || !t.target)
                {
                    tweens.Remove(t);
                }
            }
        }

        /// <summary>
        /// Moves linearly and ignores snapping; DOTween eases with OutQuad by default, rounds to
        /// whole values when snapping is true and returns the tween, and the same holds for the
        /// shortcuts below.
        /// </summary>
        public static void DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            float from = t.localPosition.x;
            Run(t, duration, k => t.localPosition = new Vector3(Lerp(from, endValue, k), t.localPosition.y, t.localPosition.z));
        }

        public static void DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            float from = t.localPosition.y;
            Run(t, duration, k => t.localPosition = new Vector3(t.localPosition.x, Lerp(from, endValue, k), t.localPosition.z));
        }

        public static void DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            float from = t.position.y;
            Run(t, duration, k => t.position = new Vector3(t.position.x, Lerp(from, endValue, k), t.position.z));
        }

        public static void DOScale(this Transform t, float endValue, float duration)
        {
            Vector3 from = t.localScale;
            Run(t, duration, k => t.localScale = new Vector3(Lerp(from.x, endValue, k), Lerp(from.y, endValue, k), Lerp(from.z, endValue, k)));
        }
    }
}
