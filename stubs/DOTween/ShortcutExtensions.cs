// Stand-in for DOTween's shortcut tweens on Transform (DG.Tweening.ShortcutExtensions).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// DOTween's DOMove and the local and single-axis moves below also take an optional
        /// snapping flag, which this stub lacks.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.localPosition.x, x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        // Jumps to a new random offset vibrato times a second, shrinking to none at the end.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato)
        {
            // DOTween defaults strength to 1 and vibrato to 10 and adds randomness, snapping and
            // fade-out options; this stub requires both arguments and always fades the shake out.
            Vector3 start = target.position, offset = Vector3.zero;
            int shake = -1;
            var tween = new Tweener { target = target, duration = duration, ease = Ease.Linear };
            tween.begin = () => start = target.position;
            tween.apply = p =>
            {
                int now = (int)(p * duration * vibrato);
                if (now != shake)
                {
                    shake = now;
                    offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * strength * (1f - p);
                }
                target.position = p >= 1f ? start : start + offset;
            };
            DOTween.Tweens.Add(tween);
            return tween;
        }

        // Straight segments from the current position through the waypoints at constant speed.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration)
        {
            // This stub supports only straight segments; DOTween's DOPath also takes a path type,
            // which defaults to linear, plus a path mode, a resolution and a gizmo colour.
            var tween = new Tweener { target = target, duration = duration };
            tween.begin = () => tween.path = new[] { target.position }.Concat(path).ToArray();
            tween.apply = p =>
            {
                Vector3[] points = tween.path;
                float left = p * Enumerable.Range(1, points.Length - 1).Sum(i => Vector3.Distance(points[i - 1], points[i]));
                int n = 1;
                while (n < points.Length - 1 && left > Vector3.Distance(points[n - 1], points[n])) left -= Vector3.Distance(points[n - 1], points[n++]);
                float length = Vector3.Distance(points[n - 1], points[n]);
                target.position = points[n - 1] + (points[n] - points[n - 1]) * (length > 0f ? Mathf.Min(left / length, 1f) : 1f);
            };
            DOTween.Tweens.Add(tween);
            return tween;
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            List<Tween> tweens = DOTween.Tweens.Where(t => t.target == target && !t.killed).ToList();
            foreach (Tween tween in tweens) tween.Kill(complete);
            return tweens.Count;
        }

        private static Tweener Float(Transform target, Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration)
        {
            return DOTween.Make(target, getter, setter, endValue, duration, (a, b, p) => a + (b - a) * p);
        }

        private static Tweener Vector(Transform target, Core.DOGetter<Vector3> getter, Core.DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, getter, setter, endValue, duration, (a, b, p) => a + (b - a) * p);
        }
    }
}
