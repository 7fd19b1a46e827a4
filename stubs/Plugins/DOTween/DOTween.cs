// Stand-in for DOTween (DG.Tweening): the Transform shortcuts the scripts use, easing, delay and Kill, run on game time by one kept runner object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InBack, OutBack, InCirc, OutCirc, InExpo, OutExpo, OutElastic }

    public enum RotateMode { Fast }

    public class Tween
    {
        internal Transform target;
        internal Func<Vector3> getter;
        internal Action<Vector3> setter;
        internal Vector3 from, to;
        internal bool angles, started;
        internal float duration, delay, elapsed;
        /// <summary>
        /// Tweens start linear here, while DOTween's default ease is OutQuad unless its settings
        /// change it.
        /// </summary>
        Ease ease = Ease.Linear;

        public Tween SetEase(Ease ease) { this.ease = ease; return this; }
        public Tween SetDelay(float delay) { this.delay = delay; return this; }

        void Start()
        {
            started = true;
            from = getter();
            if (angles) to = from + new Vector3(Shortest(from.x, to.x), Shortest(from.y, to.y), Shortest(from.z, to.z));
        }

        static float Shortest(float a, float b)
        {
            float d = (b - a) % 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }

        // Advances by dt; false once the tween has ended (or its target is gone).
        internal bool Step(float dt)
        {
            if (target == null) return false;
            elapsed += dt;
            if (elapsed < delay) return true;
            if (!started) Start();
            float p = duration > 0f ? Math.Min((elapsed - delay) / duration, 1f) : 1f;
            setter(from + (to - from) * Eased(p));
            return p < 1f;
        }

        internal void Complete()
        {
            if (target == null) return;
            if (!started) Start();
            setter(to);
        }

        float Eased(float p)
        {
            const float s = 1.70158f;
            float q = p - 1f;
            switch (ease)
            {
                case Ease.InBack: return p * p * ((s + 1f) * p - s);
                case Ease.OutBack: return q * q * ((s + 1f) * q + s) + 1f;
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - p * p);
                case Ease.OutCirc: return (float)Math.Sqrt(1f - q * q);
                case Ease.InExpo: return p == 0f ? 0f : (float)Math.Pow(2, 10 * q);
                case Ease.OutExpo: return p == 1f ? 1f : 1f - (float)Math.Pow(2, -10 * p);
                case Ease.OutElastic: return p == 1f ? 1f : (float)(Math.Pow(2, -10 * p) * Math.Sin((p - 0.075) * 2 * Math.PI / 0.3)) + 1f;
                default: return p;
            }
        }
    }

    public class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static GameObject runner;

        internal static Tween Add(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 to, float duration, bool angles)
        {
            if (runner == null)
            {
                runner = new GameObject("[DOTween]");
                runner.AddComponent<DOTweenComponent>();
                UnityEngine.Object.DontDestroyOnLoad(runner);
            }
            Tween t = new Tween { target = target, getter = getter, setter = setter, to = to, duration = duration, angles = angles };
            tweens.Add(t);
            return t;
        }

        internal static void Step(float dt)
        {
            foreach (Tween t in tweens.ToArray())
                if (tweens.Contains(t) && !t.Step(dt)) tweens.Remove(t);
        }

        // Kills the tweens whose target is this object (the Transform for the shortcuts), first sending them to their end if complete.
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                // Only the target is compared here, while DOTween also kills tweens whose id
                // equals the argument.
                if (!ReferenceEquals(t.target, targetOrId)) continue;
                tweens.Remove(t);
                if (complete) t.Complete();
                n++;
            }
            return n;
        }
    }

    class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Step(Time.deltaTime);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Add(t, () => t.position, v => t.position = v, endValue, duration, false);
        }

        public static Tween DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Add(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, false);
        }

        public static Tween DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Add(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration, true);
        }

        public static Tween DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Add(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration, true);
        }

        public static Tween DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Add(t, () => t.localScale, v => t.localScale = v, endValue, duration, false);
        }

        public static int DOKill(this Transform t, bool complete = false)
        {
            return DOTween.Kill(t, complete);
        }
    }
}
