// Stand-in for Unity's colliders and contact reports (UnityEngine.Collider, BoxCollider, CapsuleCollider, MeshCollider, Collision, ContactPoint).
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;
        internal int id;
        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }
        internal bool Live => this && m_Enabled && gameObject.activeInHierarchy;
        protected abstract Vector3 Center { get; }
        protected abstract Vector3 HalfSize { get; }

        // World axis-aligned box around the (rotated, scaled) local box.
        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            var t = transform;
            Vector3 s = t.lossyScale, p = t.position, h = HalfSize, o = Center;
            h = new Vector3(Mathf.Abs(h.x * s.x), Mathf.Abs(h.y * s.y), Mathf.Abs(h.z * s.z));
            o = new Vector3(o.x * s.x, o.y * s.y, o.z * s.z);
            Physics.Extents(t.rotation, h, o, out var e, out var c);
            min = p + c - e;
            max = p + c + e;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        protected override Vector3 Center => center;
        protected override Vector3 HalfSize => size * 0.5f;
    }

    // Upright (Y axis) capsule.
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        protected override Vector3 Center => center;
        /// <summary>
        /// Collisions and queries use this box, not Unity's rounded capsule surface.
        /// </summary>
        protected override Vector3 HalfSize => new Vector3(radius, Mathf.Max(height / 2, radius), radius);
    }

    // The mesh is taken as the object's unit box.
    public class MeshCollider : Collider
    {
        public bool convex;
        protected override Vector3 Center => Vector3.zero;
        protected override Vector3 HalfSize => new Vector3(0.5f, 0.5f, 0.5f);
    }

    public struct ContactPoint
    {
        public Vector3 point { get; }
        public Collider otherCollider { get; }
        internal ContactPoint(Vector3 point, Collider other)
        {
            this.point = point;
            otherCollider = other;
        }
    }

    // What one side of a collision is told about the other.
    public class Collision
    {
        internal Collider collider { get; }
        public Rigidbody rigidbody { get; }
        public ContactPoint[] contacts { get; }
        public GameObject gameObject => rigidbody ? rigidbody.gameObject : collider.gameObject;
        public ContactPoint GetContact(int index) => contacts[index];
        internal Collision(Collider other, Rigidbody otherBody, Vector3 point)
        {
            collider = other;
            rigidbody = otherBody;
            // There is always exactly one contact, at the point the physics step passes in,
            // whereas Unity reports each actual contact point.
            contacts = new[] { new ContactPoint(point, other) };
        }
    }
}
