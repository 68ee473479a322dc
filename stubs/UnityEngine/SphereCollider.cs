// Stands in for Unity's engine: UnityEngine.SphereCollider (a ball of the given radius around center).
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private float m_Radius = 0.5f;

        public Vector3 center
        {
            get => m_Center;
            set => m_Center = value;
        }

        public float radius
        {
            get => m_Radius;
            set => m_Radius = value;
        }

        internal override void GetLocalBox(out Vector3 center, out Vector3 halfExtents)
        {
            center = m_Center;
            halfExtents = new Vector3(m_Radius, m_Radius, m_Radius);
        }
    }
}
