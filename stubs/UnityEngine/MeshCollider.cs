// Stand-in for the Unity engine: MeshCollider, tested as the box of its mesh's bounds (a unit cube without a mesh).
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        internal override bool LocalBox(out Vector3 c, out Vector3 s)
        {
            c = sharedMesh != null ? sharedMesh.bounds.center : Vector3.zero;
            s = sharedMesh != null ? sharedMesh.bounds.size : Vector3.one;
            return true;
        }
    }
}
