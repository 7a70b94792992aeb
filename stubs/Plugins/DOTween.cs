// Stand-in for DOTween (DG.Tweening): a tween moves its value over its duration on the frame clock, then calls OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public abstract class Tween
    {
        static readonly List<Tween> running = new List<Tween>();
        static bool hooked;

        public TweenCallback onComplete;
        internal Ease ease = Ease.OutQuad;
        /// <summary>
        /// autoKill is stored but never read, so in this stub a tween is always removed on
        /// completion even after SetAutoKill(false), unlike DOTween, which keeps such a tween for
        /// reuse.
        /// </summary>
        internal bool autoKill = true;
        internal float duration;
        internal float elapsed;
        internal bool started;
        internal bool killed;

        internal Tween(float duration)
        {
            this.duration = duration;
            if (!hooked)
            {
                hooked = true;
                Engine.OnFrame += UpdateAll;
            }
            running.Add(this);
        }

        public bool IsActive() => !killed;

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete)
            {
                Apply(1f);
                onComplete?.Invoke();
            }
            killed = true;
        }

        internal abstract bool TargetAlive { get; }
        internal abstract void Begin();
        internal abstract void Apply(float t);

        static void UpdateAll()
        {
            foreach (Tween tw in running.ToArray())
            {
                if (tw.killed || !tw.TargetAlive)
                {
                    running.Remove(tw);
                    continue;
                }
                if (!tw.started)
                {
                    tw.started = true;
                    tw.Begin();
                }
                tw.elapsed += Time.deltaTime;
                float t = tw.duration <= 0 ? 1f : Mathf.Clamp01(tw.elapsed / tw.duration);
                tw.Apply(Eased(tw.ease, t));
                if (t >= 1f)
                {
                    tw.killed = true;
                    running.Remove(tw);
                    try
                    {
                        tw.onComplete?.Invoke();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        static float Eased(Ease e, float t)
        {
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(float duration) : base(duration) { }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping argument is ignored in this stub, so positions are never rounded, unlike
        /// DOTween, which snaps values to whole numbers when it is true.
        /// </summary>
        public static Core.TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Core.TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions>(target, duration,
                () => target.localPosition, v => target.localPosition = v, from => new Vector3(endValue, from.y, from.z));
        }

        public static Core.TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Core.TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions>(target, duration,
                () => target.localPosition, v => target.localPosition = v, from => new Vector3(from.x, endValue, from.z));
        }

        public static Core.TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Core.TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions>(target, duration,
                () => target.localPosition, v => target.localPosition = v, from => endValue);
        }

        /// <summary>Turns the euler angles to the end value; FastBeyond360 goes the whole way, past 360.</summary>
        public static Core.TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // The mode is ignored in this stub: the euler angles read at start are interpolated
            // component by component toward endValue, whereas DOTween's Fast mode takes the
            // shortest rotation.
            return new Core.TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions>(target, duration,
                () => target.eulerAngles, v => target.eulerAngles = v, from => endValue);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetAutoKill<T>(this T t) where T : Tween => SetAutoKill(t, true);

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions { }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener
    {
        readonly UnityEngine.Object target;
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Func<Vector3, Vector3> end;
        Vector3 from, to;

        internal TweenerCore(UnityEngine.Object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Func<Vector3, Vector3> end) : base(duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
        }

        internal override bool TargetAlive => target != null;

        internal override void Begin()
        {
            from = getter();
            to = end(from);
        }

        internal override void Apply(float t)
        {
            if (!started) Begin();
            setter(from + (to - from) * t);
        }
    }
}
