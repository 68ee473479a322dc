// Stands in for Unity's engine: UnityEngine.CapsuleCollider (a capsule of the given height and radius along one local axis).
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private float m_Height = 2f;
        [SerializeField] private int m_Direction = 1;

        public Vector3 center
        {
            get => m_Center;
            set => m_Center = value;
        }

        public float height
        {
            get => m_Height;
            set => m_Height = value;
        }

        internal override void GetLocalBox(out Vector3 center, out Vector3 halfExtents)
        {
            center = m_Center;
            halfExtents = CapsuleHalfExtents(m_Radius, m_Height, m_Direction);
        }

        internal static Vector3 CapsuleHalfExtents(float radius, float height, int direction)
        {
            float along = Mathf.Abs(height) / 2f > radius ? Mathf.Abs(height) / 2f : radius;
            return new Vector3(direction == 0 ? along : radius, direction == 1 ? along : radius, direction == 2 ? along : radius);
        }
    }
}
