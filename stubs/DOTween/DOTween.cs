// Stand-in for DOTween (DG.Tweening): tweens on Transform and UI Graphic, eases, loops and callbacks,
// run on the engine stand-in's frame loop. Own code written from what src/ calls; DOTween itself is
// not rebuilt.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    /// <summary>
    /// Keeps every live tween in one static list that Update walks each frame: a tween reads its
    /// start value on its first advance and moves by Time.deltaTime through its eased, looped
    /// progress. When the last loop ends, OnComplete runs and then the tween is killed, which calls
    /// OnKill; a tween whose target is destroyed is killed without OnComplete. Callbacks run inside
    /// Host.Guard.
    /// </summary>
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        Linear,
        OutQuad,
        InBack,
        OutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public abstract class Tween
    {
        internal Object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.Unset;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal TweenCallback onComplete, onKill;
        internal bool killed;
        // Reads the start value and gives back the setter for a progress (0 start, 1 end).
        internal Func<Action<float>> begin;
        Action<float> apply;

        // Advances by dt; true when the last loop has ended.
        internal bool Advance(float dt)
        {
            if (apply == null)
            {
                apply = begin();
            }
            elapsed += dt;
            while (duration > 0 && elapsed >= duration && (loops < 0 || completedLoops + 1 < loops))
            {
                elapsed -= duration;
                completedLoops++;
            }
            if (duration > 0 && elapsed < duration)
            {
                apply(Progress(completedLoops, elapsed / duration));
                return false;
            }
            apply(Progress(loops > 0 ? loops - 1 : completedLoops, 1));
            return true;
        }

        float Progress(int loop, float t)
        {
            switch (loopType)
            {
                case LoopType.Yoyo:
                    return Evaluate(loop % 2 == 1 ? 1 - t : t);
                case LoopType.Incremental:
                    return loop + Evaluate(t);
                default:
                    return Evaluate(t);
            }
        }

        float Evaluate(float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InBack:
                    return t * t * ((s + 1) * t - s);
                case Ease.OutBack:
                    float u = t - 1;
                    return u * u * ((s + 1) * u + s) + 1;
                default: // Unset and OutQuad, DOTween's default ease
                    return t * (2 - t);
            }
        }
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Host.FrameWork += Update;
            Host.Resetting += () =>
            {
                foreach (Tween t in tweens)
                {
                    t.killed = true;
                }
                tweens.Clear();
            };
        }

        public static int TotalPlayingTweens()
        {
            return tweens.Count;
        }

        internal static Tweener Add(Object target, float duration, Func<Action<float>> begin)
        {
            var t = new Tweener { target = target, duration = duration, begin = begin };
            tweens.Add(t);
            return t;
        }

        internal static int KillAll(Object target)
        {
            List<Tween> found = tweens.FindAll(t => ReferenceEquals(t.target, target));
            foreach (Tween t in found)
            {
                Kill(t);
            }
            return found.Count;
        }

        static void Kill(Tween t)
        {
            if (t.killed)
            {
                return;
            }
            t.killed = true;
            tweens.Remove(t);
            if (t.onKill != null)
            {
                Host.Guard(() => t.onKill());
            }
        }

        static void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed)
                {
                    continue;
                }
                if (t.target == null)
                {
                    Kill(t);
                    continue;
                }
                bool done = false;
                Host.Guard(() => done = t.Advance(Time.deltaTime));
                if (done && !t.killed)
                {
                    if (t.onComplete != null)
                    {
                        Host.Guard(() => t.onComplete());
                    }
                    Kill(t);
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Vector(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            return DOTween.Add(target, duration, () =>
            {
                Vector3 from = get(), change = end - from;
                return p => set(from + change * p);
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            // Euler angles are blended one by one from their current values, so 350 to 10 degrees
            // turns 340 degrees backwards, unlike DOTween's default rotate mode, which takes the
            // shortest way.
            return Vector(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(target, duration, () =>
            {
                float from = target.localPosition.y;
                return p =>
                {
                    Vector3 v = target.localPosition;
                    v.y = from + (endValue - from) * p;
                    target.localPosition = v;
                };
            });
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Add(target, duration, () =>
            {
                float from = target.color.a;
                return p =>
                {
                    Color c = target.color;
                    c.a = from + (endValue - from) * p;
                    target.color = c;
                };
            });
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return DOTween.Add(target, duration, () =>
            {
                Color a = target.color;
                return p => target.color = new Color(a.r + (endValue.r - a.r) * p, a.g + (endValue.g - a.g) * p,
                    a.b + (endValue.b - a.b) * p, a.a + (endValue.a - a.a) * p);
            });
        }

        public static int DOKill(this Transform target)
        {
            return DOTween.KillAll(target);
        }

        public static int DOKill(this Graphic target)
        {
            return DOTween.KillAll(target);
        }
    }
}
