// Stand-in for the Unity engine: Physics (raycasts, the per-step simulation and its trigger/collision messages).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        static List<Collider> colliders = new List<Collider>();
        static int seenCount = -1;
        static GameObject seenLast;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // every collider of every live object (inactive ones too; users filter), gathered again when objects come or go
        static List<Collider> Colliders()
        {
            List<GameObject> all = GameObject.all;
            GameObject last = all.Count > 0 ? all[all.Count - 1] : null;
            if (seenCount == all.Count && (object)seenLast == (object)last) return colliders;
            colliders = new List<Collider>();
            foreach (GameObject go in all)
                foreach (Component c in go.components)
                    if (c is Collider) colliders.Add((Collider)c);
            seenCount = all.Count;
            seenLast = last;
            return colliders;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            bool found = false;
            float t;
            // as in Unity 3, triggers are hit too
            foreach (Collider c in Colliders())
                if (c.Usable && (layerMask & (1 << c.gameObject.layer)) != 0 && c.RayHit(origin, d, distance, out t)) {
                    distance = t;
                    hitInfo.point = origin + d * t;
                    hitInfo.distance = t;
                    hitInfo.collider = c;
                    found = true;
                }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, distance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
        {
            return Raycast(start, end - start, (end - start).magnitude, layerMask);
        }

        // One physics step: rigidbodies (with their wheels) move, then overlapping colliders get their messages.
        internal static void Simulate(float dt)
        {
            if (dt <= 0f) return;
            seenCount = -1;
            List<Collider> live = new List<Collider>();
            Dictionary<Rigidbody, List<WheelCollider>> wheels = new Dictionary<Rigidbody, List<WheelCollider>>();
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (GameObject go in GameObject.all) {
                Rigidbody rb = go.GetComponent(typeof(Rigidbody)) as Rigidbody;
                if (rb != null && go.active) {
                    bodies.Add(rb);
                    wheels[rb] = new List<WheelCollider>();
                }
            }
            foreach (Collider c in Colliders()) {
                if (!c.Usable) continue;
                if (!(c is WheelCollider)) live.Add(c);
                else if (c.attachedRigidbody != null && wheels.ContainsKey(c.attachedRigidbody)) wheels[c.attachedRigidbody].Add((WheelCollider)c);
            }
            foreach (Rigidbody rb in bodies) rb.Step(dt, wheels[rb]);

            // as in Unity: trigger messages need a rigidbody on either side, collision messages a non-kinematic one
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            // No OnTriggerStay or OnCollisionExit is ever queued here, while Unity sends both: a
            // trigger pair gets only Enter and later Exit, and a collision pair gets Enter and
            // then Stay on each step it still overlaps.
            List<System.Action> messages = new List<System.Action>();
            Rigidbody[] attached = new Rigidbody[live.Count];
            for (int i = 0; i < live.Count; i++) attached[i] = live[i].attachedRigidbody;
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++) {
                    Collider a = live[i], b = live[j];
                    Rigidbody ra = attached[i], rb = attached[j];
                    if ((ra == null && rb == null) || (object)ra == (object)rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    Vector3 normal;
                    if (!Overlap(a, b, out normal)) continue;
                    now.Add((a, b));
                    bool was = touching.Contains((a, b)) || touching.Contains((b, a));
                    if (trigger) {
                        if (!was) messages.Add(() => { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); });
                    } else {
                        string m = was ? "OnCollisionStay" : "OnCollisionEnter";
                        Collision ca = new Collision { contacts = new ContactPoint[] { new ContactPoint { point = b.ClosestPoint(a.bounds.center), normal = normal, otherCollider = b } } };
                        Collision cb = new Collision { contacts = new ContactPoint[] { new ContactPoint { point = a.ClosestPoint(b.bounds.center), normal = -normal, otherCollider = a } } };
                        messages.Add(() => { Send(a, m, ca); Send(b, m, cb); });
                    }
                }
            HashSet<Collider> liveSet = new HashSet<Collider>(live);
            foreach ((Collider a, Collider b) in touching)
                if (!now.Contains((a, b)) && !now.Contains((b, a)) && (a.isTrigger || b.isTrigger) && liveSet.Contains(a) && liveSet.Contains(b))
                    messages.Add(() => { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); });
            touching = now;
            foreach (System.Action m in messages) m();
        }

        // to the collider's object and, as in Unity, to its rigidbody's object too
        static void Send(Collider to, string message, object arg)
        {
            to.gameObject.SendMessage(message, arg);
            Rigidbody rb = to.attachedRigidbody;
            if (rb != null && rb.gameObject != to.gameObject) rb.gameObject.SendMessage(message, arg);
        }

        // separating-axis test of two boxes; normal: the axis of least overlap, pointing from b towards a
        static bool Overlap(Collider a, Collider b, out Vector3 normal)
        {
            // Every pair is tested as two oriented boxes from Box, not by Unity's exact collider
            // shapes, so spheres, capsules and meshes touch here wherever their boxes meet.
            Vector3 ca, cb;
            Vector3[] xa, xb;
            float[] ha, hb;
            normal = Vector3.zero;
            if (!a.Box(out ca, out xa, out ha) || !b.Box(out cb, out xb, out hb)) return false;
            Vector3 d = ca - cb;
            if (d.magnitude > new Vector3(ha[0], ha[1], ha[2]).magnitude + new Vector3(hb[0], hb[1], hb[2]).magnitude) return false;
            List<Vector3> axes = new List<Vector3>(xa);
            axes.AddRange(xb);
            foreach (Vector3 u in xa)
                foreach (Vector3 v in xb) axes.Add(Vector3.Cross(u, v));
            float least = float.MaxValue;
            foreach (Vector3 axis in axes) {
                if (axis.sqrMagnitude < 1e-6f) continue;
                Vector3 l = axis.normalized;
                float r = 0f;
                for (int i = 0; i < 3; i++) r += ha[i] * Mathf.Abs(Vector3.Dot(xa[i], l)) + hb[i] * Mathf.Abs(Vector3.Dot(xb[i], l));
                float dist = Vector3.Dot(d, l), overlap = r - Mathf.Abs(dist);
                if (overlap <= 0f) return false;
                if (overlap < least) {
                    least = overlap;
                    normal = dist >= 0f ? l : -l;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Unlike Unity's RaycastHit there is no normal here: a hit gives only point, distance and
    /// collider, and rigidbody and transform are derived from that collider.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        // as in Unity: the rigidbody's transform when the collider has one
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null; } }
    }

    /// <summary>
    /// Unity's Collision also gives the other collider, rigidbody, gameObject and relativeVelocity;
    /// this one carries only contacts, and Simulate puts a single contact point in it.
    /// </summary>
    public class Collision
    {
        public ContactPoint[] contacts;
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
        public Collider otherCollider;
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "",
            "Car", "Collisions", "Terrain", "Start", "Menu", "", "", "Obstacle" };

        public static int NameToLayer(string layerName)
        {
            return System.Array.IndexOf(names, layerName);
        }
    }
}
