// Stand-in for the DOTween tween library (DG.Tweening): tweens, sequences, eases and the tween runner.
// Tweens start on creation and advance once a frame by scaled time (StandIn.Engine.Ticked).
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InQuad, OutQuad, InOutQuad, OutQuart, OutSine }

    public enum LoopType { Restart, Yoyo }

    // Fast: the shortest way to the end angles. FastBeyond360: by the full difference, turning past 360.
    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        internal UnityEngine.Object target;     // null for a sequence
        internal float duration;                // one loop
        internal float delay;
        internal int loops = 1;                 // -1: endless
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool isRelative;
        internal TweenCallback onComplete;
        internal Sequence owner;                // set when put into a sequence: then the sequence drives it

        internal bool killed;
        internal bool playing = true;
        internal bool started;                  // start values taken
        internal bool completedOnce;            // inside a sequence: end reached (OnComplete sent)
        internal float elapsed;                 // time since the delay ended
        internal float delayElapsed;
        int lastLoop;

        // A tween whose target object was destroyed does nothing more.
        internal bool TargetGone { get { return !ReferenceEquals(target, null) && target == null; } }

        internal float LoopsDuration { get { return loops < 0 ? duration : duration * loops; } }

        // Takes the start values (the first time the tween runs).
        internal abstract void Startup();

        // Sets the values for an eased position (0 = start, 1 = end).
        internal abstract void Apply(float eased);

        // Sets the values for the start of the tween again.
        internal virtual void Rewind()
        {
            if (started) Apply(0f);
            completedOnce = false;
            lastLoop = 0;
        }

        // Goes to `time` seconds past the delay, over all loops.
        internal void GotoTime(float time)
        {
            if (duration <= 0f)
            {
                Apply(DOTween.Evaluate(ease, 1f));
                return;
            }
            int loop = (int)(time / duration);
            float local = time - loop * duration;
            if (loops >= 0 && loop >= loops)
            {
                loop = loops - 1;
                local = duration;
            }
            if (loop != lastLoop)
            {
                // The loop just left ends first (its end is the start again for a yoyo going back).
                if (loop > lastLoop) Apply(DOTween.Evaluate(ease, loopType == LoopType.Yoyo && lastLoop % 2 == 1 ? 0f : 1f));
                lastLoop = loop;
            }
            float p = local / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            Apply(DOTween.Evaluate(ease, p));
        }

        // One frame for a tween that runs on its own.
        internal void Tick(float dt)
        {
            if (killed || !playing || owner != null) return;
            if (TargetGone)
            {
                killed = true;
                return;
            }
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
                delayElapsed = delay;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            elapsed += dt;
            bool done = (loops >= 0 && elapsed >= LoopsDuration) || (loops < 0 && duration <= 0f);
            if (!done)
            {
                GotoTime(elapsed);
                return;
            }
            elapsed = LoopsDuration;
            GotoTime(elapsed);
            killed = true;
            playing = false;
            if (onComplete != null) onComplete();
        }

        // Inside a sequence: goes to `local` seconds after the tween's place in the sequence.
        internal void RunTo(float local)
        {
            if (TargetGone) return;
            float time = local - delay;
            if (time < 0f)
            {
                Rewind();
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            if (time >= LoopsDuration)
            {
                GotoTime(LoopsDuration);
                if (!completedOnce)
                {
                    completedOnce = true;
                    if (onComplete != null) onComplete();
                }
                return;
            }
            completedOnce = false;
            GotoTime(time);
        }

        internal void DoKill(bool complete)
        {
            if (killed || owner != null) return;
            if (complete && loops >= 0 && !TargetGone)
            {
                if (!started)
                {
                    started = true;
                    Startup();
                }
                elapsed = LoopsDuration;
                GotoTime(elapsed);
                killed = true;
                playing = false;
                if (onComplete != null) onComplete();
                return;
            }
            killed = true;
            playing = false;
        }

        internal void DoRestart(bool includeDelay, float changeDelayTo)
        {
            if (killed || owner != null) return;
            if (changeDelayTo >= 0f) delay = changeDelayTo;
            Rewind();
            elapsed = 0f;
            delayElapsed = includeDelay ? 0f : delay;
            playing = true;
        }
    }

    public abstract class Tweener : Tween
    {
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> children = new List<Tween>();
        readonly List<float> starts = new List<float>();
        float lastStart;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal void Add(Tween t, float at)
        {
            if (t == null || t.owner != null || t.started || t.killed) return;
            t.owner = this;
            if (t.loops < 0) t.loops = 1;
            children.Add(t);
            starts.Add(at);
            lastStart = at;
            if (at + t.delay + t.LoopsDuration > duration) duration = at + t.delay + t.LoopsDuration;
        }

        internal float LastStart { get { return lastStart; } }

        internal override void Startup()
        {
        }

        internal override void Apply(float eased)
        {
            float pos = eased * duration;
            // Tweens not reached yet go back to their start, latest first; then the others run to pos.
            for (int i = children.Count - 1; i >= 0; i--)
            {
                if (starts[i] > pos) children[i].Rewind();
            }
            for (int i = 0; i < children.Count; i++)
            {
                if (starts[i] <= pos) children[i].RunTo(pos - starts[i]);
            }
        }

        internal override void Rewind()
        {
            for (int i = children.Count - 1; i >= 0; i--) children[i].Rewind();
            base.Rewind();
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        [ModuleInitializer]
        internal static void Hook()
        {
            StandIn.Engine.Ticked += Update;
            StandIn.Engine.Resetting += () => tweens.Clear();
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        internal static T Add<T>(T t) where T : Tween
        {
            tweens.Add(t);
            return t;
        }

        static void Update(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                try
                {
                    t.Tick(dt);
                }
                catch (System.Exception e)
                {
                    UnityEngine.Core.Report(e);
                }
            }
            tweens.RemoveAll(t => t.killed || t.owner != null);
        }

        // Kills the running tweens whose target is `target`.
        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || t.owner != null || !ReferenceEquals(t.target, target)) continue;
                t.DoKill(complete);
                n++;
            }
            return n;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2f - t);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
                case Ease.OutQuart: return 1f - (1f - t) * (1f - t) * (1f - t) * (1f - t);
                case Ease.OutSine: return (float)System.Math.Sin(t * System.Math.PI / 2.0);
                default: return t;
            }
        }
    }
}
