// Stand-in for DOTween (DG.Tweening): a small tween engine driven by the engine stand-in's frames. Not the real library.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only two eases exist here, while DOTween's Ease has many more, such as InQuad and OutBounce.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad
    }

    public class Tween
    {
        internal Component target;
        internal float duration;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool started;
        internal bool killed;
        internal TweenCallback onComplete;

        // Reads the start value (on the tween's first frame) and sets the value for an eased 0..1.
        internal Action begin;
        internal Action<float> apply;

        /// <summary>
        /// OnComplete and SetEase return Tween here, so a chain no longer has its Tweener type;
        /// DOTween's generic versions return the caller's own type.
        /// </summary>
        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }
    }

    /// <summary>
    /// Adds nothing here, unlike DOTween's Tweener, which also has ChangeStartValue, ChangeEndValue
    /// and ChangeValues.
    /// </summary>
    public class Tweener : Tween
    {
    }

    // Runs every live tween once a frame, after Update and the coroutines.
    static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            EngineLoop.Ticking += Tick;
        }

        internal static Tweener Add(Component target, float duration, Action begin, Action<float> apply)
        {
            Tweener tween = new Tweener();
            tween.target = target;
            tween.duration = duration;
            tween.begin = begin;
            tween.apply = apply;
            tweens.Add(tween);
            return tween;
        }

        static void Tick()
        {
            // Tweens made during this tick (by a callback) start on the next frame.
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.killed)
                {
                    continue;
                }
                if (tween.target == null)
                {
                    // Its target was destroyed: dropped without a word.
                    tween.killed = true;
                    continue;
                }
                tween.elapsed += Time.deltaTime;
                if (tween.elapsed >= tween.duration - 0.0001f)
                {
                    Complete(tween);
                }
                else
                {
                    Run(tween, Evaluate(tween.ease, tween.elapsed / tween.duration));
                }
            }
            tweens.RemoveAll(delegate(Tween t) { return t.killed; });
        }

        static void Run(Tween tween, float t)
        {
            try
            {
                if (!tween.started)
                {
                    tween.started = true;
                    tween.begin();
                }
                tween.apply(t);
            }
            catch (Exception e)
            {
                tween.killed = true;
                Debug.LogException(e);
            }
        }

        // Sets the exact end value, then calls OnComplete.
        static void Complete(Tween tween)
        {
            Run(tween, 1f);
            if (tween.killed)
            {
                return;
            }
            tween.killed = true;
            if (tween.onComplete != null)
            {
                try
                {
                    tween.onComplete();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static int Kill(Component target, bool complete)
        {
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.killed || !ReferenceEquals(tween.target, target))
                {
                    continue;
                }
                if (complete)
                {
                    Complete(tween);
                }
                tween.killed = true;
                count++;
            }
            return count;
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                default:
                    // OutQuad, DOTween's default ease.
                    return 1f - (1f - t) * (1f - t);
            }
        }

        // Exactly b at the end.
        internal static float Lerp(float a, float b, float t)
        {
            return t >= 1f ? b : a + (b - a) * t;
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            float from = 0f;
            return TweenManager.Add(target, duration,
                delegate { from = target.volume; },
                delegate(float t) { target.volume = TweenManager.Lerp(from, endValue, t); });
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float from = 0f;
            return TweenManager.Add(target, duration,
                delegate { from = target.color.a; },
                delegate(float t)
                {
                    Color c = target.color;
                    c.a = TweenManager.Lerp(from, endValue, t);
                    target.color = c;
                });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = 0f;
            return TweenManager.Add(target, duration,
                delegate { from = target.alpha; },
                delegate(float t) { target.alpha = TweenManager.Lerp(from, endValue, t); });
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            float from = 0f;
            return TweenManager.Add(target, duration,
                delegate { from = target.fillAmount; },
                delegate(float t) { target.fillAmount = TweenManager.Lerp(from, endValue, t); });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return TweenManager.Add(target, duration,
                delegate { from = target.position; },
                delegate(float t) { target.position = TweenManager.Lerp(from, endValue, t); });
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
        {
            float from = 0f;
            return TweenManager.Add(target, duration,
                delegate { from = target.localPosition.z; },
                delegate(float t)
                {
                    Vector3 p = target.localPosition;
                    p.z = TweenManager.Lerp(from, endValue, t);
                    target.localPosition = p;
                });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return TweenManager.Add(target, duration,
                delegate { from = target.localScale; },
                delegate(float t) { target.localScale = TweenManager.Lerp(from, endValue, t); });
        }

        // Kills the tweens running on this component; complete = true first jumps them to their end (and OnComplete).
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.Kill(target, complete);
        }
    }
}
