// Stands in for Unity's engine: UnityEngine.RaycastHit (what a Physics.Raycast struck).
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }

        public float distance { get; set; }

        public Collider collider { get; internal set; }

        public Transform transform => collider != null ? collider.transform : null;
    }
}
