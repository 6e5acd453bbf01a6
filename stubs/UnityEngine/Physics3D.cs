// Stand-in for UnityEngine's 3D physics, only as far as the scripts touch it: the Collider component,
// Physics.IgnoreCollision and Physics.Raycast. The stand-in has no 3D bodies, so a ray hits nothing.
// Not Unity's code.
namespace UnityEngine
{
    public class Collider : Behaviour { }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public static class Physics
    {
        public static void IgnoreCollision(Collider a, Collider b) { }
        public static bool Raycast(Ray ray, out RaycastHit hit) { hit = default(RaycastHit); return false; }
    }
}
