// Stand-in for the Unity engine (UnityEngine.Physics2D): gravity, the collision filters and the queries the
// game's scripts use. The simulation step lives in PhysicsWorld.cs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;
        static readonly Vector2 DefaultGravity = new Vector2(0f, -9.81f);

        /// <summary>
        /// Gravity always starts at (0, -9.81), and LoadLayerSettings reads only layer pairs from
        /// the project settings. Unity takes the starting gravity from the project's Physics 2D
        /// settings.
        /// </summary>
        public static Vector2 gravity { get; set; } = DefaultGravity;

        static readonly HashSet<long> ignoredPairs = new HashSet<long>();
        static readonly int[] ignoredLayers = new int[32];

        static long PairKey(Object a, Object b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (long)x << 32 | (uint)y : (long)y << 32 | (uint)x;
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (ReferenceEquals(collider1, null) || ReferenceEquals(collider2, null)) throw new ArgumentNullException("collider");
            if (ignore) ignoredPairs.Add(PairKey(collider1, collider2));
            else ignoredPairs.Remove(PairKey(collider1, collider2));
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            CheckLayer(layer1, "layer1");
            CheckLayer(layer2, "layer2");
            if (ignore) { ignoredLayers[layer1] |= 1 << layer2; ignoredLayers[layer2] |= 1 << layer1; }
            else { ignoredLayers[layer1] &= ~(1 << layer2); ignoredLayers[layer2] &= ~(1 << layer1); }
        }
        static void CheckLayer(int layer, string name)
        {
            if (layer < 0 || layer > 31) throw new ArgumentOutOfRangeException(name, name + " is out of range. Layer numbers must be in the range 0 to 31.");
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        { return Cast(Shape.Circle(origin, 0f), direction, distance, layerMask).FirstOrDefault(); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        { return Cast(Shape.Circle(origin, 0f), direction, distance, layerMask).ToArray(); }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        { return Cast(Shape.Circle(start, 0f), end - start, (end - start).magnitude, layerMask).FirstOrDefault(); }

        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        { return Cast(Box(origin, size, angle), direction, distance, layerMask).FirstOrDefault(); }
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        { return Cast(Box(origin, size, angle), direction, distance, layerMask).ToArray(); }

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        { return Cast(Shape.Circle(origin, Math.Abs(radius)), direction, distance, layerMask).FirstOrDefault(); }
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        { return Cast(Shape.Circle(origin, Math.Abs(radius)), direction, distance, layerMask).ToArray(); }

        static Shape Box(Vector2 center, Vector2 size, float angle)
        {
            Quaternion q = Quaternion.Euler(0f, 0f, angle);
            Vector2 h = new Vector2(Math.Abs(size.x), Math.Abs(size.y)) * 0.5f;
            Vector2 Corner(float x, float y) { return center + (Vector2)(q * new Vector3(x, y, 0f)); }
            return Shape.Polygon(new[] { Corner(-h.x, -h.y), Corner(h.x, -h.y), Corner(h.x, h.y), Corner(-h.x, h.y) });
        }

        /// <summary>Sweeps a shape along direction for distance; every collider on the mask it meets (triggers
        /// too), nearest first. Colliders it starts in are hit at distance 0, normal against the direction.</summary>
        static List<RaycastHit2D> Cast(Shape shape, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            float length = float.IsPositiveInfinity(distance) ? 1e5f : Math.Max(distance, 0f);
            Vector2 d = dir * length;
            Shape end = shape.Moved(d);
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in LiveColliders())
            {
                if ((layerMask & 1 << c.gameObject.layer) == 0) continue;
                Shape s = c.WorldShape();
                if (s == null || !SweptBoundsOverlap(shape, end, s)) continue;
                if (!Geometry.Sweep(shape, d, s, out float t, out Vector2 normal)) continue;
                Vector2 point;
                if (shape.IsCircle && shape.radius == 0f) point = shape.center + d * t;
                else
                {
                    Vector2[] points = Geometry.ContactPoints(shape.Moved(d * t), s, normal);
                    point = points.Length == 1 ? points[0] : (points[0] + points[1]) * 0.5f;
                }
                hits.Add(new RaycastHit2D(c, point, normal, t * length, t));
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        static bool SweptBoundsOverlap(Shape from, Shape to, Shape s)
        {
            const float m = 1e-4f;
            return Math.Min(from.min.x, to.min.x) <= s.max.x + m && Math.Max(from.max.x, to.max.x) >= s.min.x - m
                && Math.Min(from.min.y, to.min.y) <= s.max.y + m && Math.Max(from.max.y, to.max.y) >= s.min.y - m;
        }

        /// <summary>Colliders that take part in physics now: enabled, on active objects, bodies simulated.</summary>
        static IEnumerable<Collider2D> LiveColliders()
        {
            foreach (GameObject go in Host.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is Collider2D col && col.Live) yield return col;
            }
        }
    }
}
