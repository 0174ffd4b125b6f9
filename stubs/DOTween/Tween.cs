// Stand-in for the DOTween library (DG.Tweening): tweens over time with ease, delay, loops and callbacks,
// advanced each frame by a hidden runner object "[DOTween]".
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    internal class DOTweenComponent : MonoBehaviour
    {
        internal readonly List<Tween> tweens = new List<Tween>();

        private void Update()
        {
            foreach (Tween tween in tweens.ToList())
            {
                if (!tween.killed) tween.Step(Time.deltaTime);
                if (tween.killed) tweens.Remove(tween);
            }
        }
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        Linear,
        InQuad
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public class Tween
    {
        internal Object target;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal bool playing = true, started, killed;
        internal TweenCallback onComplete;
        internal Action begin;
        internal Action<float> apply;
        internal Vector3[] path;

        internal void Step(float dt)
        {
            if (target is not null && !target)
            {
                killed = true;
                return;
            }
            if (!playing) return;
            elapsed += dt;
            if (elapsed < delay) return;
            if (!started)
            {
                started = true;
                begin?.Invoke();
            }
            float t = elapsed - delay;
            bool done = duration <= 0f || (loops >= 0 && t >= duration * loops);
            float p = loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f;
            if (!done)
            {
                int loop = (int)(t / duration);
                p = t / duration - loop;
                if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            }
            apply(Eased(p));
            if (done) Complete();
        }

        internal void Complete()
        {
            killed = true;
            onComplete?.Invoke();
        }

        private float Eased(float p)
        {
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InQuad: return p * p;
                default: return p * (2f - p);
            }
        }
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        private static DOTweenComponent runner;

        internal static List<Tween> Tweens
        {
            get
            {
                if (runner == null)
                {
                    var go = new GameObject("[DOTween]");
                    Object.DontDestroyOnLoad(go);
                    runner = go.AddComponent<DOTweenComponent>();
                }
                return runner.tweens;
            }
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(null, getter, setter, endValue, duration, (a, b, p) => a + (b - a) * p);
        }

        internal static Tweener Make<T>(Object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            T start = default;
            var tween = new Tweener { target = target, duration = duration };
            tween.begin = () => start = getter();
            tween.apply = p => setter(lerp(start, endValue, p));
            Tweens.Add(tween);
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            t.killed = true;
            if (!complete) return;
            if (!t.started) t.begin?.Invoke();
            t.apply(1f);
            t.Complete();
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null) t.playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null) t.playing = true;
            return t;
        }

        public static Vector3[] PathGetDrawPoints(this Tween t, int subdivisionsXSegment = 10)
        {
            var points = new List<Vector3>();
            for (int i = 0; i < t.path.Length - 1; i++)
            {
                for (int k = 0; k < subdivisionsXSegment; k++)
                {
                    points.Add(t.path[i] + (t.path[i + 1] - t.path[i]) * ((float)k / subdivisionsXSegment));
                }
            }
            points.Add(t.path[t.path.Length - 1]);
            return points.ToArray();
        }
    }
}
