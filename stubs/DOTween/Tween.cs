// Stands in for DOTween (Demigiant): the tween core. Every live tween is advanced once a frame from the
// engine stand-in's EngineHost.Ticking event, by scaled time or, after SetUpdate(true), by unscaled time.
// A tween captures its start values when it starts (after its delay) and stops when its target is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate void DOSetter<in T>(T value);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo }

    // Same order as DOTween's; each family runs In, Out, InOut (Easing relies on it).
    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    public abstract class Tween
    {
        internal object id, target;
        internal float delay, duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal bool independent, autoKill = true, playing = true, active = true;
        internal bool startedUp, completeFired, isComplete;
        internal float elapsed, lastP = -1;
        internal TweenCallback onComplete;

        // Delay plus all loops: the time this tween takes, also inside a Sequence.
        internal float Span => delay + (loops < 0 ? float.PositiveInfinity : duration * loops);
        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        internal abstract void Startup();
        internal abstract void ApplyAt(int loop, float t);

        // Shows the tween at position p (delay included), firing OnComplete when it first reaches its end.
        internal void Render(float p)
        {
            lastP = p;
            if (p < delay)
            {
                completeFired = false;
                if (startedUp)
                {
                    ApplyAt(0, 0);
                }
                return;
            }
            if (!startedUp)
            {
                startedUp = true;
                Startup();
            }
            float local = p - delay;
            bool atEnd = loops >= 0 && local >= duration * loops;
            int loop = 0;
            float t = duration;
            if (atEnd)
            {
                loop = loops - 1;
            }
            else if (duration > 0)
            {
                loop = (int)(local / duration);
                t = local - loop * duration;
            }
            ApplyAt(loop, t);
            if (!atEnd)
            {
                completeFired = false;
            }
            else if (!completeFired)
            {
                completeFired = true;
                onComplete?.Invoke();
            }
        }

        internal void Advance(float dt)
        {
            if (!playing || !active)
            {
                return;
            }
            if (TargetGone)
            {
                Kill();
                return;
            }
            elapsed += dt;
            Render(elapsed);
            if (active && loops >= 0 && elapsed >= Span)
            {
                Finish();
            }
        }

        void Finish()
        {
            isComplete = true;
            playing = false;
            if (autoKill)
            {
                Kill();
            }
        }

        public void Play()
        {
            if (active && !isComplete)
            {
                playing = true;
            }
        }

        public void Pause() => playing = false;

        // Rewinds to the start values (delay included) and plays again.
        public void Restart()
        {
            if (!active)
            {
                return;
            }
            elapsed = 0;
            isComplete = false;
            completeFired = false;
            if (startedUp)
            {
                Render(0);
            }
            playing = true;
        }

        public void Complete()
        {
            if (active && loops >= 0 && !isComplete)
            {
                elapsed = Span;
                Render(elapsed);
                Finish();
            }
        }

        public void Kill(bool complete = false)
        {
            if (!active)
            {
                return;
            }
            if (complete)
            {
                Complete();
            }
            active = false;
            playing = false;
        }

        // A yield instruction that waits until the tween completes or is killed.
        public CustomYieldInstruction WaitForCompletion() => new WaitForTween(this);

        sealed class WaitForTween : CustomYieldInstruction
        {
            readonly Tween t;
            public WaitForTween(Tween t) => this.t = t;
            public override bool keepWaiting => t.active && !t.isComplete;
        }
    }

    // A tween of values: the setup captures the start values and returns the function that applies an eased 0..1.
    public class Tweener : Tween
    {
        readonly Func<Action<float>> setup;
        Action<float> apply;

        internal Tweener(object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
            ease = Ease.OutQuad;
        }

        internal override void Startup() => apply = setup();

        internal override void ApplyAt(int loop, float t)
        {
            if (TargetGone)
            {
                return;
            }
            float n = duration > 0 ? t / duration : 1;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                n = 1 - n;
            }
            apply(Easing.Eval(ease, n));
        }
    }

    public class Sequence : Tween
    {
        readonly List<(float at, Tween t)> items = new List<(float, Tween)>();
        int lastLoop = -1;

        internal Sequence() => ease = Ease.Linear;

        public Sequence Append(Tween t) => Insert(duration, t);

        public Sequence Insert(float atPosition, Tween t)
        {
            TweenManager.Nest(t);
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            items.Add((atPosition, t));
            duration = Math.Max(duration, atPosition + t.Span);
            return this;
        }

        internal override void Startup() { }

        internal override void ApplyAt(int loop, float t)
        {
            if (loop != lastLoop && lastLoop >= 0)
            {
                // Ends the previous loop first so its last children reach their end values.
                RenderItems(Local(lastLoop, duration));
            }
            lastLoop = loop;
            RenderItems(Local(loop, t));
        }

        float Local(int loop, float t)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                t = duration - t;
            }
            return duration > 0 ? Easing.Eval(ease, t / duration) * duration : 0;
        }

        // Rewinds (last first) the children not reached yet, then plays the reached ones in order.
        void RenderItems(float t)
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                var (at, c) = items[i];
                if (at > t && c.startedUp && c.lastP != 0)
                {
                    c.Render(0);
                }
            }
            foreach (var (at, c) in items)
            {
                float p = Math.Min(t - at, c.Span);
                if (at <= t && p != c.lastP)
                {
                    c.Render(p);
                }
            }
        }
    }

    static class TweenManager
    {
        static readonly List<Tween> live = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            // Exactly one subscription, renewed in case the host cleared its listeners.
            EngineHost.Ticking -= Tick;
            EngineHost.Ticking += Tick;
            live.Add(t);
            return t;
        }

        internal static void Nest(Tween t) => live.Remove(t);

        static void Tick(float scaled, float unscaled)
        {
            foreach (Tween t in live.ToArray())
            {
                t.Advance(t.independent ? unscaled : scaled);
            }
            live.RemoveAll(t => !t.active);
        }

        internal static int Kill(object idOrTarget, bool complete)
        {
            int n = 0;
            foreach (Tween t in live.ToArray())
            {
                if (t.active && (Equals(t.id, idOrTarget) || Equals(t.target, idOrTarget)))
                {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }
    }

    static class Easing
    {
        internal static float Eval(Ease e, float t)
        {
            if (e == Ease.Unset)
            {
                e = Ease.OutQuad;
            }
            if (e == Ease.Linear)
            {
                return t;
            }
            int k = e - Ease.InSine, family = k / 3;
            switch (k % 3)
            {
                case 0: return In(family, t);
                case 1: return 1 - In(family, 1 - t);
                // Each InOut ease mirrors its In curve, so InOutBack keeps the 1.70158 overshoot
                // and InOutElastic keeps the 0.3 period; DOTween scales these up for its InOut
                // forms (by 1.525 and 1.5), so those two curves differ from the library's.
                default: return t < 0.5f ? In(family, 2 * t) / 2 : 1 - In(family, 2 - 2 * t) / 2;
            }
        }

        static float In(int family, float t)
        {
            switch (family)
            {
                case 0: return 1 - MathF.Cos(t * MathF.PI / 2);
                case 1: return t * t;
                case 2: return t * t * t;
                case 3: return t * t * t * t;
                case 4: return t * t * t * t * t;
                case 5: return t <= 0 ? 0 : MathF.Pow(2, 10 * (t - 1));
                case 6: return 1 - MathF.Sqrt(Math.Max(0, 1 - t * t));
                case 7: return t <= 0 || t >= 1 ? t : -MathF.Pow(2, 10 * (t - 1)) * MathF.Sin((t - 1.075f) * 2 * MathF.PI / 0.3f);
                // The overshoot is fixed here because this stub's SetEase takes no overshoot or
                // period argument; DOTween accepts one, and 1.70158 is only its default.
                case 8: return t * t * (2.70158f * t - 1.70158f);
                default: return 1 - BounceOut(1 - t);
            }
        }

        static float BounceOut(float t)
        {
            const float k = 7.5625f, d = 2.75f;
            if (t < 1 / d)
            {
                return k * t * t;
            }
            if (t < 2 / d)
            {
                t -= 1.5f / d;
                return k * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return k * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return k * t * t + 0.984375f;
        }
    }
}
