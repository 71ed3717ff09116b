// Stand-in for DOTween's shortcut extensions (DOScale, DOFade, DOText...). The real library isn't available here.
// Each reads its start value when the tween begins and sets exactly the end value at the end; punches and shakes end where they started.
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Make(UnityEngine.Object target, float duration, Func<Action<float>> startup) => new Tweener(target, duration, startup);

        static float Lerp(float a, float b, float p) => p >= 1f ? b : a + (b - a) * p;
        static Vector2 Lerp(Vector2 a, Vector2 b, float p) => p >= 1f ? b : a + (b - a) * p;
        static Vector3 Lerp(Vector3 a, Vector3 b, float p) => p >= 1f ? b : a + (b - a) * p;
        static Color Lerp(Color a, Color b, float p) => p >= 1f ? b : new Color(Lerp(a.r, b.r, p), Lerp(a.g, b.g, p), Lerp(a.b, b.b, p), Lerp(a.a, b.a, p));
        static Color Alpha(Color c, float a) { c.a = a; return c; }

        /// <summary>A damped wave for shakes and punches: vibrato swings, 0 at the start and at the end.</summary>
        static float Wave(float p, int vibrato, bool fade) =>
            p >= 1f ? 0f : (float)Math.Sin(2 * Math.PI * Math.Max(vibrato, 1) * p) * (fade ? 1f - p : 1f);
        static Vector3 Scale(Vector3 v, float w) => new Vector3(v.x * w, v.y * w, v.z * w);

        // ---- Transform ----
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            Make(t, duration, () => { Vector3 a = t.localScale; return p => t.localScale = Lerp(a, endValue, p); });
        public static Tweener DOScaleY(this Transform t, float endValue, float duration) =>
            Make(t, duration, () => { float a = t.localScale.y; return p => { Vector3 s = t.localScale; s.y = Lerp(a, endValue, p); t.localScale = s; }; });
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) =>
            Make(t, duration, () => { Vector3 a = t.position; return p => t.position = Lerp(a, endValue, p); });
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) =>
            Make(t, duration, () => { Vector3 a = t.localPosition; return p => t.localPosition = Lerp(a, endValue, p); });
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) =>
            Make(t, duration, () => { float a = t.localPosition.x; return p => { Vector3 v = t.localPosition; v.x = Lerp(a, endValue, p); t.localPosition = v; }; });
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
            Make(t, duration, () => { float a = t.localPosition.y; return p => { Vector3 v = t.localPosition; v.y = Lerp(a, endValue, p); t.localPosition = v; }; });

        /// <summary>
        /// elasticity is ignored in this stub. The scale swings along punch as a fading sine wave,
        /// whereas DOTween uses elasticity to set how far the punch springs back.
        /// </summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato, float elasticity) =>
            Make(t, duration, () => { Vector3 a = t.localScale; return p => t.localScale = a + Scale(punch, Wave(p, vibrato, true)); });

        /// <summary>
        /// randomness is ignored here: the offset swings back and forth along strength. DOTween
        /// instead shakes in directions varied by randomness.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) =>
            Make(t, duration, () =>
            {
                Vector3 a = t.localPosition;
                return p =>
                {
                    Vector3 v = a + Scale(strength, Wave(p, vibrato, fadeOut));
                    t.localPosition = snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
                };
            });

        /// <summary>The stand-in's Transform keeps no rotation, so this shake only takes its time.</summary>
        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut) =>
            Make(t, duration, () => p => { });

        public static Tweener DOShakeScale(this Transform t, float duration, float strength, int vibrato, float randomness) =>
            t.DOShakeScale(duration, new Vector3(strength, strength, strength), vibrato, randomness);
        /// <summary>
        /// randomness is ignored here too, and the scale only moves along strength, unlike
        /// DOTween's randomised shake.
        /// </summary>
        public static Tweener DOShakeScale(this Transform t, float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut = true) =>
            Make(t, duration, () => { Vector3 a = t.localScale; return p => t.localScale = a + Scale(strength, Wave(p, vibrato, fadeOut)); });

        /// <summary>Completes at once the running tweens of this target (their OnComplete runs); returns how many.</summary>
        public static int DOComplete(this Component target)
        {
            int n = 0;
            foreach (Tween tw in TweenManager.Running())
                if (ReferenceEquals(tw.target, target)) { tw.Goto(float.MaxValue); n++; }
            return n;
        }

        /// <summary>Stops the running tweens of this material (their OnComplete does not run); returns how many.</summary>
        public static int DOKill(this Material target)
        {
            int n = 0;
            foreach (Tween tw in TweenManager.Running())
                if (ReferenceEquals(tw.target, target)) { tw.killed = true; n++; }
            return n;
        }

        // ---- RectTransform, Slider, CanvasGroup, Material ----
        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration) =>
            Make(t, duration, () => { Vector2 a = t.sizeDelta; return p => t.sizeDelta = Lerp(a, endValue, p); });

        public static Tweener DOValue(this Slider s, float endValue, float duration, bool snapping = false) =>
            Make(s, duration, () => { float a = s.value; return p => { float v = Lerp(a, endValue, p); s.value = snapping ? (float)Math.Round(v) : v; }; });

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) =>
            Make(g, duration, () => { float a = g.alpha; return p => g.alpha = Lerp(a, endValue, p); });

        public static Tweener DOFade(this Material m, float endValue, float duration) =>
            Make(m, duration, () => { float a = m.color.a; return p => m.color = Alpha(m.color, Lerp(a, endValue, p)); });

        // ---- Text, Image ----
        public static Tweener DOFade(this Text t, float endValue, float duration) =>
            Make(t, duration, () => { float a = t.color.a; return p => t.color = Alpha(t.color, Lerp(a, endValue, p)); });
        public static Tweener DOColor(this Text t, Color endValue, float duration) =>
            Make(t, duration, () => { Color a = t.color; return p => t.color = Lerp(a, endValue, p); });
        public static Tweener DOFade(this Image i, float endValue, float duration) =>
            Make(i, duration, () => { float a = i.color.a; return p => i.color = Alpha(i.color, Lerp(a, endValue, p)); });
        public static Tweener DOColor(this Image i, Color endValue, float duration) =>
            Make(i, duration, () => { Color a = i.color; return p => i.color = Lerp(a, endValue, p); });

        /// <summary>Types endValue in from its first character; with rich text a tag appears whole and takes no time.</summary>
        public static Tweener DOText(this Text t, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            // scrambleMode and scrambleChars are ignored in this stub, so hidden characters are
            // never shown scrambled as DOTween can show them.
            string end = endValue ?? "";
            int visible = Typed(end, int.MaxValue, richTextEnabled).visible;
            return Make(t, duration, () => p => t.text = p >= 1f ? end : Typed(end, (int)(visible * p), richTextEnabled).text);
        }

        static (string text, int visible) Typed(string s, int count, bool rich)
        {
            var sb = new StringBuilder();
            int shown = 0;
            for (int i = 0; i < s.Length; i++)
            {
                int close = rich && s[i] == '<' ? s.IndexOf('>', i) : -1;
                if (close > i) { sb.Append(s, i, close - i + 1); i = close; continue; }
                if (shown == count) break;
                sb.Append(s[i]); shown++;
            }
            return (sb.ToString(), shown);
        }

        // ---- Tween ----
        /// <summary>Tweens the timeScale of another tween.</summary>
        public static Tweener DOTimeScale(this Tween target, float endValue, float duration) =>
            new Tweener(target.target, duration, () => { float a = target.timeScale; return p => target.timeScale = Lerp(a, endValue, p); });
    }
}
