// Stand-in for the DOTween tweening library (namespace DG.Tweening): the tween objects, their
// chaining settings, the ease curves and the hidden runner that advances them every frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>Ease curves: the default (OutQuad) and the one the game asks for.</summary>
    public enum Ease
    {
        OutQuad,
        InOutExpo
    }

    /// <summary>
    /// A running tween. It reads its start value from the target at its first step, advances by
    /// Time.deltaTime each frame, calls OnUpdate after each step and OnComplete once at the end.
    /// A tween whose target has been destroyed ends quietly.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal bool started;
        internal bool paused;
        internal bool finished;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal TweenCallback onUpdate;

        internal abstract void Begin();
        internal abstract void Apply(float easedProgress);

        internal bool TargetAlive
        {
            get
            {
                UnityEngine.Object unityTarget = target as UnityEngine.Object;
                if (unityTarget is not null) return unityTarget != null;
                return target != null;
            }
        }

        /// <summary>Advances one frame. Returns true when the tween is over.</summary>
        internal bool Step(float deltaTime)
        {
            if (finished) return true;
            if (!TargetAlive) { finished = true; return true; }
            if (paused) return false;
            if (!started) { started = true; Begin(); }
            elapsed += deltaTime;
            float progress = duration <= 0f ? 1f : Math.Min(elapsed / duration, 1f);
            Apply(EaseCurve.Evaluate(ease, progress));
            onUpdate?.Invoke();
            if (finished) return true;          // killed from inside OnUpdate
            if (progress >= 1f)
            {
                finished = true;
                onComplete?.Invoke();
                return true;
            }
            return false;
        }
    }

    public abstract class Tweener : Tween
    {
    }

    /// <summary>A tweener whose start capture and per-step write are given as delegates.</summary>
    internal sealed class ActionTweener : Tweener
    {
        private readonly Action begin;
        private readonly Action<float> apply;

        internal ActionTweener(object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
        }

        internal override void Begin() { begin(); }
        internal override void Apply(float easedProgress) { apply(easedProgress); }
    }

    /// <summary>Chaining settings: each returns the tween it was called on.</summary>
    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onUpdate = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }
    }

    internal static class EaseCurve
    {
        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            if (ease == Ease.InOutExpo)
                return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
            return t * (2f - t);
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>
    /// Advances every live tween once a frame. Lives on the hidden "[DOTween]" object, created on
    /// the first tween and kept across scene loads; if that object is destroyed, the next tween
    /// makes a new one and the tweens of the old one are dropped.
    /// </summary>
    public sealed class TweenRunner : MonoBehaviour
    {
        private static GameObject runnerObject;
        private static TweenRunner runner;

        private readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (runnerObject == null || runner == null)
            {
                runnerObject = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(runnerObject);
                runner = runnerObject.AddComponent<TweenRunner>();
            }
            runner.tweens.Add(tween);
        }

        /// <summary>The live tweens of the current runner whose target is the given object.</summary>
        internal static List<Tween> TweensOf(object target)
        {
            List<Tween> found = new List<Tween>();
            if (runnerObject == null || runner == null) return found;
            foreach (Tween t in runner.tweens)
            {
                if (!t.finished && ReferenceEquals(t.target, target)) found.Add(t);
            }
            return found;
        }

        void Update()
        {
            if (tweens.Count == 0) return;
            float deltaTime = Time.deltaTime;
            // Callbacks may start or kill tweens, so step a copy; new tweens wait for next frame.
            Tween[] current = tweens.ToArray();
            foreach (Tween t in current)
            {
                try
                {
                    t.Step(deltaTime);
                }
                catch (Exception e)
                {
                    // A callback's exception is logged as Unity logs a script's, and the others go on.
                    t.finished = true;
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => t.finished);
        }
    }
}
