// Stand-in for the Unity engine (UnityEngine.Collision2D, ContactPoint2D, RaycastHit2D): the data that
// contact messages and physics queries hand to the game's scripts.
namespace UnityEngine
{
    /// <summary>One side's view of a collision: collider is the incoming one, otherCollider this side's.</summary>
    public class Collision2D
    {
        internal Collision2D(Collider2D collider, Rigidbody2D rigidbody, Collider2D otherCollider, ContactPoint2D[] contacts, Vector2 relativeVelocity)
        {
            this.collider = collider;
            this.rigidbody = rigidbody;
            this.otherCollider = otherCollider;
            this.contacts = contacts;
            this.relativeVelocity = relativeVelocity;
        }

        public Collider2D collider { get; }
        public Rigidbody2D rigidbody { get; }
        public Collider2D otherCollider { get; }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
        /// <summary>Points on the touching surfaces; normals point from the incoming collider to this side.</summary>
        public ContactPoint2D[] contacts { get; }
        /// <summary>Velocity of the incoming body relative to this one, taken before the contact was solved.</summary>
        public Vector2 relativeVelocity { get; }
    }

    public struct ContactPoint2D
    {
        internal ContactPoint2D(Vector2 point, Vector2 normal) { this.point = point; this.normal = normal; }

        public Vector2 point { get; }
        public Vector2 normal { get; }
    }

    public struct RaycastHit2D
    {
        internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance, float fraction)
        {
            this.collider = collider;
            this.point = point;
            this.normal = normal;
            this.distance = distance;
            this.fraction = fraction;
        }

        public Collider2D collider { get; }
        public Vector2 point { get; }
        public Vector2 normal { get; }
        public float distance { get; }
        public float fraction { get; }
        public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }
}
