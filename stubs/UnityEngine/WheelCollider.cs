// Stand-in for the Unity engine: WheelCollider and its structs (WheelHit, JointSpring, WheelFrictionCurve).
namespace UnityEngine
{
    public class WheelCollider : Collider
    {
        public float radius = 0.5f;
        public JointSpring suspensionSpring = new JointSpring { spring = 35000f };
        public WheelFrictionCurve forwardFriction, sidewaysFriction;

        // no terrain: a wheel on an active object is always on the ground
        public bool isGrounded { get { return Usable; } }

        // the contact below the wheel (along its down axis) and its share of the body's weight
        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit();
            if (!isGrounded) return false;
            hit.point = transform.position - transform.up * radius;
            Rigidbody rb = attachedRigidbody;
            if (rb != null) hit.force = rb.mass * Physics.gravity.magnitude / Mathf.Max(1, rb.wheelCount);
            return true;
        }
    }

    public struct WheelHit
    {
        public Vector3 point;
        public float force;
    }

    public struct JointSpring
    {
        public float spring;
    }

    public struct WheelFrictionCurve
    {
        public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
    }
}
