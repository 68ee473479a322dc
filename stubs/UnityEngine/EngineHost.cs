// Stands in for Unity's engine: the player loop, message dispatch and Invoke, driven by the host (EngineHost).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // The host's driver: runs frames, quits, resets all engine state between tests, makes assets and sets input.
    public static class EngineHost
    {
        public static void Reset()
        {
            foreach (var go in PlayerLoop.Objects)
            {
                go.destroyed = true;
                foreach (var component in go.components) component.destroyed = true;
            }
            PlayerLoop.Objects.Clear();
            PlayerLoop.PendingDestroys.Clear();
            PlayerLoop.DelayedDestroys.Clear();
            PlayerLoop.FrameCount = 0;
            Coroutines.Running.Clear();
            Invokes.Pending.Clear();
            Time.Reset();
            SceneManagement.SceneManager.Reset();
            Input.currentTouches = new Touch[0];
            Input.mouseButtons.Clear();
            QualitySettings.level = 0;
            Application.targetFrameRate = -1;
            Physics.ResetState();
            Purchasing.CodelessIAPStoreListener.IsInitialized = false;
        }

        public static void RunFrame(float deltaTime = 1f / 60f) => PlayerLoop.Frame(deltaTime);

        public static void RunFor(float seconds, float deltaTime = 1f / 60f)
        {
            int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
            for (int i = 0; i < frames; i++) PlayerLoop.Frame(deltaTime);
        }

        public static void Quit() => PlayerLoop.Broadcast("OnApplicationQuit");

        public static void Pause(bool pause) => PlayerLoop.Broadcast("OnApplicationPause", pause);

        public static void Focus(bool focus) => PlayerLoop.Broadcast("OnApplicationFocus", focus);

        // A prefab: in no scene, so it gets no messages and is not found, yet keeps its active state.
        public static GameObject CreateAsset(string name) => new GameObject(name, false);

        public static void SetTouches(params Touch[] touches) => Input.currentTouches = touches ?? new Touch[0];

        public static void SetMouseButton(int button, bool down)
        {
            if (down) Input.mouseButtons.Add(button);
            else Input.mouseButtons.Remove(button);
        }
    }

    internal static class PlayerLoop
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Object> PendingDestroys = new List<Object>();
        internal static readonly List<(Object target, float time)> DelayedDestroys = new List<(Object, float)>();
        internal static int FrameCount;
        private static readonly Dictionary<(Type, string, int), MethodInfo> Methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static void Frame(float deltaTime)
        {
            FrameCount++;
            Time.unscaledDeltaValue = deltaTime;
            Time.realtimeValue += deltaTime;
            Time.deltaValue = deltaTime * Time.timeScale;
            Time.timeValue += Time.deltaValue;
            SceneManagement.SceneManager.Progress(false);
            StartPass();
            while (Time.fixedTimeValue + Time.fixedDeltaTime <= Time.timeValue + 1e-5f)
            {
                Time.fixedTimeValue += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    Pass("FixedUpdate");
                    Physics.Step();
                }
                finally
                {
                    Time.inFixedStep = false;
                }
            }
            StartPass();
            Pass("Update");
            Coroutines.Resume();
            Invokes.Run();
            Pass("LateUpdate");
            SceneManagement.SceneManager.Progress(true);
            foreach (var delayed in DelayedDestroys.ToArray())
            {
                if (delayed.time > Time.time) continue;
                DelayedDestroys.Remove(delayed);
                Object.Destroy(delayed.target);
            }
            while (PendingDestroys.Count > 0)
            {
                var batch = PendingDestroys.ToArray();
                PendingDestroys.Clear();
                foreach (var target in batch) DestroyNow(target);
            }
        }

        internal static IEnumerable<Component> ActiveComponents()
        {
            foreach (var go in Objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (var component in go.components.ToArray())
                        if (!component.destroyed) yield return component;
        }

        private static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in Objects)
                foreach (var component in go.components)
                    if (component is MonoBehaviour behaviour && behaviour.enabledSent) list.Add(behaviour);
            return list;
        }

        private static void StartPass()
        {
            foreach (var behaviour in Behaviours())
            {
                if (behaviour.started || behaviour.destroyed || !behaviour.enabledSent) continue;
                behaviour.started = true;
                Send(behaviour, "Start");
            }
        }

        private static void Pass(string message)
        {
            foreach (var behaviour in Behaviours())
                if (behaviour.started && !behaviour.destroyed && behaviour.enabledSent) Send(behaviour, message);
        }

        internal static void Broadcast(string message, params object[] args)
        {
            foreach (var component in ActiveComponents())
                if (component is MonoBehaviour behaviour) Send(behaviour, message, args);
        }

        // Awake and OnEnable when a component becomes active; OnDisable (and coroutines stopped) when it stops being so.
        internal static void RefreshActivation(GameObject go, Component only = null)
        {
            if (only != null)
            {
                Refresh(only as Behaviour);
                return;
            }
            foreach (var component in go.components.ToArray()) Refresh(component as Behaviour);
            foreach (var child in go.transform.children.ToArray()) RefreshActivation(child.gameObject);
        }

        private static void Refresh(Behaviour behaviour)
        {
            if (behaviour == null || behaviour.destroyed) return;
            var script = behaviour as MonoBehaviour;
            if (behaviour.owner.activeInHierarchy)
            {
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    if (script != null) Send(script, "Awake");
                    if (behaviour.destroyed || !behaviour.owner.activeInHierarchy) return;
                }
                if (behaviour.enabledValue == behaviour.enabledSent) return;
                behaviour.enabledSent = behaviour.enabledValue;
                if (script != null) Send(script, behaviour.enabledSent ? "OnEnable" : "OnDisable");
                return;
            }
            if (behaviour.enabledSent)
            {
                behaviour.enabledSent = false;
                if (script != null) Send(script, "OnDisable");
            }
            if (script != null) Coroutines.StopAll(script);
        }

        internal static void DestroyNow(Object target)
        {
            if (target.destroyed) return;
            if (target is GameObject go)
            {
                var all = new List<GameObject>();
                Collect(go, all);
                foreach (var g in all)
                    foreach (var component in g.components.ToArray())
                        Disable(component as Behaviour);
                foreach (var g in all)
                    foreach (var component in g.components.ToArray())
                        if (component is MonoBehaviour script && script.awoken && !script.destroyed) Send(script, "OnDestroy");
                go.transform.parentValue?.children.Remove(go.transform);
                foreach (var g in all)
                {
                    foreach (var component in g.components) Kill(component);
                    g.destroyed = true;
                    Objects.Remove(g);
                }
                return;
            }
            if (target is Component c)
            {
                // A Transform is left in place without a word; Unity also refuses to destroy it
                // but logs an error.
                if (c is Transform) return;
                Disable(c as Behaviour);
                if (c is MonoBehaviour script && script.awoken) Send(script, "OnDestroy");
                Kill(c);
                c.owner.components.Remove(c);
                return;
            }
            target.destroyed = true;
        }

        private static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var child in go.transform.children) Collect(child.gameObject, all);
        }

        private static void Disable(Behaviour behaviour)
        {
            if (behaviour == null || !behaviour.enabledSent) return;
            behaviour.enabledSent = false;
            if (behaviour is MonoBehaviour script) Send(script, "OnDisable");
        }

        private static void Kill(Component component)
        {
            component.destroyed = true;
            if (component is MonoBehaviour script)
            {
                Coroutines.StopAll(script);
                Invokes.Cancel(script, null);
            }
        }

        // Messages are found by name on the runtime type and its bases, whatever their access.
        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (Methods.TryGetValue(key, out var found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && found == null; t = t.BaseType)
                foreach (var method in t.GetMethods(flags))
                    if (method.Name == name && !method.IsGenericMethodDefinition && method.GetParameters().Length == parameters)
                    {
                        found = method;
                        break;
                    }
            Methods[key] = found;
            return found;
        }

        // An exception in a callback is logged and the frame goes on.
        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            var method = FindMethod(target.GetType(), message, args.Length);
            if (method != null) Call(target, method, args);
        }

        internal static void Call(MonoBehaviour target, MethodInfo method, object[] args)
        {
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }

    internal static class Invokes
    {
        internal sealed class Entry
        {
            internal MonoBehaviour owner;
            internal string name;
            internal MethodInfo method;
            internal float time;
            internal float rate;
            internal int frame;
        }

        internal static readonly List<Entry> Pending = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string name, float time, float rate)
        {
            var method = PlayerLoop.FindMethod(owner.GetType(), name, 0);
            if (method == null)
            {
                Debug.LogError($"Trying to Invoke method: {owner.GetType().Name}.{name} couldn't be called.");
                return;
            }
            Pending.Add(new Entry { owner = owner, name = name, method = method, time = Time.time + time, rate = rate, frame = PlayerLoop.FrameCount });
        }

        // A null name cancels every pending call of the owner.
        internal static void Cancel(MonoBehaviour owner, string name) =>
            Pending.RemoveAll(e => e.owner == owner && (name == null || e.name == name));

        internal static void Run()
        {
            foreach (var entry in Pending.ToArray())
            {
                if (!Pending.Contains(entry) || entry.frame >= PlayerLoop.FrameCount || entry.time > Time.time) continue;
                if (entry.rate > 0f) entry.time += entry.rate;
                else Pending.Remove(entry);
                PlayerLoop.Call(entry.owner, entry.method, new object[0]);
            }
        }
    }
}
