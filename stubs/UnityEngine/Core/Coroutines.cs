// Stand-in for Unity's coroutines and yield instructions; EngineHost.Frame resumes them in the player-loop phases.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double until = -1;
        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public override bool keepWaiting
        {
            get
            {
                if (until < 0)
                {
                    // The wait counts Time.unscaledNow, which each EngineHost.Frame advances by
                    // the fixed frameStep; Unity's WaitForSecondsRealtime measures real elapsed
                    // time instead.
                    until = Time.unscaledNow + waitTime;
                }
                if (Time.unscaledNow + 1e-6 < until)
                {
                    return true;
                }
                until = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int stage;
        internal Action finish;
        Action<AsyncOperation> onCompleted;

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone) value(this); else onCompleted += value;
            }
            remove => onCompleted -= value;
        }

        // One step per frame: 0.5, 0.9, then the work runs and the operation is done.
        internal bool Step()
        {
            if (isDone) return true;
            progress = ++stage == 1 ? 0.5f : 0.9f;
            if (stage < 3) return false;
            finish?.Invoke();
            Complete();
            return true;
        }

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            onCompleted?.Invoke(this);
            onCompleted = null;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { Update, Fixed, EndOfFrame }

        internal static readonly List<Coroutine> all = new List<Coroutine>();
        static int fixedSteps;

        internal MonoBehaviour owner;
        internal bool finished;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitFor;
        double resumeAt;
        int yieldFrame, yieldFixed;
        Phase phase;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            all.Add(c);
            c.Step();
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in all)
            {
                if (c.owner == (object)owner && !c.finished && match(c))
                {
                    c.finished = true;
                }
            }
        }

        // Runs the routine until it yields something to wait for, or ends.
        void Step()
        {
            while (!finished)
            {
                if (owner.destroyed || !owner.go.activeInHierarchy)
                {
                    finished = true;
                    return;
                }
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    finished = true;
                    EngineHost.Report(e);
                    return;
                }
                if (finished)
                {
                    return; // stopped from inside
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        finished = true;
                        foreach (Coroutine c in all.ToArray())
                        {
                            if (c.waitFor == this && !c.finished) c.Step(); // a yield on this coroutine resumes now
                        }
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitFor = y;
                yieldFrame = Time.frameCount;
                yieldFixed = fixedSteps;
                phase = y is WaitForFixedUpdate ? Phase.Fixed : y is WaitForEndOfFrame ? Phase.EndOfFrame : Phase.Update;
                if (y is WaitForSeconds w)
                {
                    resumeAt = Time.now + w.seconds;
                }
                return;
            }
        }

        bool Ready()
        {
            switch (waitFor)
            {
                case WaitForSeconds _:
                    return Time.frameCount > yieldFrame && Time.now + 1e-6 >= resumeAt;
                case WaitForFixedUpdate _:
                    return fixedSteps > yieldFixed;
                case WaitForEndOfFrame _:
                    return true;
                case Coroutine other:
                    return other.finished;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return Time.frameCount > yieldFrame;
            }
        }

        internal static void Run(Phase p)
        {
            if (p == Phase.Fixed)
            {
                fixedSteps++;
            }
            foreach (Coroutine c in all.ToArray())
            {
                if (!c.finished && c.phase == p && c.Ready())
                {
                    c.Step();
                }
            }
        }

    }
}

namespace UnityEngine
{
    // Legacy download handle (the game reads a streaming-assets file with it): reads file:// URLs and plain paths
    // from disk at once.
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            try
            {
                bytes = System.IO.File.ReadAllBytes(path);
                text = System.Text.Encoding.UTF8.GetString(bytes);
            }
            catch (Exception e) when (e is System.IO.IOException || e is UnauthorizedAccessException || e is ArgumentException)
            {
                error = "Cannot read " + url + ": " + e.Message;
            }
        }

        public string url { get; }
        public string text { get; } = "";
        public byte[] bytes { get; } = new byte[0];
        public string error { get; }
        public bool isDone => true;
        public override bool keepWaiting => false;
        public void Dispose() { }
    }
}
