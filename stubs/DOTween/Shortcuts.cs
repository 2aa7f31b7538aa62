// Stand-in for DOTween's shortcut extension methods on transforms, graphics, renderers and materials.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener To(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            Vector3 s = default;
            return new Tweener(target, duration) { startup = () => s = get(), apply = f => set(s + (end - s) * f) };
        }

        static Tweener To(object target, Func<float> get, Action<float> set, float end, float duration)
        {
            float s = 0f;
            return new Tweener(target, duration) { startup = () => s = get(), apply = f => set(s + (end - s) * f) };
        }

        static Tweener To(object target, Func<Color> get, Action<Color> set, Color end, float duration)
        {
            Color s = default;
            return new Tweener(target, duration) { startup = () => s = get(), apply = f => set(s + (end - s) * f) };
        }

        static Color Alpha(Color c, float a) { c.a = a; return c; }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) => To(t, () => t.position, v => t.position = v, endValue, duration);
        /// <summary>
        /// snapping is ignored here; DOTween rounds the moving values to whole numbers when it is
        /// true.
        /// </summary>
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) => To(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) =>
            To(t, () => t.localPosition.x, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z), endValue, duration);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
            To(t, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), endValue, duration);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => To(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScaleX(this Transform t, float endValue, float duration) =>
            To(t, () => t.localScale.x, x => t.localScale = new Vector3(x, t.localScale.y, t.localScale.z), endValue, duration);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration) =>
            To(t, () => t.localScale.y, y => t.localScale = new Vector3(t.localScale.x, y, t.localScale.z), endValue, duration);
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration) => To(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration);
        public static Tweener DOAnchorPos3D(this RectTransform t, Vector3 endValue, float duration) =>
            To(t, () => new Vector3(t.anchoredPosition.x, t.anchoredPosition.y, t.localPosition.z), v => { t.anchoredPosition = v; t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, v.z); }, endValue, duration);

        // Fast: each angle turns the short way round.
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 s = default, d = default;
            static float Delta(float a, float b) => ((b - a) % 360f + 540f) % 360f - 180f;
            return new Tweener(t, duration)
            {
                startup = () => { s = t.eulerAngles; d = new Vector3(Delta(s.x, endValue.x), Delta(s.y, endValue.y), Delta(s.z, endValue.z)); },
                apply = f => t.eulerAngles = s + d * f
            };
        }

        // Shakes swing vibrato times a second and die down to the starting value.
        static Vector3 Wave(float f, float duration, int vibrato)
        {
            float k = f * Math.Max(1f, vibrato * duration) * 2f * Mathf.PI;
            return new Vector3(Mathf.Sin(k), Mathf.Sin(k * 1.7f + 1f), Mathf.Sin(k * 2.3f + 2f)) * (1f - f);
        }

        /// <summary>
        /// randomness and snapping are ignored, so the shake follows the same path on every run;
        /// DOTween varies its shake directions at random.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false)
        {
            Vector3 s = default;
            return new Tweener(t, duration)
            {
                startup = () => s = t.localPosition,
                apply = f => { Vector3 w = Wave(f, duration, vibrato) * strength; t.localPosition = s + new Vector3(w.x, w.y, 0f); }
            };
        }

        /// <summary>
        /// randomness is ignored here; DOTween uses it to vary the shake directions at random.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f)
        {
            Quaternion s = default;
            return new Tweener(t, duration)
            {
                startup = () => s = t.localRotation,
                apply = f => { Vector3 w = Wave(f, duration, vibrato); t.localRotation = s * Quaternion.Euler(new Vector3(w.x * strength.x, w.y * strength.y, w.z * strength.z)); }
            };
        }

        /// <summary>
        /// pathType, pathMode and resolution are ignored here; DOTween uses resolution to sample
        /// curved paths.
        /// </summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10) =>
            Path(t, () => t.position, v => t.position = v, path, duration);
        public static Tweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10) =>
            Path(t, () => t.localPosition, v => t.localPosition = v, path, duration);

        // Runs through the waypoints at an even speed (curves drawn as straight lines); OnWaypointChange gets the index of the waypoint headed for.
        static Tweener Path(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3[] path, float duration)
        {
            Vector3[] pts = null;
            float[] at = null;
            int waypoint = -1;
            Tweener tw = null;
            tw = new Tweener(t, duration)
            {
                startup = () =>
                {
                    pts = path.Prepend(get()).ToArray();
                    at = new float[pts.Length];
                    for (int i = 1; i < pts.Length; i++) at[i] = at[i - 1] + Vector3.Distance(pts[i - 1], pts[i]);
                },
                apply = f =>
                {
                    if (path.Length == 0) return;
                    float dist = f * at[at.Length - 1];
                    int i = 1;
                    while (i < pts.Length - 1 && at[i] < dist) i++;
                    float len = at[i] - at[i - 1];
                    set(pts[i - 1] + (pts[i] - pts[i - 1]) * (len > 0 ? (dist - at[i - 1]) / len : 1f));
                    if (i - 1 != waypoint) { waypoint = i - 1; tw.onWaypointChange?.Invoke(waypoint); }
                }
            };
            return tw;
        }

        public static Tweener DOColor(this Graphic g, Color endValue, float duration) => To(g, () => g.color, c => g.color = c, endValue, duration);
        public static Tweener DOFade(this Graphic g, float endValue, float duration) => To(g, () => g.color.a, a => g.color = Alpha(g.color, a), endValue, duration);
        public static Tweener DOFillAmount(this Image i, float endValue, float duration) => To(i, () => i.fillAmount, v => i.fillAmount = v, endValue, duration);
        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration) => To(r, () => r.color, c => r.color = c, endValue, duration);
        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) => To(r, () => r.color.a, a => r.color = Alpha(r.color, a), endValue, duration);
        public static Tweener DOColor(this Material m, Color endValue, float duration) => To(m, () => m.color, c => m.color = c, endValue, duration);
        public static Tweener DOFloat(this Material m, float endValue, string property, float duration) => To(m, () => m.GetFloat(property), v => m.SetFloat(property, v), endValue, duration);

        /// <summary>
        /// Takes no complete flag; DOTween's DOKill can complete the tweens before it kills them.
        /// </summary>
        public static int DOKill(this Component target) => DOTween.Kill(target);
    }
}
