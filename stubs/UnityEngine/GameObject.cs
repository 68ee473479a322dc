// Stands in for Unity's engine: GameObject, the holder of components in a scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        // Set on root objects only: the scene holding the hierarchy; null for assets (prefabs).
        internal SceneManagement.SceneData sceneData;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            var t = new Transform();
            t.owner = this;
            components.Add(t);
            if (inScene) sceneData = SceneManagement.SceneManager.ActiveSceneData;
            PlayerLoop.Objects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public GameObject gameObject => this;

        /// <summary>
        /// Any int is kept; Unity accepts only layers 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelfValue || destroyed) return false;
                var parent = transform.parent;
                if (parent != null) return parent.gameObject.activeInHierarchy;
                return sceneData != null && sceneData.loaded;
            }
        }

        internal SceneManagement.SceneData SceneOf => transform.root.gameObject.sceneData;

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            PlayerLoop.RefreshActivation(this);
        }

        public T AddComponent<T>() where T : Component
        {
            if (typeof(T) == typeof(RectTransform)) return (T)(Component)UseRectTransform();
            // Adds the component with no checks: RequireComponent adds nothing and a second
            // Transform is not refused, as Unity would do.
            var component = AttachNew(typeof(T));
            PlayerLoop.RefreshActivation(this, component);
            return (T)component;
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
                if (component is T found && !component.destroyed) return found;
            return default;
        }

        internal Component AttachNew(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            components.Add(component);
            return component;
        }

        // UI objects carry a RectTransform in place of the Transform.
        internal RectTransform UseRectTransform()
        {
            if (transform is RectTransform existing) return existing;
            var old = transform;
            var rect = new RectTransform { owner = this };
            rect.localPositionValue = old.localPositionValue;
            rect.localRotationValue = old.localRotationValue;
            rect.localScaleValue = old.localScaleValue;
            rect.parentValue = old.parentValue;
            if (old.parentValue != null) old.parentValue.children[old.parentValue.children.IndexOf(old)] = rect;
            rect.children.AddRange(old.children);
            foreach (var child in rect.children) child.parentValue = rect;
            components[0] = rect;
            old.destroyed = true;
            return rect;
        }

        // Sends a message to every script on this object, enabled or not (trigger messages do so).
        internal void SendMessage(string methodName, object value)
        {
            foreach (var component in components.ToArray())
                if (component is MonoBehaviour behaviour && !behaviour.destroyed)
                    PlayerLoop.Send(behaviour, methodName, value);
        }
    }
}
