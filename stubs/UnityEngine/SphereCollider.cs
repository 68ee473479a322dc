// Stands in for Unity's engine: UnityEngine.SphereCollider (a ball of the given radius around center).
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        [SerializeField] private float m_Radius = 0.5f;

        internal override void GetLocalBox(out Vector3 center, out Vector3 halfExtents)
        {
            center = Vector3.zero;
            halfExtents = new Vector3(m_Radius, m_Radius, m_Radius);
        }
    }
}
