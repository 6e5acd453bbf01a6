// Stand-in for the UnityEngine 2D physics members the amusement-park games (part 1) use beyond
// Physics.cs: the capsule collider, as a plain box of its size. Not Unity's code.
namespace UnityEngine
{
    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        protected override Vector2 Extents { get { return size * 0.5f; } }
    }
}
