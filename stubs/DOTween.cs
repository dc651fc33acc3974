// Stand-in for DG.Tweening (DOTween): real tweens, advanced by the frame loop, with only the
// shortcuts and settings the scripts call. A duration of 0 applies at once; OnComplete runs when a
// tween ends, not when it is killed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, InBack, OutBack, InOutBack, OutExpo }
    public enum LoopType { Restart, Yoyo }
    public delegate void TweenCallback();

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal Action<float> apply;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool independent, killed;
        internal TweenCallback onComplete;
    }
    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        // -1 loops forever.
        public static T SetLoops<T>(this T t, int loops, LoopType type = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = type; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        // Runs while timeScale is 0.
        public static T SetUpdate<T>(this T t, bool independentUpdate) where T : Tween { t.independent = independentUpdate; return t; }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        public static int KillAll() { int n = tweens.Count; foreach (var t in tweens) t.killed = true; tweens.Clear(); return n; }

        internal static int Kill(UnityEngine.Object target)
        {
            int n = 0;
            foreach (var t in tweens) if (t.target == (object)target) { t.killed = true; n++; }
            tweens.RemoveAll(t => t.killed);
            return n;
        }

        internal static Tweener To(UnityEngine.Object target, float duration, Action<float> apply)
        {
            var t = new Tweener { target = target, duration = duration, apply = apply };
            if (duration <= 0) apply(1);
            tweens.Add(t);
            return t;
        }

        internal static void Update(float dt, float unscaledDt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.killed) continue;
                if (!t.target) { t.killed = true; continue; }
                t.elapsed += t.independent ? unscaledDt : dt;
                float p = t.duration <= 0 ? t.loops : t.elapsed / t.duration;
                if (t.loops >= 0 && p >= t.loops)
                {
                    t.apply(t.loopType == LoopType.Yoyo && t.loops % 2 == 0 ? 0 : 1);
                    t.killed = true;
                    try { t.onComplete?.Invoke(); } catch (Exception e) { Runtime.Print("Exception: " + e); }
                    continue;
                }
                int cycle = (int)Math.Floor(p);
                float f = p - cycle;
                if (t.loopType == LoopType.Yoyo && cycle % 2 == 1) f = 1 - f;
                t.apply(Eased(t.ease, f));
            }
            tweens.RemoveAll(t => t.killed);
        }

        static float Eased(Ease e, float x)
        {
            const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1;
            switch (e)
            {
                case Ease.Linear: return x;
                case Ease.InBack: return c3 * x * x * x - c1 * x * x;
                case Ease.OutBack: return 1 + c3 * (float)Math.Pow(x - 1, 3) + c1 * (float)Math.Pow(x - 1, 2);
                case Ease.InOutBack: return x < 0.5f ? (float)(Math.Pow(2 * x, 2) * ((c2 + 1) * 2 * x - c2)) / 2
                        : (float)(Math.Pow(2 * x - 2, 2) * ((c2 + 1) * (x * 2 - 2) + c2) + 2) / 2;
                case Ease.OutExpo: return x >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * x);
                default: return 1 - (1 - x) * (1 - x);
            }
        }

        internal static float Lerp(float a, float b, float t) => a + (b - a) * t;
        internal static Color Lerp(Color a, Color b, float t) => new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
    }

    public static class ShortcutExtensions
    {
        static Color Alpha(Color c, float a) => new Color(c.r, c.g, c.b, a);

        public static Tweener DOFade(this SpriteRenderer r, float to, float d) { var s = r.color.a; return DOTween.To(r, d, t => r.color = Alpha(r.color, DOTween.Lerp(s, to, t))); }
        public static Tweener DOFade(this Graphic g, float to, float d) { var s = g.color.a; return DOTween.To(g, d, t => g.color = Alpha(g.color, DOTween.Lerp(s, to, t))); }
        public static Tweener DOColor(this SpriteRenderer r, Color to, float d) { var s = r.color; return DOTween.To(r, d, t => r.color = DOTween.Lerp(s, to, t)); }
        public static Tweener DOColor(this Graphic g, Color to, float d) { var s = g.color; return DOTween.To(g, d, t => g.color = DOTween.Lerp(s, to, t)); }
        public static Tweener DOFillAmount(this Image i, float to, float d) { var s = i.fillAmount; return DOTween.To(i, d, t => i.fillAmount = DOTween.Lerp(s, to, t)); }

        public static Tweener DOScale(this Transform tr, Vector3 to, float d) { var s = tr.localScale; return DOTween.To(tr, d, t => tr.localScale = DOTween.Lerp(s, to, t)); }
        public static Tweener DOScale(this Transform tr, float to, float d) => tr.DOScale(new Vector3(to, to, to), d);
        public static Tweener DOScaleX(this Transform tr, float to, float d) { var s = tr.localScale.x; return DOTween.To(tr, d, t => tr.localScale = new Vector3(DOTween.Lerp(s, to, t), tr.localScale.y, tr.localScale.z)); }
        public static Tweener DOMove(this Transform tr, Vector3 to, float d) { var s = tr.position; return DOTween.To(tr, d, t => tr.position = DOTween.Lerp(s, to, t)); }
        public static Tweener DOMoveY(this Transform tr, float to, float d) { var s = tr.position.y; return DOTween.To(tr, d, t => tr.position = new Vector3(tr.position.x, DOTween.Lerp(s, to, t), tr.position.z)); }

        // Shakes around the start value with a falling strength, and ends on it.
        public static Tweener DOShakeScale(this Transform tr, float d, float strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            // Here vibrato, randomness and fadeOut do nothing. Each frame picks a fresh random x
            // and y offset, scaled by strength and falling linearly to none. In DOTween, vibrato
            // sets how many shakes there are, and fadeOut false keeps the full strength.
            var s = tr.localScale;
            return DOTween.To(tr, d, t => tr.localScale = t >= 1 ? s : s + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0) * strength * (1 - t)).SetEase(Ease.Linear);
        }
        public static Tweener DOShakeRotation(this Transform tr, float d, float strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            // Only the z angle shakes here, with a fresh random angle each frame. vibrato,
            // randomness and fadeOut have no effect, as with DOShakeScale above.
            var s = tr.rotation;
            return DOTween.To(tr, d, t => tr.rotation = t >= 1 ? s : s * Quaternion.Euler(0, 0, UnityEngine.Random.Range(-1f, 1f) * strength * (1 - t))).SetEase(Ease.Linear);
        }

        /// <summary>
        /// The complete argument is ignored, so tweens are only dropped. In DOTween, DOKill(true)
        /// first jumps each tween to its end value and runs its OnComplete.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target);
    }
}
