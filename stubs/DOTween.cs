// Stand-in for DOTween: DOScale really animates a Transform's localScale over its duration, ticked
// each frame by a hidden behaviour of its own, in scaled or (SetUpdate(true)) unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InExpo }

    public class Tweener
    {
        internal Transform target;
        internal Vector3 from, to;
        internal float duration, elapsed;
        internal Ease ease = Ease.Linear;
        internal bool unscaled;

        public Tweener SetEase(Ease ease) { this.ease = ease; return this; }
        public Tweener SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }

        /// <summary>Moves one frame on; false once finished or its target is gone.</summary>
        internal bool Tick()
        {
            if (!target) return false;
            elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            float t = Math.Min(1f, elapsed / duration);
            float k = ease == Ease.InExpo ? (t == 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1))) : t;
            target.localScale = from + (to - from) * k;
            return t < 1f;
        }
    }

    public static class ShortcutExtensions
    {
        static readonly List<Tweener> tweens = new List<Tweener>();
        static TweenRunner runner;

        internal class TweenRunner : MonoBehaviour
        {
            void Update() => tweens.RemoveAll(t => !t.Tick());
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var tween = new Tweener { target = target, from = target.localScale, to = endValue, duration = duration };
            tweens.Add(tween);
            if (!runner)
            {
                var hidden = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(hidden);
                runner = hidden.AddComponent<TweenRunner>();
            }
            return tween;
        }
    }
}
