// Stands in for Unity's engine: UnityEngine.CharacterController (moves freely; rests its skin width above solid boxes it comes down onto).
namespace UnityEngine
{
    public class CharacterController : Collider
    {
        private const float LandingTolerance = 1e-3f;

        [SerializeField] private Vector3 m_Center;
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private float m_Height = 2f;
        [SerializeField] private float m_SkinWidth = 0.08f;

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
            halfExtents = CapsuleCollider.CapsuleHalfExtents(m_Radius, m_Height, 1);
        }

        // Moves by motion. Sideways nothing blocks it; coming down onto a solid box, or moving level
        // within its skin width of one, it rests its skin width above the box's top. Triggers it
        // passes through are reported at the next physics step.
        public CollisionFlags Move(Vector3 motion)
        {
            PhysicsBox before = worldBox;
            transform.position += motion;
            PhysicsBox after = worldBox;
            CollisionFlags flags = CollisionFlags.None;

            if (motion.y <= 0f)
            {
                float? landingTop = null;
                foreach (Collider other in Physics.LiveColliders())
                {
                    if (other.isTrigger || IsOwn(other) || Physics.IsIgnored(gameObject.layer, other.gameObject.layer))
                    {
                        continue;
                    }
                    PhysicsBox box = other.worldBox;
                    bool cameDownOnto = before.min.y >= box.max.y - LandingTolerance && after.min.y < box.max.y + m_SkinWidth;
                    bool above = after.min.x < box.max.x && after.max.x > box.min.x &&
                                 after.min.z < box.max.z && after.max.z > box.min.z;
                    if (cameDownOnto && above && (landingTop == null || box.max.y > landingTop.Value))
                    {
                        landingTop = box.max.y;
                    }
                }
                if (landingTop != null)
                {
                    transform.position += Vector3.up * (landingTop.Value + m_SkinWidth - after.min.y);
                    after = worldBox;
                    flags = CollisionFlags.Below;
                }
            }

            sweptBox = (sweptBox ?? before).Union(after);
            return flags;
        }

        // Colliders on this object or below it in the hierarchy are the controller's own.
        private bool IsOwn(Collider other)
        {
            for (Transform t = other.transform; t != null; t = t.parent)
            {
                if (t == transform)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
