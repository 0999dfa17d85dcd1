// Stand-in for Unity's rigid bodies (UnityEngine.Rigidbody, ForceMode, ConstantForce, HingeJoint).
using System;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public bool useGravity = true, isKinematic;
        public Vector3 velocity { get; set; }
        public Vector3 centerOfMass { get; set; }
        internal Vector3 worldCenterOfMass => transform.position + transform.rotation * centerOfMass;

        internal void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
            {
                return;
            }
            float m = Mathf.Max(mass, 1e-4f), dt = Time.fixedDeltaTime;
            // Velocity changes at once here, whereas Unity collects forces and applies them in its
            // next simulation step.
            velocity += mode == ForceMode.Force ? force * (dt / m) : mode == ForceMode.Acceleration ? force * dt
                : mode == ForceMode.Impulse ? force / m : force;
        }

        // Unity's fall-off: full force at the blast, linearly less with distance, none beyond the radius (0 = no limit);
        // the direction is taken from a point upwardsModifier below the blast, which lifts what it throws.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0, ForceMode mode = ForceMode.Force)
        {
            var c = worldCenterOfMass;
            float d = Vector3.Distance(c, explosionPosition);
            if (explosionRadius > 0 && d > explosionRadius)
            {
                return;
            }
            var dir = (c - (explosionPosition + Vector3.down * upwardsModifier)).normalized;
            AddForce((dir == Vector3.zero ? Vector3.up : dir) * (explosionForce * (explosionRadius > 0 ? 1 - d / explosionRadius : 1)), mode);
        }
    }

    public class ConstantForce : Behaviour
    {
        public Vector3 relativeForce;
        internal void Push()
        {
            var rb = GetComponent<Rigidbody>();
            if (rb)
            {
                rb.AddForce(transform.TransformDirection(relativeForce));
            }
        }
    }

    public class HingeJoint : Component
    {
        [SerializeField] Rigidbody m_ConnectedBody;
        Rigidbody anchor;
        Vector3 offset;
        public Rigidbody connectedBody
        {
            get => m_ConnectedBody;
            set
            {
                m_ConnectedBody = value;
                Anchor();
            }
        }

        void Anchor()
        {
            anchor = m_ConnectedBody;
            if (anchor)
            {
                offset = anchor.transform.InverseTransformPoint(transform.position);
            }
        }

        // The joined object keeps its offset to the connected body, and its body moves with it.
        internal void Follow()
        {
            if (!m_ConnectedBody)
            {
                return;
            }
            if (anchor != m_ConnectedBody)
            {
                Anchor();
            }
            // Only the position follows, with no swinging about an axis, unlike Unity's hinge,
            // which lets the body rotate about its axis.
            transform.position = anchor.transform.TransformPoint(offset);
            var own = GetComponent<Rigidbody>();
            if (own)
            {
                own.velocity = anchor.velocity;
            }
        }
    }
}
