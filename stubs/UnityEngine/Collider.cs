// Stand-in for the Unity engine: Collider, the shape the physics tests and raycasts use.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true, isTrigger;

        // the collider's own box in its local axes; false when it has none (wheels)
        internal virtual bool LocalBox(out Vector3 center, out Vector3 size)
        {
            // A collider type without its own LocalBox has no shape in this stub, so its bounds
            // are empty and raycasts miss it; in Unity every collider type has a shape.
            center = size = Vector3.zero;
            return false;
        }

        public Bounds bounds
        {
            get
            {
                Vector3 c;
                Vector3[] ax;
                float[] h;
                if (!Box(out c, out ax, out h)) return new Bounds(transform.position, Vector3.zero);
                Vector3 e = Vector3.zero;
                for (int i = 0; i < 3; i++)
                    e += new Vector3(Mathf.Abs(ax[i].x), Mathf.Abs(ax[i].y), Mathf.Abs(ax[i].z)) * h[i];
                return new Bounds(c, e * 2f);
            }
        }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent) {
                    Rigidbody rb = t.GetComponent(typeof(Rigidbody)) as Rigidbody;
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            float t;
            if (!Usable || !RayHit(ray.origin, ray.direction.normalized, distance, out t)) return false;
            // Only the point, distance and collider are filled in here; the hit normal stays zero,
            // unlike Unity, which sets it.
            hitInfo.point = ray.origin + ray.direction.normalized * t;
            hitInfo.distance = t;
            hitInfo.collider = this;
            return true;
        }

        internal bool Usable { get { return this != null && enabled && gameObject.active; } }

        // the box in world space: centre, unit axes, half sizes (scaled by the lossy scale)
        internal bool Box(out Vector3 c, out Vector3[] ax, out float[] h)
        {
            Vector3 center, size;
            ax = null;
            h = null;
            c = Vector3.zero;
            if (!LocalBox(out center, out size)) return false;
            Vector3 s = transform.lossyScale;
            Quaternion r = transform.rotation;
            c = transform.position + r * Vector3.Scale(center, s);
            ax = new Vector3[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward };
            h = new float[] { Mathf.Abs(size.x * s.x) / 2f, Mathf.Abs(size.y * s.y) / 2f, Mathf.Abs(size.z * s.z) / 2f };
            return true;
        }

        // distance along the unit direction d to where the ray enters the box (a ray from inside hits nothing, as in Unity)
        internal bool RayHit(Vector3 o, Vector3 d, float max, out float t)
        {
            Vector3 c;
            Vector3[] ax;
            float[] h;
            t = 0f;
            if (!Box(out c, out ax, out h)) return false;
            float tmax = max;
            bool inside = true;
            for (int i = 0; i < 3; i++) {
                float p = Vector3.Dot(o - c, ax[i]), q = Vector3.Dot(d, ax[i]);
                if (Mathf.Abs(p) > h[i]) inside = false;
                if (Mathf.Abs(q) < 1e-9f) {
                    if (Mathf.Abs(p) > h[i]) return false;
                    continue;
                }
                float t1 = (-h[i] - p) / q, t2 = (h[i] - p) / q;
                t = Mathf.Max(t, Mathf.Min(t1, t2));
                tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
                if (t > tmax) return false;
            }
            return !inside;
        }

        internal Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 c;
            Vector3[] ax;
            float[] h;
            if (!Box(out c, out ax, out h)) return transform.position;
            Vector3 q = c;
            for (int i = 0; i < 3; i++) q += ax[i] * Mathf.Clamp(Vector3.Dot(p - c, ax[i]), -h[i], h[i]);
            return q;
        }
    }
}
