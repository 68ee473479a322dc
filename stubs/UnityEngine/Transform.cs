// Stands in for Unity's engine: Transform and RectTransform (hierarchy and pose).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPositionValue;
        internal Quaternion localRotationValue = Quaternion.identity;
        internal Vector3 localScaleValue = Vector3.one;
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform()
        {
        }

        public Transform parent => parentValue;

        internal Transform root => parentValue == null ? this : parentValue.root;

        public Vector3 localPosition
        {
            get => localPositionValue;
            set => localPositionValue = value;
        }

        public Quaternion localRotation
        {
            get => localRotationValue;
            set => localRotationValue = value;
        }

        public Vector3 localScale
        {
            get => localScaleValue;
            set => localScaleValue = value;
        }

        public Vector3 lossyScale => parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue);

        public Vector3 position
        {
            get => parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue);
            set => localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue;
            set => localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 right => rotation * Vector3.right;

        public Vector3 up => rotation * Vector3.up;

        internal Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            var local = Quaternion.Inverse(rotation) * (point - position);
            var scale = lossyScale;
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }

        private static float Divide(float value, float scale) => scale == 0f ? 0f : value / scale;

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public void Translate(Vector3 translation) => position += rotation * translation;

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }

        public void LookAt(Transform target)
        {
            var direction = target.position - position;
            if (direction.magnitude > 1e-6f) rotation = Quaternion.LookRotation(direction, Vector3.up);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            SetParentSilently(parent, worldPositionStays);
            PlayerLoop.RefreshActivation(gameObject);
        }

        internal void SetParentSilently(Transform parent, bool worldPositionStays)
        {
            if (parent == parentValue) return;
            var scene = gameObject.SceneOf;
            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;
            parentValue?.children.Remove(this);
            parentValue = parent;
            parent?.children.Add(this);
            if (parent == null) gameObject.sceneData = scene;
            else gameObject.sceneData = null;
            if (!worldPositionStays) return;
            position = worldPosition;
            rotation = worldRotation;
            var parentScale = parent == null ? Vector3.one : parent.lossyScale;
            localScaleValue = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
        }

        public void SetAsLastSibling()
        {
            // Root objects keep their place in this stub; Unity reorders a root among its scene's
            // roots too.
            if (parentValue == null) return;
            parentValue.children.Remove(this);
            parentValue.children.Add(this);
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Set only from inside this library; unlike Unity, anchoredPosition and sizeDelta do not
        /// change it.
        /// </summary>
        public Rect rect { get; internal set; }
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
    }
}
