// Stand-in for the Unity engine: Rigidbody, moved each step by Physics.Simulate.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        // grip of a tyre per unit of sidewaysFriction.stiffness: share of the sideways slide taken away per second
        const float TYRE_GRIP = 10f;

        public Vector3 velocity, angularVelocity, centerOfMass;
        public float mass = 1f, drag, angularDrag = 0.05f;
        public bool isKinematic, useGravity = true;
        internal Vector3 force, torque;
        internal int wheelCount;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddForce(Vector3 f) { force += f; }

        public void AddForceAtPosition(Vector3 f, Vector3 point)
        {
            force += f;
            torque += Vector3.Cross(point - WorldCenterOfMass, f);
        }

        public Vector3 GetPointVelocity(Vector3 point)
        {
            return velocity + Vector3.Cross(angularVelocity, point - WorldCenterOfMass);
        }

        public void Sleep() { velocity = angularVelocity = Vector3.zero; }

        Vector3 WorldCenterOfMass { get { return transform.position + transform.rotation * centerOfMass; } }

        // One step: forces (force / mass), gravity, the wheels' hold, drag, then velocities into the transform.
        internal void Step(float dt, List<WheelCollider> wheels)
        {
            wheelCount = wheels.Count;
            if (isKinematic) { force = torque = Vector3.zero; return; }
            Collider shape = GetComponent(typeof(Collider)) as Collider;
            float inertia = mass * (shape != null ? Mathf.Max(shape.bounds.size.sqrMagnitude / 12f, 0.1f) : 1f);
            velocity += force / mass * dt;
            angularVelocity += torque / inertia * dt;
            force = torque = Vector3.zero;
            if (wheels.Count > 0) {
                // the suspension holds the body on its ground plane: no fall, no roll or pitch;
                // each tyre takes away the slide along its own axle in proportion to its sideways stiffness
                velocity.y = 0f;
                angularVelocity = new Vector3(0f, angularVelocity.y, 0f);
                foreach (WheelCollider w in wheels) {
                    Vector3 axle = w.transform.right;
                    axle.y = 0f;
                    if (axle.sqrMagnitude < 1e-6f) continue;
                    axle = axle.normalized;
                    float hold = Mathf.Clamp01(TYRE_GRIP * w.sidewaysFriction.stiffness * dt) / wheels.Count;
                    velocity -= axle * (Vector3.Dot(velocity, axle) * hold);
                    angularVelocity -= angularVelocity * hold;
                }
            } else if (useGravity) {
                velocity += Physics.gravity * dt;
            }
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            if (angularVelocity.magnitude > 7f) angularVelocity = angularVelocity.normalized * 7f; // Unity's maxAngularVelocity
            transform.position += velocity * dt;
            if (angularVelocity.sqrMagnitude > 1e-12f)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }
}
