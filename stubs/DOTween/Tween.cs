// Stand-in for DOTween (DG.Tweening): tweens and sequences with easing and loops, advanced on the engine's frames.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// DOTween's Elastic, Bounce and Flash eases and its custom-curve easing are not part of this
    /// set.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InBack, OutBack, InOutBack
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum ScrambleMode { None, All, Uppercase, Lowercase, Numerals, Custom }

    public abstract class Tween
    {
        public float timeScale = 1;
        internal UnityEngine.Object target;
        internal float delay, duration, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool playing = true, active = true, completed;

        internal float FullDuration => delay + duration * Math.Max(loops, 1);

        internal bool TargetGone => (object)target != null && target == null;

        internal void Goto(float time)
        {
            position = time;
            if (time < delay)
            {
                return;
            }
            float local = time - delay;
            int loop = duration > 0 ? (int)(local / duration) : Math.Max(loops, 1);
            bool end = loops >= 0 && loop >= loops;
            if (end)
            {
                loop = loops - 1;
            }
            Apply(loop, end ? duration : local - loop * duration);
            if (end && !completed)
            {
                completed = true;
                DOTween.Safe(onComplete);
            }
        }

        protected abstract void Apply(int loop, float time);
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> setup;
        Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
        }

        protected override void Apply(int loop, float time)
        {
            if (TargetGone)
            {
                return;
            }
            apply ??= setup();
            float p = duration > 0 ? time / duration : 1;
            // Only Yoyo is handled, so Incremental loops replay like Restart here, whereas DOTween
            // starts each Incremental loop from the previous loop's end value.
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                p = 1 - p;
            }
            apply(Easing.Evaluate(ease, p));
        }
    }

    public class Sequence : Tween
    {
        class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        float lastAt, lastTime = -1;
        int loopDone;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t) => Add(duration, t, null);

        public Sequence Join(Tween t) => Add(lastAt, t, null);

        public Sequence AppendCallback(TweenCallback callback) => Add(duration, null, callback);

        public Sequence AppendInterval(float interval)
        {
            lastAt = duration;
            duration += interval;
            return this;
        }

        Sequence Add(float at, Tween t, TweenCallback callback)
        {
            if (t != null)
            {
                DOTween.tweens.Remove(t);
                duration = Math.Max(duration, at + t.FullDuration);
            }
            items.Add(new Item { at = at, tween = t, callback = callback });
            lastAt = at;
            return this;
        }

        /// <summary>
        /// The sequence's own ease and its Yoyo loop type are ignored, so nested tweens run on
        /// unwarped time, whereas DOTween eases and can reverse a sequence's whole timeline.
        /// </summary>
        protected override void Apply(int loop, float time)
        {
            while (loopDone < loop)
            {
                Run(duration);
                loopDone++;
                lastTime = -1;
                foreach (var item in items)
                {
                    if (item.tween != null)
                    {
                        item.tween.completed = false;
                    }
                }
            }
            Run(time);
        }

        void Run(float time)
        {
            foreach (var item in items)
            {
                Tween t = item.tween;
                if (t == null)
                {
                    if (lastTime < item.at && item.at <= time)
                    {
                        DOTween.Safe(item.callback);
                    }
                }
                else if (time >= item.at && t.active && !t.completed && !t.TargetGone)
                {
                    t.Goto(Math.Min(time - item.at, t.FullDuration));
                }
            }
            lastTime = time;
        }
    }

    static class Easing
    {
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
                default: return t * t * (2.70158f * t - 1.70158f);
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            if (ease == Ease.Linear)
            {
                return t;
            }
            int k = (ease == Ease.Unset ? (int)Ease.OutQuad : (int)ease) - 2;
            switch (k % 3)
            {
                case 0: return In(k / 3, t);
                case 1: return 1 - In(k / 3, 1 - t);
                default: return t < 0.5f ? In(k / 3, 2 * t) / 2 : 1 - In(k / 3, 2 - 2 * t) / 2;
            }
        }
    }
}
