// Stand-in for DOTween (DG.Tweening): a small working replacement. Tweens run on the stand-in engine's
// frames and scaled time, linearly, end exactly on their end value and then call back; punch and shake
// end where they began; a tween whose target was destroyed stops without calling back.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        public TweenCallback onComplete;
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal Action<float> apply;

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }
    }

    internal static class DOTween
    {
        internal static List<Tweener> tweens = new List<Tweener>();

        internal static Tweener To(UnityEngine.Object target, float duration, Action<float> apply)
        {
            Tweener t = new Tweener { target = target, duration = duration, apply = apply };
            tweens.Add(t);
            return t;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tweener t in tweens.ToArray())
            {
                if (!tweens.Contains(t))
                    continue;
                if (t.target == null)
                {
                    tweens.Remove(t);
                    continue;
                }
                t.elapsed += deltaTime;
                float p = t.duration <= 0 ? 1 : Math.Min(1, t.elapsed / t.duration);
                t.apply(p);
                if (p >= 1)
                {
                    tweens.Remove(t);
                    t.onComplete?.Invoke();
                }
            }
        }

        internal static float Lerp(float a, float b, float p) => p >= 1 ? b : a + (b - a) * p;

        /// <summary>A wave that fades out and is 0 at both ends.</summary>
        internal static float Wave(float p, int vibrato) => p >= 1 ? 0 : Mathf.Sin(p * Mathf.PI * vibrato) * (1 - p);
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 end, float duration)
        {
            Vector3 from = t.position;
            return DOTween.To(t, duration, p => t.position = Vector3.Lerp(from, end, p));
        }

        public static Tweener DOMoveX(this Transform t, float end, float duration)
        {
            float from = t.position.x;
            return DOTween.To(t, duration, p => { Vector3 v = t.position; v.x = DOTween.Lerp(from, end, p); t.position = v; });
        }

        public static Tweener DOMoveY(this Transform t, float end, float duration)
        {
            float from = t.position.y;
            return DOTween.To(t, duration, p => { Vector3 v = t.position; v.y = DOTween.Lerp(from, end, p); t.position = v; });
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration)
        {
            Vector3 from = t.localPosition;
            return DOTween.To(t, duration, p => t.localPosition = Vector3.Lerp(from, end, p));
        }

        public static Tweener DOLocalMoveX(this Transform t, float end, float duration)
        {
            float from = t.localPosition.x;
            return DOTween.To(t, duration, p => t.localPosition.x = DOTween.Lerp(from, end, p));
        }

        public static Tweener DOLocalMoveY(this Transform t, float end, float duration)
        {
            float from = t.localPosition.y;
            return DOTween.To(t, duration, p => t.localPosition.y = DOTween.Lerp(from, end, p));
        }

        public static Tweener DOScale(this Transform t, float end, float duration)
        {
            Vector3 from = t.localScale;
            return DOTween.To(t, duration, p => t.localScale = Vector3.Lerp(from, new Vector3(end, end, end), p));
        }

        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Vector3 from = t.localEulerAngles;
            return DOTween.To(t, duration, p => t.localEulerAngles = from + punch * DOTween.Wave(p, vibrato));
        }

        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            Vector3 from = t.localScale;
            return DOTween.To(t, duration, p => t.localScale = from + Vector3.one * (strength * DOTween.Wave(p, vibrato)));
        }

        public static Tweener DOShakePosition(this Camera c, float duration, float strength = 3, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            Vector3 from = c.transform.position;
            return DOTween.To(c, duration, p => c.transform.position = from + new Vector3(strength * DOTween.Wave(p, vibrato), 0, 0));
        }

        public static Tweener DOOrthoSize(this Camera c, float end, float duration)
        {
            float from = c.orthographicSize;
            return DOTween.To(c, duration, p => c.orthographicSize = DOTween.Lerp(from, end, p));
        }

        public static Tweener DOFade(this SpriteRenderer r, float end, float duration)
        {
            float from = r.color.a;
            return DOTween.To(r, duration, p => r.color = new Color(r.color.r, r.color.g, r.color.b, DOTween.Lerp(from, end, p)));
        }
    }
}
