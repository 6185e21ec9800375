// Stand-in for the Unity engine (2D physics geometry): plain shapes in world space, a convex polygon or a
// circle, with the separating-axis tests that the colliders, the queries and the solver share.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal sealed class Shape
    {
        internal Vector2[] pts;        // convex, counter-clockwise; null for a circle
        internal Vector2[] normals;    // outward, one per edge
        internal Vector2 center;       // circle centre, or the centre of the bounds
        internal float radius;
        internal Vector2 min, max;

        internal bool IsCircle { get { return pts == null; } }

        internal static Shape Circle(Vector2 c, float r)
        {
            return new Shape { center = c, radius = r, min = new Vector2(c.x - r, c.y - r), max = new Vector2(c.x + r, c.y + r) };
        }

        /// <summary>A convex polygon from points given in either winding (a box, a hull, a cast box).</summary>
        internal static Shape Polygon(Vector2[] p)
        {
            float area = 0f;
            for (int i = 0; i < p.Length; i++) area += Cross(p[i], p[(i + 1) % p.Length]);
            if (area < 0f) Array.Reverse(p);
            var s = new Shape { pts = p, normals = new Vector2[p.Length] };
            for (int i = 0; i < p.Length; i++)
            {
                Vector2 e = p[(i + 1) % p.Length] - p[i];
                s.normals[i] = new Vector2(e.y, -e.x).normalized;
            }
            s.Bound();
            return s;
        }

        void Bound()
        {
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2 v in pts)
            {
                min = new Vector2(Math.Min(min.x, v.x), Math.Min(min.y, v.y));
                max = new Vector2(Math.Max(max.x, v.x), Math.Max(max.y, v.y));
            }
            center = (min + max) * 0.5f;
        }

        internal void Translate(Vector2 d)
        {
            if (pts != null) for (int i = 0; i < pts.Length; i++) pts[i] += d;
            center += d;
            min += d;
            max += d;
        }

        internal Shape Moved(Vector2 d)
        {
            var s = (Shape)MemberwiseClone();
            if (pts != null) s.pts = (Vector2[])pts.Clone();
            s.Translate(d);
            return s;
        }

        internal float Area { get { return IsCircle ? Mathf.PI * radius * radius : (max.x - min.x) * (max.y - min.y); } }

        internal void Project(Vector2 axis, out float lo, out float hi)
        {
            if (pts == null)
            {
                float c = Dot(center, axis);
                lo = c - radius; hi = c + radius;
                return;
            }
            lo = float.MaxValue; hi = float.MinValue;
            foreach (Vector2 v in pts)
            {
                float d = Dot(v, axis);
                if (d < lo) lo = d;
                if (d > hi) hi = d;
            }
        }

        internal bool Contains(Vector2 p) { return Geometry.Penetration(Circle(p, 0f), this, out _) >= 0f; }

        internal static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
        internal static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }
    }

    internal static class Geometry
    {
        static readonly Vector2 Right = new Vector2(1f, 0f), Up = new Vector2(0f, 1f);

        internal static bool BoundsOverlap(Shape a, Shape b, float margin)
        {
            return a.min.x <= b.max.x + margin && a.max.x >= b.min.x - margin && a.min.y <= b.max.y + margin && a.max.y >= b.min.y - margin;
        }

        /// <summary>The axes that can separate a and b: x, y, the polygons' edge normals, and from a circle
        /// towards the other shape's nearest vertex (or centre).</summary>
        [ThreadStatic] static List<Vector2> axesBuffer;

        static List<Vector2> Axes(Shape a, Shape b, Vector2 extra)
        {
            List<Vector2> axes = axesBuffer ?? (axesBuffer = new List<Vector2>());
            axes.Clear();
            axes.Add(Right);
            axes.Add(Up);
            if (extra.sqrMagnitude > 1e-12f) axes.Add(extra.normalized);
            if (a.pts != null) axes.AddRange(a.normals);
            if (b.pts != null) axes.AddRange(b.normals);
            if (a.IsCircle) axes.Add(Toward(a.center, b));
            if (b.IsCircle) axes.Add(Toward(b.center, a));
            return axes;
        }

        static Vector2 Toward(Vector2 c, Shape other)
        {
            if (other.IsCircle) return (other.center - c).normalized;
            Vector2 best = other.pts[0];
            foreach (Vector2 v in other.pts) if ((v - c).sqrMagnitude < (best - c).sqrMagnitude) best = v;
            return (best - c).normalized;
        }

        /// <summary>Depth of the least penetration of a into b (negative: the gap between them) and the
        /// normal to push a out along, pointing from b to a.</summary>
        internal static float Penetration(Shape a, Shape b, out Vector2 normal)
        {
            normal = Up;
            if (a.IsCircle && b.IsCircle)
            {
                Vector2 d = a.center - b.center;
                float len = d.magnitude;
                if (len > 1e-6f) normal = d / len;
                return a.radius + b.radius - len;
            }
            float best = float.MaxValue;
            foreach (Vector2 axis in Axes(a, b, Vector2.zero))
            {
                if (axis.sqrMagnitude < 0.5f) continue;
                a.Project(axis, out float alo, out float ahi);
                b.Project(axis, out float blo, out float bhi);
                float up = bhi - alo, down = ahi - blo;
                if (up < best) { best = up; normal = axis; }
                if (down < best) { best = down; normal = -axis; }
            }
            return best;
        }

        /// <summary>Moves a by d: the first fraction t in [0, 1] at which it touches b and the normal there
        /// (from b to a). A shape that overlaps b at the start hits at t = 0, normal against d.</summary>
        internal static bool Sweep(Shape a, Vector2 d, Shape b, out float t, out Vector2 normal)
        {
            t = 0f;
            normal = -d.normalized;
            if (a.IsCircle && b.IsCircle)
            {
                Vector2 p = a.center - b.center;
                float r = a.radius + b.radius, qa = Shape.Dot(d, d), qb = 2f * Shape.Dot(p, d), qc = Shape.Dot(p, p) - r * r;
                if (qc <= 1e-6f)
                {
                    if (d.sqrMagnitude < 1e-12f) normal = p.sqrMagnitude > 1e-12f ? p.normalized : Up;
                    return true;
                }
                float disc = qb * qb - 4f * qa * qc;
                if (qa < 1e-12f || disc < 0f) return false;
                t = (-qb - (float)Math.Sqrt(disc)) / (2f * qa);
                if (t < 0f || t > 1f) return false;
                normal = (p + d * t).normalized;
                return true;
            }
            float enter = float.MinValue, exit = float.MaxValue;
            Vector2 enterNormal = normal;
            foreach (Vector2 axis in Axes(a, b, new Vector2(-d.y, d.x)))
            {
                if (axis.sqrMagnitude < 0.5f) continue;
                a.Project(axis, out float alo, out float ahi);
                b.Project(axis, out float blo, out float bhi);
                float v = Shape.Dot(d, axis);
                if (Math.Abs(v) < 1e-9f)
                {
                    if (ahi < blo - 1e-5f || alo > bhi + 1e-5f) return false;
                    continue;
                }
                float t0 = (blo - ahi) / v, t1 = (bhi - alo) / v;
                if (t0 > t1) { float s = t0; t0 = t1; t1 = s; }
                if (t0 > enter) { enter = t0; enterNormal = v > 0f ? -axis : axis; }
                if (t1 < exit) exit = t1;
                if (enter > exit + 1e-6f) return false;
            }
            if (enter > 1f || exit < 0f) return false;
            if (enter <= 0f)
            {
                // Penetration reuses the axes buffer, so only after the loop above.
                if (d.sqrMagnitude < 1e-12f) Penetration(a, b, out normal);
                return true;
            }
            t = enter;
            normal = enterNormal;
            return true;
        }

        /// <summary>Where a touches b, given the normal from b to a: one point, or two for faces that lie
        /// against each other.</summary>
        internal static Vector2[] ContactPoints(Shape a, Shape b, Vector2 n)
        {
            if (a.IsCircle) return new[] { a.center - n * a.radius };
            if (b.IsCircle) return new[] { b.center + n * b.radius };
            List<Vector2> sa = Support(a, -n), sb = Support(b, n);
            if (sa.Count == 1) return new[] { sa[0] };
            if (sb.Count == 1) return new[] { sb[0] };
            Vector2 tangent = new Vector2(-n.y, n.x);
            float a0 = Shape.Dot(sa[0], tangent), a1 = Shape.Dot(sa[1], tangent);
            float b0 = Shape.Dot(sb[0], tangent), b1 = Shape.Dot(sb[1], tangent);
            float lo = Math.Max(Math.Min(a0, a1), Math.Min(b0, b1)), hi = Math.Min(Math.Max(a0, a1), Math.Max(b0, b1));
            float h = (Shape.Dot(sa[0], n) + Shape.Dot(sb[0], n)) * 0.5f;
            if (hi - lo < 1e-4f) return new[] { tangent * ((lo + hi) * 0.5f) + n * h };
            return new[] { tangent * lo + n * h, tangent * hi + n * h };
        }

        static List<Vector2> Support(Shape s, Vector2 dir)
        {
            float best = float.MinValue;
            foreach (Vector2 v in s.pts) best = Math.Max(best, Shape.Dot(v, dir));
            var list = new List<Vector2>(2);
            foreach (Vector2 v in s.pts) if (list.Count < 2 && Shape.Dot(v, dir) >= best - 0.005f) list.Add(v);
            return list;
        }

        /// <summary>Convex hull (counter-clockwise) of a polygon collider's points.</summary>
        internal static Vector2[] Hull(Vector2[] points)
        {
            var p = new List<Vector2>(points);
            p.Sort((u, v) => u.x != v.x ? u.x.CompareTo(v.x) : u.y.CompareTo(v.y));
            if (p.Count < 3) return p.ToArray();
            var h = new List<Vector2>();
            for (int pass = 0; pass < 2; pass++)
            {
                int start = h.Count;
                foreach (Vector2 v in p)
                {
                    while (h.Count >= start + 2 && Shape.Cross(h[h.Count - 1] - h[h.Count - 2], v - h[h.Count - 2]) <= 0f) h.RemoveAt(h.Count - 1);
                    h.Add(v);
                }
                h.RemoveAt(h.Count - 1);
                p.Reverse();
            }
            return h.ToArray();
        }
    }
}
