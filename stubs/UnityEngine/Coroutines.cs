// Stands in for Unity's engine: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitingOn;
        internal float resumeTime;
        internal int yieldFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset()
        {
        }
    }

    // Real time here is the host's unscaled clock: the sum of the frames' delta times.
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float waitTime;
        private float until = -1f;

        public WaitForSecondsRealtime(float time) => waitTime = time;

        public override bool keepWaiting
        {
            get
            {
                if (until < 0f) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1f;
                return false;
            }
        }
    }

    public class AsyncOperation
    {
        internal float progressValue;
        internal bool done;

        public bool isDone => done;

        public float progress => progressValue;
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            Running.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var coroutine in Running.ToArray())
                if (coroutine.owner == owner && match(coroutine)) Finish(coroutine);
        }

        internal static void StopAll(MonoBehaviour owner) => Stop(owner, c => true);

        // Resumes, once a frame after Update, every coroutine whose wait is over.
        internal static void Resume()
        {
            foreach (var coroutine in Running.ToArray())
                if (!coroutine.done && coroutine.yieldFrame < PlayerLoop.FrameCount && Ready(coroutine)) Step(coroutine);
        }

        private static bool Ready(Coroutine coroutine)
        {
            switch (coroutine.waitingOn)
            {
                case WaitForSeconds _: return Time.time >= coroutine.resumeTime;
                case CustomYieldInstruction custom: return !custom.keepWaiting;
                case AsyncOperation operation: return operation.isDone;
                case Coroutine nested: return nested.done;
                // Any other yielded value, a plain IEnumerator included, waits one frame and is
                // never run itself; Unity runs a yielded IEnumerator as a nested coroutine.
                default: return true;
            }
        }

        private static void Step(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (coroutine.done) return;
            if (!more)
            {
                Finish(coroutine);
                return;
            }
            coroutine.waitingOn = coroutine.routine.Current;
            coroutine.yieldFrame = PlayerLoop.FrameCount;
            if (coroutine.waitingOn is WaitForSeconds wait) coroutine.resumeTime = Time.time + wait.seconds;
        }

        private static void Finish(Coroutine coroutine)
        {
            coroutine.done = true;
            Running.Remove(coroutine);
        }
    }
}
