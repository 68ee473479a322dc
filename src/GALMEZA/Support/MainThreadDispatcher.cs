/*
 * Runs actions queued from any thread on Unity's main thread. Init makes the singleton exist,
 * found or created, and its Update drains a locked queue every frame; Enqueue drops actions until
 * that singleton exists, so call Init first on the main thread.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GALMEZA.Support
{
    public static class MainThreadDispatcher
    {
        public static void Init()
        {
            Singleton<MainThreadDispatcherPlaymode>.Instance.Init();
        }

        private class MainThreadDispatcherPlaymode : Singleton<MainThreadDispatcherPlaymode>
        {
            private static readonly Queue<Action> s_executionQueue = new Queue<Action>();

            public void Init() { }

            public void Update()
            {
                lock (s_executionQueue)
                {
                    // Actions run while the lock is held, so worker threads calling Enqueue wait
                    // for the drain; an action enqueued from the main thread inside an action runs
                    // in this same pass, as the lock is reentrant.
                    while (s_executionQueue.Count > 0)
                    {
                        s_executionQueue.Dequeue()
                            ?.Invoke();
                    }
                }
            }

            public void Enqueue(Action action)
            {
                lock (s_executionQueue)
                {
                    s_executionQueue.Enqueue(action);
                }
            }
        }

        public static void Enqueue(Action action)
        {
            if (Singleton<MainThreadDispatcherPlaymode>.HasInstance)
                Singleton<MainThreadDispatcherPlaymode>.Instance.Enqueue(action);
        }
    }
}
