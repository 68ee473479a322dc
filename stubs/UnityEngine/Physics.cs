// Stands in for Unity's engine: UnityEngine.Physics, over the axis-aligned boxes of the colliders (see Collider).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Physics
    {
        private const float SurfaceTolerance = 1e-4f;

        private static readonly HashSet<(int, int)> IgnoredLayers = new HashSet<(int, int)>();
        // Trigger pairs that overlapped at the last step.
        private static HashSet<ColliderPair> touching = new HashSet<ColliderPair>();

        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            var key = layer1 < layer2 ? (layer1, layer2) : (layer2, layer1);
            if (ignore)
            {
                IgnoredLayers.Add(key);
            }
            else
            {
                IgnoredLayers.Remove(key);
            }
        }

        internal static bool IsIgnored(int layer1, int layer2) =>
            IgnoredLayers.Contains(layer1 < layer2 ? (layer1, layer2) : (layer2, layer1));

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);

        // The nearest collider of the mask (triggers included) that the ray enters within maxDistance;
        // colliders that hold the origin are not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            if (dir.magnitude == 0f)
            {
                return false;
            }
            bool found = false;
            foreach (Collider collider in LiveColliders())
            {
                if (!InMask(collider, layerMask))
                {
                    continue;
                }
                float? distance = RayEntry(origin, dir, collider.worldBox);
                if (distance != null && distance.Value <= maxDistance && (!found || distance.Value < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { point = origin + dir * distance.Value, distance = distance.Value, collider = collider };
                }
            }
            return found;
        }

        // Every collider of the mask (triggers included) whose box the sphere touches.
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var result = new List<Collider>();
            foreach (Collider collider in LiveColliders())
            {
                if (!InMask(collider, layerMask))
                {
                    continue;
                }
                PhysicsBox box = collider.worldBox;
                Vector3 closest = new Vector3(
                    Mathf.Clamp(position.x, box.min.x, box.max.x),
                    Mathf.Clamp(position.y, box.min.y, box.max.y),
                    Mathf.Clamp(position.z, box.min.z, box.max.z));
                if (Vector3.Distance(closest, position) <= radius)
                {
                    result.Add(collider);
                }
            }
            return result.ToArray();
        }

        // Called by the player loop at each fixed step: OnTriggerEnter/OnTriggerExit to both objects
        // of each trigger pair that started or stopped overlapping, or that a move passed through.
        internal static void Step()
        {
            Collider[] colliders = LiveColliders();
            var boxes = new PhysicsBox[colliders.Length];
            var swept = new PhysicsBox[colliders.Length];
            for (int i = 0; i < colliders.Length; i++)
            {
                boxes[i] = colliders[i].worldBox;
                swept[i] = colliders[i].sweptBox ?? boxes[i];
            }
            var touched = new List<ColliderPair>();
            var overlapping = new HashSet<ColliderPair>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    // Unlike Unity, neither object needs a Rigidbody for trigger events here, and
                    // pairs where neither collider is a trigger get no collision messages at all.
                    if (!a.isTrigger && !b.isTrigger || !swept[i].Intersects(swept[j]) || a.gameObject == b.gameObject ||
                        IsIgnored(a.gameObject.layer, b.gameObject.layer))
                    {
                        continue;
                    }
                    var pair = new ColliderPair(a, b);
                    touched.Add(pair);
                    if (boxes[i].Intersects(boxes[j]))
                    {
                        overlapping.Add(pair);
                    }
                }
            }
            foreach (Collider collider in colliders)
            {
                collider.sweptBox = null;
            }

            HashSet<ColliderPair> before = touching;
            touching = overlapping;
            // Only enter and exit are sent; Unity also sends OnTriggerStay at each step while a
            // pair keeps overlapping.
            foreach (ColliderPair pair in touched)
            {
                if (!before.Contains(pair))
                {
                    Send(pair, "OnTriggerEnter");
                }
            }
            var ended = new HashSet<ColliderPair>(before);
            ended.UnionWith(touched);
            foreach (ColliderPair pair in ended)
            {
                if (!overlapping.Contains(pair))
                {
                    Send(pair, "OnTriggerExit");
                }
            }
        }

        // Called by EngineHost.Reset.
        internal static void ResetState()
        {
            gravity = new Vector3(0, -9.81f, 0);
            IgnoredLayers.Clear();
            touching = new HashSet<ColliderPair>();
        }

        // Enabled colliders on active objects of the loaded scenes.
        internal static Collider[] LiveColliders() =>
            Array.FindAll(Object.FindObjectsOfType<Collider>(), collider => collider.IsLive);

        private static bool InMask(Collider collider, int layerMask) => (layerMask & (1 << collider.gameObject.layer)) != 0;

        // Distance along the ray at which it enters the box; null when it misses or starts inside.
        private static float? RayEntry(Vector3 origin, Vector3 dir, PhysicsBox box)
        {
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                float d = axis == 0 ? dir.x : axis == 1 ? dir.y : dir.z;
                float min = axis == 0 ? box.min.x : axis == 1 ? box.min.y : box.min.z;
                float max = axis == 0 ? box.max.x : axis == 1 ? box.max.y : box.max.z;
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < min || o > max)
                    {
                        return null;
                    }
                    continue;
                }
                float t1 = (min - o) / d;
                float t2 = (max - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near < -SurfaceTolerance || far < near)
            {
                return null;
            }
            return Math.Max(near, 0f);
        }

        // Each side hears of the other, while both still count.
        private static void Send(ColliderPair pair, string message)
        {
            if (pair.A.IsLive && pair.B.IsLive)
            {
                pair.A.gameObject.SendMessage(message, pair.B);
            }
            if (pair.A.IsLive && pair.B.IsLive)
            {
                pair.B.gameObject.SendMessage(message, pair.A);
            }
        }

        // Two colliders, in either order.
        private readonly struct ColliderPair : IEquatable<ColliderPair>
        {
            public readonly Collider A;
            public readonly Collider B;

            public ColliderPair(Collider a, Collider b)
            {
                A = a;
                B = b;
            }

            public bool Equals(ColliderPair other) =>
                ReferenceEquals(A, other.A) && ReferenceEquals(B, other.B) ||
                ReferenceEquals(A, other.B) && ReferenceEquals(B, other.A);

            public override bool Equals(object obj) => obj is ColliderPair other && Equals(other);

            public override int GetHashCode() =>
                System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(A) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(B);
        }
    }
}
