// Stands in for Unity's engine: UnityEngine.BoxCollider (a box of the given size around center).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get => m_Center;
            set => m_Center = value;
        }

        public Vector3 size
        {
            get => m_Size;
            set => m_Size = value;
        }

        internal override void GetLocalBox(out Vector3 center, out Vector3 halfExtents)
        {
            center = m_Center;
            halfExtents = m_Size / 2f;
        }
    }
}
