// Stands in for Unity's engine: UnityEngine.Object (identity, lifetime, lookup and cloning).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;
        internal bool destroyPending;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.destroyed;
            bool yNull = y is null || y.destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !(exists is null) && !exists.destroyed;

        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// Gives only the name here; Unity's ToString adds the object's type in parentheses after
        /// the name.
        /// </summary>
        public override string ToString() => name;

        // Destruction takes effect at the end of the frame (or after the delay, on scaled time).
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!obj || obj.destroyPending) return;
            if (t > 0f)
            {
                PlayerLoop.DelayedDestroys.Add((obj, Time.time + t));
                return;
            }
            obj.destroyPending = true;
            PlayerLoop.PendingDestroys.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj) PlayerLoop.DestroyNow(obj);
        }

        /// <summary>
        /// Any object in a hierarchy moves its whole root here, whereas Unity accepts only root
        /// objects and warns otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            var root = go.transform.root.gameObject;
            if (root.sceneData == null) return;
            root.sceneData = SceneManagement.SceneManager.DontDestroyScene;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectOfType(typeof(T)) as T;

        /// <summary>
        /// Only components are searched here, so asking for GameObject finds nothing, unlike Unity,
        /// which also finds active GameObjects.
        /// </summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (var component in PlayerLoop.ActiveComponents())
                if (type.IsInstanceOfType(component)) return component;
            return null;
        }

        /// <summary>
        /// Components only, as above; Unity can also return GameObjects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var component in PlayerLoop.ActiveComponents())
                if (component is T t) found.Add(t);
            return found.ToArray();
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Place(original, parent, t => { }, false);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Place(original, null, t => t.SetPositionAndRotation(position, rotation), true);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Place(original, parent, t => t.SetPositionAndRotation(position, rotation), true);
        }

        private static T Place<T>(T original, Transform parent, Action<Transform> pose, bool worldPose) where T : Object
        {
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            // Unity can also clone assets such as materials or ScriptableObjects; here anything
            // that is not a GameObject or component throws.
            if (!sourceGo) throw new ArgumentException("The Object you want to instantiate is null or not a GameObject or component.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = Cloner.CloneObject(sourceGo, map);
            clone.name = sourceGo.name + "(Clone)";
            if (parent != null)
                clone.transform.SetParentSilently(parent, false);
            else
                clone.sceneData = SceneManagement.SceneManager.ActiveSceneData;
            pose(clone.transform);
            PlayerLoop.RefreshActivation(clone);
            return (T)map[original];
        }

        // Deep copy of a GameObject hierarchy as the engine's serializer would do it: serialized
        // fields copied, [Serializable] values deep-copied, references into the hierarchy remapped.
        private static class Cloner
        {
            private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            private static readonly Assembly EngineAssembly = typeof(Object).Assembly;

            internal static GameObject CloneObject(GameObject source, Dictionary<object, object> map)
            {
                var pairs = new List<(Component from, Component to)>();
                var clone = CloneTree(source, null, map, pairs);
                foreach (var (from, to) in pairs)
                    CopyFields(from, to, from.GetType(), map, 0);
                return clone;
            }

            private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
            {
                var go = new GameObject(source.name, false);
                go.activeSelfValue = source.activeSelfValue;
                go.layer = source.layer;
                map[source] = go;
                if (source.transform is RectTransform rect)
                    go.UseRectTransform().rect = rect.rect;
                var t = go.transform;
                map[source.transform] = t;
                t.localPositionValue = source.transform.localPositionValue;
                t.localRotationValue = source.transform.localRotationValue;
                t.localScaleValue = source.transform.localScaleValue;
                if (parent != null) t.SetParentSilently(parent, false);
                foreach (var component in source.components)
                {
                    if (component is Transform) continue;
                    var copy = go.AttachNew(component.GetType());
                    if (component is Behaviour b) ((Behaviour)copy).enabledValue = b.enabledValue;
                    map[component] = copy;
                    pairs.Add((component, copy));
                }
                foreach (var child in source.transform.children)
                    CloneTree(child.gameObject, t, map, pairs);
                return go;
            }

            private static void CopyFields(object from, object to, Type type, Dictionary<object, object> map, int depth)
            {
                for (var level = type; level != null && level != typeof(object); level = level.BaseType)
                {
                    if (level == typeof(MonoBehaviour) || level == typeof(Behaviour) || level == typeof(Component) || level == typeof(Object))
                        break;
                    foreach (var field in level.GetFields(Fields))
                    {
                        if (!IsSerialized(field)) continue;
                        if (TryCopy(field.GetValue(from), field.FieldType, map, depth, out var value))
                            field.SetValue(to, value);
                    }
                }
            }

            private static bool IsSerialized(FieldInfo field)
            {
                if (field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false)) return false;
                if (typeof(Delegate).IsAssignableFrom(field.FieldType)) return false;
                return field.IsPublic || field.DeclaringType.Assembly == EngineAssembly
                    || field.IsDefined(typeof(SerializeField), false);
            }

            private static bool TryCopy(object value, Type declared, Dictionary<object, object> map, int depth, out object copy)
            {
                copy = value;
                if (value == null) return !typeof(Delegate).IsAssignableFrom(declared);
                if (value is Object unityObject)
                {
                    if (map.TryGetValue(unityObject, out var mapped)) copy = mapped;
                    return true;
                }
                var type = value.GetType();
                if (type.IsPrimitive || type.IsEnum || type.IsValueType || value is string) return true;
                if (depth > 10 || value is Delegate) return false;
                if (value is Array array)
                {
                    var element = type.GetElementType();
                    var result = Array.CreateInstance(element, array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        if (!TryCopy(array.GetValue(i), element, map, depth + 1, out var item)) return false;
                        result.SetValue(item, i);
                    }
                    copy = result;
                    return true;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var element = type.GetGenericArguments()[0];
                    var result = (IList)Activator.CreateInstance(type);
                    foreach (var entry in (IList)value)
                    {
                        if (!TryCopy(entry, element, map, depth + 1, out var item)) return false;
                        result.Add(item);
                    }
                    copy = result;
                    return true;
                }
                if (!type.IsDefined(typeof(SerializableAttribute), false) || type.Namespace?.StartsWith("System") == true) return false;
                var instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, instance, type, map, depth + 1);
                copy = instance;
                return true;
            }
        }
    }
}
