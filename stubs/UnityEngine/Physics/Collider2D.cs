// Stand-in for the Unity engine (UnityEngine.Collider2D and the box, circle and polygon colliders): plain
// 2D shapes placed by their transform, only what the game's scripts and the host use.
using System;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        Vector2 offset_;

        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;

        public Vector2 offset { get { Fit(); return offset_; } set { Fit(); offset_ = value; } }

        /// <summary>World-space axis-aligned bounds of the shape.</summary>
        public Bounds bounds
        {
            get
            {
                Shape s = WorldShape();
                if (s == null) return new Bounds(transform.position, Vector3.zero);
                Vector2 size = s.max - s.min;
                return new Bounds(new Vector3(s.center.x, s.center.y, transform.position.z), new Vector3(size.x, size.y, 0f));
            }
        }

        /// <summary>The nearest Rigidbody2D on this object or up its parents.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent_)
                {
                    Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public bool IsTouching(Collider2D collider) { return Physics2D.Touching(this, c => c == collider); }
        public bool IsTouchingLayers(int layerMask = Physics2D.AllLayers) { return Physics2D.Touching(this, c => (layerMask & 1 << c.gameObject.layer) != 0); }
        public bool OverlapPoint(Vector2 point) { Shape s = WorldShape(); return s != null && s.Contains(point); }

        /// <summary>True while the collider takes part in physics: enabled, active, body simulated.</summary>
        internal bool Live
        {
            get
            {
                if (destroyed || !enabled || gameObject_ == null || !gameObject_.activeInHierarchy) return false;
                Rigidbody2D rb = attachedRigidbody;
                return rb == null || rb.simulated;
            }
        }

        internal abstract Shape WorldShape();

        /// <summary>Unity sizes a new collider to the object's sprite; here that happens on first use.</summary>
        bool fitted;
        void Fit()
        {
            if (fitted || gameObject_ == null) return;
            fitted = true;
            SpriteRenderer sr = gameObject_.GetComponent<SpriteRenderer>();
            if (sr != null && sr.sprite != null && sr.sprite.bounds.size.x > 0f && sr.sprite.bounds.size.y > 0f) FitTo(sr.sprite.bounds);
        }
        internal virtual void FitTo(Bounds sprite) { offset_ = sprite.center; }
        internal void EnsureFitted() { Fit(); }

        internal Vector2 World(Vector2 local)
        {
            Vector3 w = transform.TransformPoint(new Vector3(local.x, local.y, 0f));
            return new Vector2(w.x, w.y);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        Vector2 size_ = new Vector2(1f, 1f);

        public Vector2 size { get { EnsureFitted(); return size_; } set { EnsureFitted(); size_ = value; } }

        internal override void FitTo(Bounds sprite) { base.FitTo(sprite); size_ = sprite.size; }

        internal override Shape WorldShape()
        {
            Vector2 h = new Vector2(Math.Abs(size.x), Math.Abs(size.y)) * 0.5f, o = offset;
            return Shape.Polygon(new[] { World(o + new Vector2(-h.x, -h.y)), World(o + new Vector2(h.x, -h.y)), World(o + new Vector2(h.x, h.y)), World(o + new Vector2(-h.x, h.y)) });
        }
    }

    public class CircleCollider2D : Collider2D
    {
        float radius_ = 0.5f;

        public float radius { get { EnsureFitted(); return radius_; } set { EnsureFitted(); radius_ = value; } }

        internal override void FitTo(Bounds sprite) { base.FitTo(sprite); radius_ = Math.Max(sprite.extents.x, sprite.extents.y); }

        internal override Shape WorldShape()
        {
            Vector3 scale = transform.lossyScale;
            return Shape.Circle(World(offset), Math.Abs(radius) * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y)));
        }
    }

    /// <summary>Polygon collider; the stand-in collides with the convex hull of its points.</summary>
    public class PolygonCollider2D : Collider2D
    {
        Vector2[] points_ = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        [NonSerialized] Vector2[] hull;

        public Vector2[] points
        {
            get { EnsureFitted(); return (Vector2[])points_.Clone(); }
            set { EnsureFitted(); points_ = value == null ? new Vector2[0] : (Vector2[])value.Clone(); hull = null; }
        }

        /// <summary>
        /// Fitting puts the points at the four corners of the sprite's bounds, whereas Unity traces
        /// the sprite's outline into the polygon.
        /// </summary>
        internal override void FitTo(Bounds sprite)
        {
            Vector2 lo = sprite.min, hi = sprite.max;
            points_ = new[] { lo, new Vector2(hi.x, lo.y), hi, new Vector2(lo.x, hi.y) };
            hull = null;
        }

        internal override Shape WorldShape()
        {
            EnsureFitted();
            if (hull == null) hull = Geometry.Hull(points_);
            if (hull.Length == 0) return null;
            Vector2 o = offset;
            var world = new Vector2[hull.Length];
            for (int i = 0; i < hull.Length; i++) world[i] = World(hull[i] + o);
            return Shape.Polygon(world);
        }
    }

    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
        public float bounciness;

        public PhysicsMaterial2D() { }
        public PhysicsMaterial2D(string name) { this.name = name; }
    }
}
