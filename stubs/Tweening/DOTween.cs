// Stand-in for DOTween (DG.Tweening): a working replacement; the tweens the scripts start run every frame from a hidden driver object and call their callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, InOutQuad }

    public enum LoopType { Restart, Yoyo }

    public enum PathType { CatmullRom }

    public enum PathMode { Sidescroller2D }

    public delegate void TweenCallback();

    public class Tweener
    {
        readonly UnityEngine.Object target;
        readonly float duration;
        readonly Action startup;
        readonly Action<float> apply;
        float delay;
        float elapsed;
        int loops = 1;
        LoopType loopType;
        Ease ease = Ease.OutQuad;
        TweenCallback onComplete;
        bool started;
        bool finished;

        internal Tweener(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
            DOTweenDriver.Add(this);
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tweener SetLoops(int loops, LoopType loopType)
        {
            // A negative count such as -1 gives a single play here, whereas DOTween treats -1 as
            // looping without end.
            this.loops = Math.Max(1, loops);
            this.loopType = loopType;
            return this;
        }

        public Tweener SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        // Tweens start playing as soon as they are made.
        public Tweener Play()
        {
            return this;
        }

        // Moves the tween on by one frame; false once it has finished or its target is destroyed.
        internal bool Step(float dt)
        {
            if (finished || target == null) return false;
            elapsed += dt;
            if (elapsed < delay) return true;
            if (!started)
            {
                started = true;
                startup();
            }
            float t = duration > 0f ? (elapsed - delay) / duration : loops;
            bool done = t >= loops;
            int loop = done ? loops - 1 : (int)t;
            float p = done ? 1f : t - loop;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            apply(Evaluate(p));
            finished = done;
            if (done && onComplete != null) onComplete();
            return !done;
        }

        float Evaluate(float p)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return p;
                case Ease.InOutQuad:
                    return p < 0.5f ? 2f * p * p : 1f - 2f * (1f - p) * (1f - p);
                default:
                    return p * (2f - p);
            }
        }
    }

    class DOTweenDriver : MonoBehaviour
    {
        static DOTweenDriver instance;
        readonly List<Tweener> tweens = new List<Tweener>();

        internal static void Add(Tweener tween)
        {
            if (instance == null) instance = new GameObject("[DOTween]").AddComponent<DOTweenDriver>();
            instance.tweens.Add(tween);
        }

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tweener tween in tweens.ToArray())
                if (!tween.Step(dt)) tweens.Remove(tween);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            Vector3 end = new Vector3(endValue, endValue, endValue);
            return new Tweener(target, duration, () => start = target.localScale, p => target.localScale = Vector3.LerpUnclamped(start, end, p));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.color.a, p =>
            {
                Color c = target.color;
                c.a = start + (endValue - start) * p;
                target.color = c;
            });
        }

        // Goes from the current position through the waypoints along a Catmull-Rom curve at an even
        // speed, measured on resolution samples per section.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution, Color gizmoColor)
        {
            List<Vector3> samples = new List<Vector3>();
            List<float> lengths = new List<float>();
            return new Tweener(target, duration, () =>
            {
                List<Vector3> points = new List<Vector3> { target.position };
                points.AddRange(path);
                int steps = Math.Max(1, resolution);
                for (int i = 0; i < points.Count - 1; i++)
                {
                    Vector3 a = points[Math.Max(i - 1, 0)], b = points[i], c = points[i + 1], d = points[Math.Min(i + 2, points.Count - 1)];
                    for (int s = 0; s < steps; s++) samples.Add(CatmullRom(a, b, c, d, (float)s / steps));
                }
                samples.Add(points[points.Count - 1]);
                lengths.Add(0f);
                for (int i = 1; i < samples.Count; i++) lengths.Add(lengths[i - 1] + Vector3.Distance(samples[i - 1], samples[i]));
            }, p =>
            {
                float distance = p * lengths[lengths.Count - 1];
                int i = 1;
                while (i < samples.Count - 1 && lengths[i] < distance) i++;
                float span = lengths[i] - lengths[i - 1];
                target.position = Vector3.LerpUnclamped(samples[i - 1], samples[i], span > 0f ? (distance - lengths[i - 1]) / span : 1f);
            });
        }

        static Vector3 CatmullRom(Vector3 a, Vector3 b, Vector3 c, Vector3 d, float t)
        {
            return 0.5f * (2f * b + (c - a) * t + (2f * a - 5f * b + 4f * c - d) * (t * t) + (3f * b - a - 3f * c + d) * (t * t * t));
        }
    }
}
