// Stand-in for UnityEngine's 2D physics: colliders as plain shapes, Rigidbody2D velocity (with gravity)
// moving its object each fixed step, a falling body landing on a solid collider, and point queries.
// Contacts and triggers are delivered by the host's commands, not simulated. Not Unity's code.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        protected virtual Vector2 Extents { get { return new Vector2(0.5f, 0.5f); } }
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var e = Extents;
                // The box ignores rotation, unlike Unity's bounds, which enclose the rotated
                // shape.
                return new Bounds((Vector3)transform.position + (Vector3)offset, new Vector3(Mathf.Abs(e.x * s.x) * 2, Mathf.Abs(e.y * s.y) * 2, 1));
            }
        }
        public bool OverlapPoint(Vector2 p) { return enabled && gameObject.activeInHierarchy && bounds.Contains(p); }
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        protected override Vector2 Extents { get { return size * 0.5f; } }
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        /// <summary>
        /// A circle is treated as the square around it, so OverlapPoint also hits its corners.
        /// </summary>
        protected override Vector2 Extents { get { return new Vector2(radius, radius); } }
    }
    /// <summary>
    /// A polygon is a fixed unit box scaled by the object, not the shape of its points.
    /// </summary>
    public class PolygonCollider2D : Collider2D { }
    /// <summary>A capsule, as a plain box of its size.</summary>
    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        protected override Vector2 Extents { get { return size * 0.5f; } }
    }

    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        internal static readonly List<Rigidbody2D> all = new List<Rigidbody2D>();
        public Rigidbody2D() { all.Add(this); }
        public Vector2 velocity;
        public float gravityScale = 1f, mass = 1f, angularVelocity;
        public bool isKinematic;
        public RigidbodyConstraints2D constraints;
        public Vector2 position { get { return transform.position; } set { transform.position = value; } }
        public void MovePosition(Vector2 p) { transform.position = new Vector3(p.x, p.y, transform.position.z); }
        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode) { velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime; }
        internal void Step()
        {
            // A kinematic body does not move here; in Unity a kinematic Rigidbody2D still moves by
            // its velocity, just without gravity.
            if (isKinematic || !gameObject.activeInHierarchy) return;
            velocity += Physics2D.gravity * gravityScale * Time.fixedDeltaTime;
            var v = velocity;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
            transform.position += (Vector3)(v * Time.fixedDeltaTime);
            if (gravityScale != 0 && velocity.y < 0) Land();
        }
        /// <summary>A body falling with a solid collider of its own stops on the top of a solid collider that its
        /// bottom has come down into (its middle still above that top).</summary>
        void Land()
        {
            var mine = Runtime.Descendants(gameObject, true).ToList();
            foreach (var own in GetComponents<Collider2D>().Where(c => c.enabled && !c.isTrigger))
            {
                var b = own.bounds;
                foreach (var c in Runtime.AllObjects().Where(g => g.activeInHierarchy && !mine.Contains(g)).SelectMany(g => g.GetComponents<Collider2D>()))
                {
                    if (c.isTrigger || !c.enabled) continue;
                    var top = c.bounds.max.y;
                    if (b.min.y < top && b.center.y > top && b.min.x < c.bounds.max.x && b.max.x > c.bounds.min.x)
                    {
                        transform.position += new Vector3(0, top - b.min.y, 0);
                        velocity.y = 0;
                        return;
                    }
                }
            }
        }
    }

    public class Collision2D
    {
        public Collider2D collider;
        public Collider2D otherCollider;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Vector2 point;
        public static implicit operator bool(RaycastHit2D h) { return h.collider != null; }
    }

    public static class Physics2D
    {
        internal static readonly Vector2 gravity = new Vector2(0, -9.81f);
        internal static void Step()
        {
            Rigidbody2D.all.RemoveAll(rb => rb.destroyed);
            foreach (var rb in Rigidbody2D.all.ToList()) if (rb.gameObject != null) rb.Step();
        }
        /// <summary>The topmost enabled collider under the point on a layer of the mask (a zero-length ray hits what contains its origin).</summary>
        public static Collider2D OverlapPoint(Vector2 p, int layerMask = -1)
        {
            return Runtime.AllObjects().SelectMany(g => g.GetComponents<Collider2D>()).Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && c.OverlapPoint(p))
                .OrderBy(c => c.transform.position.z).FirstOrDefault();
        }
        /// <summary>
        /// The direction is ignored: only a collider containing the origin is hit, while Unity's
        /// ray goes on along the direction.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return new RaycastHit2D { collider = OverlapPoint(origin), point = origin }; }
        public static void IgnoreCollision(Collider2D a, Collider2D b) { }
        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore) { }
    }
}
