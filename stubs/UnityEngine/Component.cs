// Stands in for Unity's engine: Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;

        public Transform transform => owner.transform;

        public override string name
        {
            get => owner.name;
            set => owner.name = value;
        }

        /// <summary>
        /// Walks up every parent whether active or not; Unity's GetComponentInParent without
        /// includeInactive returns only components on active objects.
        /// </summary>
        public T GetComponent<T>() => owner.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        internal bool awoken;
        internal bool started;
        internal bool enabledSent;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (owner != null) PlayerLoop.RefreshActivation(owner, this);
            }
        }

        public bool isActiveAndEnabled => enabledValue && owner != null && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!owner.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, c => c == routine);

        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, c => c.routine == routine);

        // Stops only coroutines started by name, which nothing does.
        public void StopCoroutine(string methodName)
        {
        }

        public void Invoke(string methodName, float time) => Invokes.Add(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Invokes.Add(this, methodName, time, repeatRate);

        public void CancelInvoke() => Invokes.Cancel(this, null);

        public void CancelInvoke(string methodName) => Invokes.Cancel(this, methodName);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only constructs the instance, through a non-public constructor if needed; unlike Unity,
        /// no Awake or OnEnable message is sent to it.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }
}
