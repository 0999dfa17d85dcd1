// Stand-in for NWH's WheelController3D (NWH.WheelController3D.WheelController, Friction): wheels that spin and drive their car body.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NWH.WheelController3D
{
    [Serializable]
    public class Friction
    {
        public float forceCoefficient = 1, slipCoefficient = 1;
        [NonSerialized] public float speed;
    }

    public class WheelController : MonoBehaviour
    {
        const float WheelMass = 20, Grip = 2, Rad2Deg = 57.29578f;
        public float radius = 0.45f;
        public Friction forwardFriction = new Friction(), sideFriction = new Friction();
        public TrailRenderer lineBlack, lineToxic;
        [NonSerialized] public float motorTorque, brakeTorque, steerAngle, squat;
        float spin;
        bool grounded;
        internal Rigidbody body;

        public float angularVelocity => spin;
        public float rpm => spin * 60 / (2 * Mathf.PI);
        public float speed => spin * radius;
        public bool isGrounded => grounded;
        float R => Mathf.Max(radius, 0.05f);
        float Inertia => 0.5f * WheelMass * R * R;

        // Spins every wheel by its torques, then lets the grounded ones roll their bodies; returns those bodies.
        internal static HashSet<Rigidbody> Drive(List<WheelController> wheels, float dt)
        {
            var cars = new Dictionary<Rigidbody, List<WheelController>>();
            foreach (var w in wheels)
            {
                w.body = Physics.BodyOf(w.transform);
                w.grounded = w.transform.position.y - w.R <= Physics.Touch;
                w.spin += w.motorTorque / w.Inertia * dt;
                if (w.grounded && w.body != null && !w.body.isKinematic)
                {
                    if (!cars.TryGetValue(w.body, out var list))
                    {
                        list = new List<WheelController>();
                        cars[w.body] = list;
                    }
                    list.Add(w);
                }
                else
                {
                    w.spin = Mathf.MoveTowards(w.spin, 0, Mathf.Abs(w.brakeTorque) / w.Inertia * dt);
                    w.forwardFriction.speed = 0;
                    w.sideFriction.speed = 0;
                }
            }
            foreach (var car in cars)
            {
                Roll(car.Key, car.Value, dt);
            }
            return new HashSet<Rigidbody>(cars.Keys);
        }

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z).normalized;

        // Each grounded wheel and its share of the body's mass roll together at one speed (braked toward 0) while the
        // tyre's grip (Grip x forceCoefficient x g) can carry the impulse; beyond it the tyre slips. The steered wheels
        // turn the body as a bicycle of the wheels' length would; the velocity does not turn with it, and side grip
        // takes out only what it can of the sideways speed each step, so a turn that asks more than grip gives slides.
        // Each wheel reports the body's sideways speed across its own (steered) heading.
        static void Roll(Rigidbody body, List<WheelController> ws, float dt)
        {
            var bt = body.transform;
            Vector3 v = body.velocity, dv = Vector3.zero, right = Flat(bt.right);
            float share = Mathf.Max(body.mass, 1e-3f) / ws.Count, rim = 0.5f * WheelMass, vlat = Vector3.Dot(v, right);
            float side = 0, steer = 0, front = float.MinValue, back = float.MaxValue;
            int steered = 0;
            foreach (var w in ws)
            {
                float r = w.R, brake = Mathf.Abs(w.brakeTorque) * dt / r;
                var f = Flat(w.transform.rotation * Quaternion.Euler(0, w.steerAngle, 0) * Vector3.forward);
                float vf = Vector3.Dot(v, f), u = w.spin * r;
                float roll = Mathf.MoveTowards((rim * u + share * vf) / (rim + share), 0, brake / (rim + share));
                float need = share * (roll - vf), cap = Grip * Mathf.Max(0, w.forwardFriction.forceCoefficient) * share * Physics.Gravity * dt;
                float j = Mathf.Clamp(need, -cap, cap);
                w.spin = (Mathf.Abs(need) <= cap ? roll : Mathf.MoveTowards(u - j / rim, 0, brake / rim)) / r;
                dv += f * (j / body.mass);
                w.forwardFriction.speed = vf;
                w.sideFriction.speed = Vector3.Dot(v, Vector3.Cross(Vector3.up, f));
                side += Mathf.Max(0, w.sideFriction.forceCoefficient);
                float z = bt.InverseTransformPoint(w.transform.position).z;
                front = Mathf.Max(front, z);
                back = Mathf.Min(back, z);
                if (w.steerAngle != 0)
                {
                    steer += w.steerAngle;
                    steered++;
                }
            }
            float aMax = Grip * side / ws.Count * Physics.Gravity;
            dv -= right * Mathf.Clamp(vlat, -aMax * dt, aMax * dt);
            if (steered > 0)
            {
                float vfwd = Vector3.Dot(v, Flat(bt.forward));
                float yaw = vfwd * (float)Math.Tan(steer / steered / Rad2Deg) / Mathf.Max(front - back, 1);
                bt.rotation = Quaternion.Euler(0, yaw * dt * Rad2Deg, 0) * bt.rotation;
            }
            body.velocity = v + dv;
        }
    }
}
