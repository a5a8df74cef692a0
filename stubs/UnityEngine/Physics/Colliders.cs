// Stand-in for Unity's colliders and Rigidbody (Unity engine): boxes for raycasts and trigger messages, no simulation.
namespace UnityEngine
{
    // A plain Collider is a unit box around its transform, scaled by lossyScale.
    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var size = Vector3.Scale(new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)), LocalSize);
                return new Bounds(transform.TransformPoint(LocalCenter), size);
            }
        }

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }

        internal virtual Vector3 LocalSize { get { return Vector3.one; } }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] internal Vector3 m_Center;
        [SerializeField] internal Vector3 m_Size = Vector3.one;

        internal override Vector3 LocalCenter { get { return m_Center; } }

        internal override Vector3 LocalSize { get { return m_Size; } }
    }

    /// <summary>
    /// A CapsuleCollider has no radius or height in this stub and counts as the plain unit box,
    /// unlike Unity's capsule shape.
    /// </summary>
    public class CapsuleCollider : Collider { }

    public class Rigidbody : Component
    {
        [SerializeField] private Vector3 m_Velocity;

        /// <summary>
        /// The velocity is only stored in this stub, and nothing moves the object by it, unlike
        /// Unity's physics step.
        /// </summary>
        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 center { get; }
        public Vector3 size { get; }
        public Vector3 min { get { return center - size / 2; } }
        public Vector3 max { get { return center + size / 2; } }
    }
}
