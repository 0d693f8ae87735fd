// Stand-in for DOTween (Demigiant): Init and a working DOShakePosition tween with OnComplete, advanced each frame by a hidden runner.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();
        static DOTweenRunner runner;

        /// <summary>
        /// Returns nothing in this stub, unlike DOTween's Init, which returns an IDOTweenInit
        /// settings object and takes optional recycling, safe-mode and logging arguments.
        /// </summary>
        public static void Init()
        {
            if (runner == null)
            {
                var go = new GameObject("~DOTween");
                runner = go.AddComponent<DOTweenRunner>();
                Object.DontDestroyOnLoad(go);
            }
        }

        internal static void Add(Tween t) { Init(); active.Add(t); }
    }

    // Advances every running tween with scaled time; a tween whose target is destroyed is dropped quietly.
    internal class DOTweenRunner : MonoBehaviour
    {
        void Update()
        {
            foreach (var t in DOTween.active.ToArray())
            {
                if (t.done) continue;
                if (!t.TargetAlive) { t.done = true; continue; }
                t.elapsed += Time.deltaTime;
                bool end = t.elapsed >= t.duration;
                try { t.Apply(end ? t.duration : t.elapsed); if (end) { t.done = true; t.onComplete?.Invoke(); } }
                catch (System.Exception e) { t.done = true; Debug.LogError(e); }
            }
            DOTween.active.RemoveAll(t => t.done);
        }
    }

    public abstract class Tween
    {
        internal float elapsed, duration;
        internal bool done;
        internal TweenCallback onComplete;
        internal abstract bool TargetAlive { get; }
        internal abstract void Apply(float time);
    }

    public abstract class Tweener : Tween { }

    // Shakes a transform's local position through alternating random offsets, then puts it back.
    sealed class ShakeTweener : Tweener
    {
        readonly Transform target;
        readonly Vector3 start;
        readonly Vector3[] points;

        internal ShakeTweener(Transform target, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            this.target = target;
            this.duration = duration;
            start = target.localPosition;
            int n = System.Math.Max(2, (int)System.Math.Round(vibrato * duration));
            points = new Vector3[n];
            float angle = Random.Range(0f, 360f);
            for (int i = 0; i < n - 1; i++)
            {
                float mag = strength * (fadeOut ? (float)(n - 1 - i) / (n - 1) : 1f);
                float rad = angle * Mathf.PI / 180f;
                var p = new Vector3(Mathf.Cos(rad) * mag, Mathf.Sin(rad) * mag, 0f);
                points[i] = snapping ? new Vector3((float)System.Math.Round(p.x), (float)System.Math.Round(p.y), 0f) : p;
                angle += 180f + Random.Range(-randomness, randomness);
            }
        }

        internal override bool TargetAlive => target != null;

        internal override void Apply(float time)
        {
            if (time >= duration) { target.localPosition = start; return; }
            float seg = duration / points.Length;
            int i = System.Math.Min((int)(time / seg), points.Length - 1);
            Vector3 a = i == 0 ? Vector3.zero : points[i - 1];
            float f = System.Math.Min((time - i * seg) / seg, 1f);
            target.localPosition = start + Vector3.Lerp(a, points[i], f);
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Every argument is required here, whereas DOTween gives all of them but duration default
        /// values.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            var t = new ShakeTweener(target, duration, strength, vibrato, randomness, snapping, fadeOut);
            DOTween.Add(t);
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}
