// Stand-in for Unity's physics scene (UnityEngine.Physics: overlap queries, and the step that moves bodies and reports contacts).
using System;
using System.Collections.Generic;
using NWH.WheelController3D;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Physics
    {
        /// <summary>
        /// Gravity is a fixed downward 9.81 here, while Unity has a settable Physics.gravity
        /// vector.
        /// </summary>
        internal const float Gravity = 9.81f, Touch = 0.02f;
        const float GroundFriction = 0.5f;
        struct Box
        {
            public Collider c;
            public Rigidbody rb;
            public bool dyn;
            public Vector3 min, max;
        }
        struct Pair
        {
            public Collider a, b;
            public Rigidbody ra, rb;
            public bool trigger;
            public Vector3 point;
        }
        static Dictionary<long, Pair> touching = new Dictionary<long, Pair>();
        static int lastId;

        // Host: a new game process starts with no colliders touching.
        internal static void Reset()
        {
            touching.Clear();
            lastId = 0;
        }

        /// <summary>
        /// Hits are judged against each collider's world axis-aligned box, not its real shape as in
        /// Unity, so a sphere can report a collider that it reaches only near a box corner.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1) =>
            Query(layerMask, (min, max) => Vector3.Distance(Vector3.Max(min, Vector3.Min(position, max)), position) <= radius);
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = -1)
        {
            Extents(orientation, halfExtents, Vector3.zero, out var e, out _);
            // The query box is the axis-aligned box around the rotated box, so it reaches farther
            // than Unity's oriented box test.
            Vector3 lo = center - e, hi = center + e;
            return Query(layerMask, (min, max) => Overlap(lo, hi, min, max));
        }

        static Collider[] Query(int layerMask, Func<Vector3, Vector3, bool> touches)
        {
            var found = new List<Collider>();
            foreach (var c in EngineHost.allComponents)
                if (c is Collider col && col.Live && (layerMask & (1 << col.gameObject.layer)) != 0)
                {
                    col.Bounds(out var min, out var max);
                    if (touches(min, max))
                    {
                        found.Add(col);
                    }
                }
            return found.ToArray();
        }

        static bool Overlap(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax) =>
            aMin.x <= bMax.x && bMin.x <= aMax.x && aMin.y <= bMax.y && bMin.y <= aMax.y && aMin.z <= bMax.z && bMin.z <= aMax.z;

        // Half-extents e of the world box around a box of half-size h rotated by q, and its offset o rotated (c).
        internal static void Extents(Quaternion q, Vector3 h, Vector3 o, out Vector3 e, out Vector3 c)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w, k = n > 1e-6f ? 2 / n : 0;
            float xx = q.x * q.x * k, yy = q.y * q.y * k, zz = q.z * q.z * k, xy = q.x * q.y * k, xz = q.x * q.z * k, yz = q.y * q.z * k, wx = q.w * q.x * k, wy = q.w * q.y * k, wz = q.w * q.z * k;
            float m00 = 1 - yy - zz, m01 = xy - wz, m02 = xz + wy, m10 = xy + wz, m11 = 1 - xx - zz, m12 = yz - wx, m20 = xz - wy, m21 = yz + wx, m22 = 1 - xx - yy;
            e = new Vector3(Mathf.Abs(m00) * h.x + Mathf.Abs(m01) * h.y + Mathf.Abs(m02) * h.z, Mathf.Abs(m10) * h.x + Mathf.Abs(m11) * h.y + Mathf.Abs(m12) * h.z,
                Mathf.Abs(m20) * h.x + Mathf.Abs(m21) * h.y + Mathf.Abs(m22) * h.z);
            c = new Vector3(m00 * o.x + m01 * o.y + m02 * o.z, m10 * o.x + m11 * o.y + m12 * o.z, m20 * o.x + m21 * o.y + m22 * o.z);
        }

        // The Rigidbody on t or its nearest parent that has one.
        internal static Rigidbody BodyOf(Transform t)
        {
            for (; t != null; t = t.parent)
                foreach (var c in t.gameObject.components)
                    if (c is Rigidbody rb && rb)
                    {
                        return rb;
                    }
            return null;
        }

        // One physics step, after every FixedUpdate: agents walk, wheels drive, bodies fall and move, joints follow,
        // the ground holds bodies up, then contacts start or end.
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            var bodies = new List<Rigidbody>();
            var cols = new List<Collider>();
            var wheels = new List<WheelController>();
            var agents = new List<NavMeshAgent>();
            var pushes = new List<ConstantForce>();
            var joints = new List<HingeJoint>();
            foreach (var c in EngineHost.allComponents)
            {
                if (!(c is Rigidbody || c is Collider || c is WheelController || c is NavMeshAgent || c is ConstantForce || c is HingeJoint)
                    || !c.gameObject.activeInHierarchy)
                {
                    continue;
                }
                switch (c)
                {
                    case Rigidbody r:
                        bodies.Add(r);
                        break;
                    case Collider col:
                        if (col.enabled)
                        {
                            cols.Add(col);
                        }
                        break;
                    case WheelController w:
                        if (w.enabled)
                        {
                            wheels.Add(w);
                        }
                        break;
                    case NavMeshAgent a:
                        agents.Add(a);
                        break;
                    case ConstantForce f:
                        if (f.enabled)
                        {
                            pushes.Add(f);
                        }
                        break;
                    case HingeJoint j:
                        joints.Add(j);
                        break;
                }
            }
            foreach (var a in agents)
            {
                a.Walk(dt);
            }
            var rolling = WheelController.Drive(wheels, dt);
            foreach (var f in pushes)
            {
                f.Push();
            }
            foreach (var b in bodies)
                if (!b.isKinematic)
                {
                    if (b.useGravity)
                    {
                        b.velocity += Vector3.down * (Gravity * dt);
                    }
                    b.transform.position += b.velocity * dt;
                }
            foreach (var j in joints)
            {
                j.Follow();
            }

            var boxes = new Box[cols.Count];
            var low = new Dictionary<Rigidbody, float>();
            for (int i = 0; i < boxes.Length; i++)
            {
                ref var x = ref boxes[i];
                x.c = cols[i];
                x.rb = BodyOf(x.c.transform);
                x.dyn = x.rb is object;
                x.c.Bounds(out x.min, out x.max);
                if (x.dyn && !x.c.isTrigger)
                {
                    low[x.rb] = low.TryGetValue(x.rb, out var l) ? Mathf.Min(l, x.min.y) : x.min.y;
                }
            }
            foreach (var w in wheels)
                if (w.body != null)
                {
                    float y = w.transform.position.y - w.radius;
                    low[w.body] = low.TryGetValue(w.body, out var l) ? Mathf.Min(l, y) : y;
                }
            var lifted = new Dictionary<Rigidbody, float>();
            foreach (var b in bodies)
            {
                if (b.isKinematic)
                {
                    continue;
                }
                float y = low.TryGetValue(b, out var l) ? l : b.transform.position.y;
                var v = b.velocity;
                if (y < 0)
                {
                    b.transform.position += new Vector3(0, -y, 0);
                    lifted[b] = -y;
                    if (v.y < 0)
                    {
                        v.y = 0;
                    }
                }
                if (y <= Touch && !rolling.Contains(b))
                {
                    var flat = new Vector3(v.x, 0, v.z);
                    float m = flat.magnitude;
                    if (m > 0)
                    {
                        v -= flat * (Mathf.Min(m, GroundFriction * Gravity * dt) / m);
                    }
                }
                b.velocity = v;
            }
            for (int i = 0; i < boxes.Length; i++)
                if (boxes[i].dyn && lifted.TryGetValue(boxes[i].rb, out var up))
                {
                    boxes[i].min.y += up;
                    boxes[i].max.y += up;
                }
            // Contacts here only produce messages: overlapping bodies are not pushed apart, unlike
            // in Unity, and the only solid surface is the plane y = 0.
            Contacts(boxes);
        }

        // Sweep along the wider of x and z; a pair counts when at least one side has a body and the two are not parts of one body.
        static void Contacts(Box[] boxes)
        {
            int n = boxes.Length;
            float lx = float.MaxValue, hx = float.MinValue, lz = float.MaxValue, hz = float.MinValue;
            foreach (var x in boxes)
            {
                lx = Mathf.Min(lx, x.min.x);
                hx = Mathf.Max(hx, x.max.x);
                lz = Mathf.Min(lz, x.min.z);
                hz = Mathf.Max(hz, x.max.z);
            }
            bool alongX = hx - lx >= hz - lz;
            var keys = new float[n];
            for (int i = 0; i < n; i++)
            {
                keys[i] = alongX ? boxes[i].min.x : boxes[i].min.z;
            }
            Array.Sort(keys, boxes);
            var now = new Dictionary<long, Pair>();
            var enters = new List<Pair>();
            for (int i = 0; i < n; i++)
            {
                float end = alongX ? boxes[i].max.x : boxes[i].max.z;
                for (int j = i + 1; j < n && keys[j] <= end; j++)
                {
                    // A kinematic body counts as dynamic here, so a kinematic body against a
                    // static non-trigger collider gets OnCollisionEnter, which Unity does not
                    // send.
                    if (!boxes[i].dyn && !boxes[j].dyn)
                    {
                        continue;
                    }
                    Box a = boxes[i], b = boxes[j];
                    // Layers play no part in which pairs touch, whereas Unity also applies its
                    // layer collision matrix.
                    if (a.dyn && ReferenceEquals(a.rb, b.rb) || !Overlap(a.min, a.max, b.min, b.max))
                    {
                        continue;
                    }
                    if (a.c.id == 0)
                    {
                        a.c.id = ++lastId;
                    }
                    if (b.c.id == 0)
                    {
                        b.c.id = ++lastId;
                    }
                    long key = a.c.id < b.c.id ? (long)a.c.id << 32 | (uint)b.c.id : (long)b.c.id << 32 | (uint)a.c.id;
                    if (touching.TryGetValue(key, out var old))
                    {
                        now[key] = old;
                        continue;
                    }
                    var p = new Pair { a = a.c, b = b.c, ra = a.rb, rb = b.rb, trigger = a.c.isTrigger || b.c.isTrigger,
                        point = (Vector3.Max(a.min, b.min) + Vector3.Min(a.max, b.max)) * 0.5f };
                    now[key] = p;
                    enters.Add(p);
                }
            }
            var exits = new List<Pair>();
            foreach (var kv in touching)
                if (!now.ContainsKey(kv.Key) && kv.Value.trigger)
                {
                    exits.Add(kv.Value);
                }
            touching = now;
            foreach (var p in enters)
            {
                if (p.trigger)
                {
                    Send(p.a, p.ra, "OnTriggerEnter", p.b);
                    Send(p.b, p.rb, "OnTriggerEnter", p.a);
                }
                else
                {
                    Send(p.a, p.ra, "OnCollisionEnter", new Collision(p.b, p.rb, p.point));
                    Send(p.b, p.rb, "OnCollisionEnter", new Collision(p.a, p.ra, p.point));
                }
            }
            foreach (var p in exits)
            {
                Send(p.a, p.ra, "OnTriggerExit", p.b);
                Send(p.b, p.rb, "OnTriggerExit", p.a);
            }
        }

        // Nothing is said for a pair whose collider was destroyed or disabled, or whose object went inactive.
        static void Send(Collider self, Rigidbody body, string message, object arg)
        {
            var other = arg as Collider ?? ((Collision)arg).collider;
            if (!self.Live || !other.Live)
            {
                return;
            }
            EngineHost.SendToScripts(self.gameObject, message, arg);
            if (body && body.gameObject != self.gameObject)
            {
                EngineHost.SendToScripts(body.gameObject, message, arg);
            }
        }
    }
}
