// Stand-in for DOTween's shortcut extension methods on Transform and RectTransform (namespace
// DG.Tweening): the moves, the blendable move, the position shake, and kill/pause/play by target.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static readonly System.Random random = new System.Random();

        private static float Lerp(float a, float b, float t) { return a + (b - a) * t; }

        private static Tweener Start(object target, float duration, Action begin, Action<float> apply)
        {
            Tweener t = new ActionTweener(target, duration, begin, apply);
            TweenRunner.Add(t);
            return t;
        }

        /// <summary>Moves the world position to endValue.</summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default(Vector3);
            return Start(target, duration,
                () => from = target.position,
                e => target.position = new Vector3(
                    Lerp(from.x, endValue.x, e), Lerp(from.y, endValue.y, e), Lerp(from.z, endValue.z, e)));
        }

        /// <summary>Moves the world x (y, z) to endValue; the other axes are left as they are.</summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float duration) { return DOMoveAxis(target, 0, endValue, duration); }
        public static Tweener DOMoveY(this Transform target, float endValue, float duration) { return DOMoveAxis(target, 1, endValue, duration); }
        public static Tweener DOMoveZ(this Transform target, float endValue, float duration) { return DOMoveAxis(target, 2, endValue, duration); }

        private static Tweener DOMoveAxis(Transform target, int axis, float endValue, float duration)
        {
            float from = 0f;
            return Start(target, duration,
                () => from = target.position[axis],
                e => { Vector3 p = target.position; p[axis] = Lerp(from, endValue, e); target.position = p; });
        }

        /// <summary>
        /// Moves the world position by byValue. Each step adds only its own share of the move, so
        /// several of these, or other moves, on one transform add up.
        /// </summary>
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            float applied = 0f;
            return Start(target, duration,
                () => applied = 0f,
                e =>
                {
                    float share = e - applied;
                    applied = e;
                    Vector3 p = target.position;
                    target.position = new Vector3(
                        p.x + byValue.x * share, p.y + byValue.y * share, p.z + byValue.z * share);
                });
        }

        /// <summary>
        /// Shakes the local position randomly around where it was at the start, changing direction
        /// about vibrato times a second, and puts it back there at the end. With fadeOut the shake
        /// shrinks to nothing over the duration. randomness is accepted and not used.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f,
            int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Vector3 origin = default(Vector3);
            int shakes = Math.Max(1, (int)Math.Round(vibrato * duration));
            int segment = -1;
            Vector3 fromOffset = default(Vector3);
            Vector3 toOffset = default(Vector3);
            Tweener tween = null;
            tween = Start(target, duration,
                () => origin = target.localPosition,
                e =>
                {
                    Vector3 offset;
                    if (e >= 1f)
                    {
                        offset = new Vector3(0f, 0f, 0f);
                    }
                    else
                    {
                        float at = e * shakes;
                        int index = (int)at;
                        while (segment < index)
                        {
                            segment++;
                            fromOffset = toOffset;
                            float size = strength * (fadeOut ? 1f - (float)(segment + 1) / shakes : 1f);
                            toOffset = RandomDirection(size);
                        }
                        float f = at - index;
                        offset = new Vector3(Lerp(fromOffset.x, toOffset.x, f),
                            Lerp(fromOffset.y, toOffset.y, f), Lerp(fromOffset.z, toOffset.z, f));
                    }
                    Vector3 p = new Vector3(origin.x + offset.x, origin.y + offset.y, origin.z + offset.z);
                    if (snapping) p = new Vector3((float)Math.Round(p.x), (float)Math.Round(p.y), (float)Math.Round(p.z));
                    target.localPosition = p;
                });
            return tween;
        }

        private static Vector3 RandomDirection(float length)
        {
            // A uniform direction on the sphere, scaled to length.
            double z = random.NextDouble() * 2 - 1;
            double angle = random.NextDouble() * 2 * Math.PI;
            double r = Math.Sqrt(1 - z * z);
            return new Vector3((float)(r * Math.Cos(angle) * length), (float)(r * Math.Sin(angle) * length), (float)(z * length));
        }

        /// <summary>Moves anchoredPosition to endValue.</summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 from = default(Vector2);
            return Start(target, duration,
                () => from = target.anchoredPosition,
                e =>
                {
                    float x = Lerp(from.x, endValue.x, e);
                    float y = Lerp(from.y, endValue.y, e);
                    if (snapping) { x = (float)Math.Round(x); y = (float)Math.Round(y); }
                    target.anchoredPosition = new Vector2(x, y);
                });
        }

        /// <summary>Stops every tween of this target without calling OnComplete (the game never asks to complete them).</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            List<Tween> tweens = TweenRunner.TweensOf(target);
            foreach (Tween t in tweens) t.finished = true;
            return tweens.Count;
        }

        /// <summary>Holds every tween of this target where it is. Returns how many were paused.</summary>
        public static int DOPause(this Component target)
        {
            int count = 0;
            foreach (Tween t in TweenRunner.TweensOf(target))
            {
                if (!t.paused) { t.paused = true; count++; }
            }
            return count;
        }

        /// <summary>Resumes the held tweens of this target. Returns how many were resumed.</summary>
        public static int DOPlay(this Component target)
        {
            int count = 0;
            foreach (Tween t in TweenRunner.TweensOf(target))
            {
                if (t.paused) { t.paused = false; count++; }
            }
            return count;
        }
    }
}
