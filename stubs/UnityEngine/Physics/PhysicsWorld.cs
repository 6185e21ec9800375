// Stand-in for the Unity engine (UnityEngine.Physics2D simulation): one plain fixed step. Bodies integrate
// gravity, forces and drag; dynamic bodies are pushed out of solid colliders and lose their velocity into
// them; hinges pin; then trigger and collision messages go out for the contacts that began, stayed or ended.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Physics2D
    {
        /// <summary>Solid colliders this close count as touching (Unity's default contact offset).</summary>
        const float ContactOffset = 0.01f;

        sealed class Body
        {
            internal Rigidbody2D rb;
            internal readonly List<Col> cols = new List<Col>();
            internal readonly List<Col> near = new List<Col>();   // solid colliders it may meet this step
        }

        sealed class Col
        {
            internal Collider2D c;
            internal Rigidbody2D rb;   // attached body, if any (a Static one too)
            internal Body body;        // the dynamic or kinematic body that moves it, if any
            internal Shape s;
            internal int layer;
            internal Vector2 Velocity { get { return body != null ? body.rb.velocity : Vector2.zero; } }
        }

        sealed class Contact
        {
            internal Collider2D a, b;
            internal Rigidbody2D ra, rb;
            internal bool trigger;
            internal Vector2 normal;   // from b to a
            internal Vector2[] points;
            internal Vector2 rel;      // velocity of b relative to a
        }

        static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();
        static readonly Dictionary<long, Vector2> impacts = new Dictionary<long, Vector2>();
        static readonly HashSet<long> jointPairs = new HashSet<long>();
        static readonly List<Body> bodies = new List<Body>();
        static readonly Dictionary<Rigidbody2D, Body> bodyOf = new Dictionary<Rigidbody2D, Body>();
        static readonly List<Col> cols = new List<Col>();
        static readonly List<AnchoredJoint2D> joints = new List<AnchoredJoint2D>();
        static int stepCount;

        static Physics2D() { LoadLayerSettings(); }

        internal static void Reset()
        {
            gravity = DefaultGravity;
            ignoredPairs.Clear();
            Array.Clear(ignoredLayers, 0, ignoredLayers.Length);
            LoadLayerSettings();
            contacts.Clear();
        }

        /// <summary>The project's layer collision matrix: ProjectSettings/Physics2DSettings.asset, copied
        /// beside the game's assembly, lists the layer pairs that do not collide.</summary>
        static void LoadLayerSettings()
        {
            string file = System.IO.Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "Physics2DSettings.asset");
            if (!System.IO.File.Exists(file)) return;
            bool inList = false;
            foreach (string line in System.IO.File.ReadAllLines(file))
            {
                string t = line.Trim();
                // Only a section headed ignoredLayerPairs: with lines of two layer names counts
                // here. Unity's own Physics2DSettings.asset stores the layer matrix as the bitmask
                // m_LayerCollisionMatrix, so an unedited copy of that file ignores no pairs in
                // this stub.
                if (t.EndsWith(":")) { inList = t == "ignoredLayerPairs:"; continue; }
                if (!inList || !t.StartsWith("-")) continue;
                string[] pair = t.TrimStart('-').Split(',');
                IgnoreLayerCollision(LayerMask.NameToLayer(pair[0].Trim()), LayerMask.NameToLayer(pair[1].Trim()));
            }
        }

        internal static void Step(float dt)
        {
            stepCount++;
            impacts.Clear();
            Gather();
            foreach (Contact c in contacts.Values)
                if (!c.trigger) { Effect(c.a, c.b, -c.normal); Effect(c.b, c.a, c.normal); }
            foreach (Body b in bodies) Integrate(b.rb, dt);
            foreach (Col c in cols) c.s = c.c.WorldShape();
            cols.RemoveAll(c => c.s == null);
            foreach (Body b in bodies) b.cols.RemoveAll(c => c.s == null);
            FindNear(dt);
            foreach (Body b in bodies) Move(b, dt);
            foreach (Body b in bodies) if (b.rb.IsDynamic) Resolve(b);
            for (int i = 0; i < 4; i++) foreach (AnchoredJoint2D j in joints) j.Pin();
            foreach (Body b in bodies) Settle(b.rb, dt);
            UpdateContacts();
        }

        static void Gather()
        {
            bodies.Clear(); bodyOf.Clear(); cols.Clear(); joints.Clear(); jointPairs.Clear();
            var objects = new List<GameObject>();
            foreach (GameObject go in Host.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                objects.Add(go);
                foreach (Component comp in go.components)
                {
                    if (comp.destroyed) continue;
                    if (comp is Rigidbody2D rb && rb.simulated && rb.bodyType != RigidbodyType2D.Static)
                    {
                        var body = new Body { rb = rb };
                        bodies.Add(body);
                        bodyOf[rb] = body;
                    }
                    else if (comp is AnchoredJoint2D j && j.enabled) joints.Add(j);
                }
            }
            foreach (GameObject go in objects)
                foreach (Component comp in go.components)
                {
                    if (!(comp is Collider2D c) || c.destroyed || !c.enabled) continue;
                    Rigidbody2D rb = c.attachedRigidbody;
                    if (rb != null && !rb.simulated) continue;
                    var col = new Col { c = c, rb = rb, layer = go.layer & 31 };
                    if (rb != null && bodyOf.TryGetValue(rb, out Body body)) { col.body = body; body.cols.Add(col); }
                    cols.Add(col);
                }
            foreach (AnchoredJoint2D j in joints)
            {
                j.Configure(stepCount);
                Rigidbody2D rb = j.GetComponent<Rigidbody2D>();
                if (!j.enableCollision && rb != null && j.connectedBody != null) jointPairs.Add(PairKey(rb, j.connectedBody));
            }
        }

        /// <summary>A surface effector drives the dynamic body touching its collider along the surface.</summary>
        static void Effect(Collider2D surface, Collider2D other, Vector2 normal)
        {
            if (!surface.Live || !other.Live) return;
            // The collider's usedByEffector flag is never checked here, while Unity drives a body
            // only through colliders marked usedByEffector.
            SurfaceEffector2D e = surface.GetComponent<SurfaceEffector2D>();
            Rigidbody2D rb = other.attachedRigidbody;
            if (e == null || !e.enabled || rb == null || !rb.IsDynamic) return;
            Vector2 t = new Vector2(normal.y, -normal.x);
            rb.SetVelocity(rb.velocity + t * ((e.speed - Shape.Dot(rb.velocity, t)) * e.forceScale));
        }

        static void Integrate(Rigidbody2D rb, float dt)
        {
            Vector2 v = rb.velocity;
            float w = rb.angularVelocity;
            if (rb.IsDynamic)
            {
                v += (gravity * rb.gravityScale + rb.force / rb.Mass) * dt;
                v *= 1f / (1f + dt * Math.Max(rb.drag, 0f));
                if (rb.torque != 0f) w += rb.torque / rb.Inertia * Mathf.Rad2Deg * dt;
                w *= 1f / (1f + dt * Math.Max(rb.angularDrag, 0f));
            }
            if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0f;
            if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0f;
            if ((rb.constraints & RigidbodyConstraints2D.FreezeRotation) != 0) w = 0f;
            rb.SetVelocity(v);
            rb.angularVelocity = w;
            // The body turns about its transform's pivot, and its position takes no part in the
            // turn. Unity turns a body about its centre of mass.
            if (w != 0f) rb.transform.rotation = Quaternion.Euler(0f, 0f, w * dt) * rb.transform.rotation;
        }

        /// <summary>Broad phase: every pair of colliders whose bounds come within margin (sweep along x).</summary>
        static void NearPairs(float margin, Action<Col, Col> visit)
        {
            cols.Sort((p, q) => p.s.min.x.CompareTo(q.s.min.x));
            for (int i = 0; i < cols.Count; i++)
                for (int k = i + 1; k < cols.Count && cols[k].s.min.x <= cols[i].s.max.x + margin; k++)
                    if (Geometry.BoundsOverlap(cols[i].s, cols[k].s, margin)) visit(cols[i], cols[k]);
        }

        /// <summary>For each dynamic body, the solid colliders it may reach during this step.</summary>
        static void FindNear(float dt)
        {
            float fastest = 0f;
            foreach (Body b in bodies) fastest = Math.Max(fastest, b.rb.velocity.magnitude);
            NearPairs(2f * fastest * dt + 0.5f, (x, y) => { AddNear(x, y); AddNear(y, x); });
        }

        static void AddNear(Col a, Col o)
        {
            Body b = a.body;
            if (b != null && b.rb.IsDynamic && o.body != b && !a.c.isTrigger && !o.c.isTrigger && !b.near.Contains(o) && Collides(a, o)) b.near.Add(o);
        }

        /// <summary>Moves a body by its velocity; a dynamic one in steps no longer than half its smallest
        /// collider, pushed out after each, so it does not pass through thin colliders.</summary>
        static void Move(Body b, float dt)
        {
            Vector2 delta = b.rb.velocity * dt;
            if (delta.sqrMagnitude == 0f) return;
            if (!b.rb.IsDynamic) { MoveBody(b, delta); return; }
            float smallest = float.MaxValue;
            foreach (Col c in b.cols)
                if (!c.c.isTrigger) smallest = Math.Min(smallest, Math.Min(c.s.max.x - c.s.min.x, c.s.max.y - c.s.min.y));
            // Every dynamic body is split into substeps here, whatever its collisionDetectionMode.
            // Unity sweeps only Continuous bodies and can let fast Discrete ones pass through thin
            // colliders.
            int n = smallest == float.MaxValue ? 1 : Mathf.Clamp((int)Math.Ceiling(delta.magnitude / Math.Max(0.02f, smallest * 0.5f)), 1, 32);
            for (int i = 0; i < n; i++)
            {
                MoveBody(b, b.rb.velocity * (dt / n));
                Resolve(b);
            }
        }

        static void MoveBody(Body b, Vector2 d)
        {
            Transform t = b.rb.transform;
            t.position = t.position + new Vector3(d.x, d.y, 0f);
            foreach (Col c in b.cols) c.s.Translate(d);
        }

        internal static void MoveBody(Rigidbody2D rb, Vector2 d)
        {
            if (bodyOf.TryGetValue(rb, out Body b)) MoveBody(b, d);
            else rb.transform.position = rb.transform.position + new Vector3(d.x, d.y, 0f);
        }

        static bool Collides(Col a, Col o)
        {
            if (a.rb != null && ReferenceEquals(a.rb, o.rb)) return false;
            if ((ignoredLayers[a.layer] & 1 << o.layer) != 0) return false;
            if (ignoredPairs.Count > 0 && ignoredPairs.Contains(PairKey(a.c, o.c))) return false;
            return jointPairs.Count == 0 || a.rb == null || o.rb == null || !jointPairs.Contains(PairKey(a.rb, o.rb));
        }

        /// <summary>Pushes a dynamic body out of the solid colliders it overlaps, the widest overlap first
        /// (so seams between floor pieces do not catch it).</summary>
        static void Resolve(Body b)
        {
            for (int iter = 0; iter < 8; iter++)
            {
                Col bestA = null, bestO = null;
                float bestScore = -1f, bestDepth = 0f;
                Vector2 bestN = Vector2.zero;
                foreach (Col a in b.cols)
                {
                    if (a.c.isTrigger) continue;
                    foreach (Col o in b.near)
                    {
                        if (!Geometry.BoundsOverlap(a.s, o.s, 0f)) continue;
                        float depth = Geometry.Penetration(a.s, o.s, out Vector2 n);
                        if (depth <= 1e-5f) continue;
                        float score = (Math.Min(a.s.max.x, o.s.max.x) - Math.Max(a.s.min.x, o.s.min.x)) * (Math.Min(a.s.max.y, o.s.max.y) - Math.Max(a.s.min.y, o.s.min.y));
                        if (score > bestScore) { bestScore = score; bestA = a; bestO = o; bestDepth = depth; bestN = n; }
                    }
                }
                if (bestA == null) return;
                Solve(b, bestA, bestO, bestDepth, bestN);
            }
        }

        static void Solve(Body b, Col a, Col o, float depth, Vector2 n)
        {
            Rigidbody2D rb = b.rb;
            Body ob = o.body != null && o.body.rb.IsDynamic ? o.body : null;
            float invA = 1f / rb.Mass, invB = ob != null ? 1f / ob.rb.Mass : 0f, share = invA / (invA + invB);
            // Polygon slopes: stand on them (pushed straight up) rather than slide down.
            bool slope = ob == null && !a.s.IsCircle && !o.s.IsCircle && n.y > 0.7f && n.y < 0.999f;
            // Unity has no such rule; there, friction alone decides whether a body holds on a
            // slope.
            MoveBody(b, Freeze(rb, slope ? new Vector2(0f, depth / n.y) : n * (depth * share)));
            if (ob != null) MoveBody(ob, Freeze(ob.rb, n * (-depth * (1f - share))));

            Vector2 va = rb.velocity, vo = o.Velocity;
            long key = PairKey(a.c, o.c);
            if (!impacts.ContainsKey(key)) impacts[key] = a.c.GetInstanceID() < o.c.GetInstanceID() ? vo - va : va - vo;
            float vn = Shape.Dot(va - vo, n);
            if (vn >= 0f) return;
            float e = -vn > 1f ? Math.Max(Bounciness(a.c), Bounciness(o.c)) : 0f;
            float j = -(1f + e) * vn / (invA + invB);
            if (slope && e == 0f) va.y -= vn / n.y;
            else va += n * (j * invA);
            // A body whose velocity a script set since the last step takes no friction here. Unity
            // applies contact friction however the velocity was set.
            if (!rb.driven && (ob == null || !ob.rb.driven))
            {
                float mu = (float)Math.Sqrt(Friction(a.c) * Friction(o.c));
                Vector2 t = new Vector2(-n.y, n.x);
                float limit = mu * j * invA;
                va -= t * Mathf.Clamp(Shape.Dot(va - vo, t), -limit, limit);
                if (mu > 0f) rb.angularVelocity *= 0.8f;
            }
            rb.SetVelocity(Freeze(rb, va));
            if (ob != null) ob.rb.SetVelocity(Freeze(ob.rb, ob.rb.velocity - n * (j * invB)));
        }

        static float Bounciness(Collider2D c) { return c.sharedMaterial != null ? c.sharedMaterial.bounciness : 0f; }
        static float Friction(Collider2D c) { return c.sharedMaterial != null ? Math.Max(c.sharedMaterial.friction, 0f) : 0.4f; }

        static Vector2 Freeze(Rigidbody2D rb, Vector2 v)
        {
            if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0f;
            if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0f;
            return v;
        }

        static void Settle(Rigidbody2D rb, float dt)
        {
            rb.force = Vector2.zero;
            rb.torque = 0f;
            rb.driven = false;
            bool still = rb.velocity.sqrMagnitude <= Rigidbody2D.SleepSpeed * Rigidbody2D.SleepSpeed && Math.Abs(rb.angularVelocity) <= Rigidbody2D.SleepAngularSpeed;
            // Sleep is only counted: Step goes on integrating and moving a still body, while Unity
            // stops simulating a sleeping body until something wakes it.
            rb.sleepTime = still ? rb.sleepTime + dt : 0f;
        }

        /// <summary>Finds the pairs touching after the step and sends enter, stay and exit messages. A trigger
        /// pair needs a body on one side; a collision pair a dynamic body and no trigger.</summary>
        static void UpdateContacts()
        {
            var now = new Dictionary<long, Contact>();
            NearPairs(impacts.Count > 0 ? 0.5f : ContactOffset, (x, y) =>
            {
                Col a = x.body != null ? x : y, o = a == x ? y : x;
                if (a.body == null) return;
                bool trigger = a.c.isTrigger || o.c.isTrigger;
                if (!trigger && !a.body.rb.IsDynamic && (o.body == null || !o.body.rb.IsDynamic) || !Collides(a, o)) return;
                float depth = Geometry.Penetration(a.s, o.s, out Vector2 n);
                long key = PairKey(a.c, o.c);
                // A pair that met during the step still touches, though a push moved them apart since
                // (bodies move one after another here, together in Unity).
                if (depth < (trigger ? -1e-5f : -ContactOffset) && (trigger || !impacts.ContainsKey(key))) return;
                bool aFirst = a.c.GetInstanceID() < o.c.GetInstanceID();
                Col first = aFirst ? a : o, second = aFirst ? o : a;
                var contact = new Contact { a = first.c, b = second.c, ra = first.rb, rb = second.rb, trigger = trigger };
                if (!trigger)
                {
                    contact.normal = aFirst ? n : -n;
                    contact.points = Geometry.ContactPoints(a.s, o.s, n);
                    contact.rel = impacts.TryGetValue(key, out Vector2 rel) ? rel : second.Velocity - first.Velocity;
                }
                now[key] = contact;
            });
            Dictionary<long, Contact> before = contacts;
            contacts = now;
            foreach (var pair in before)
                if (!now.TryGetValue(pair.Key, out Contact c) || c.trigger != pair.Value.trigger) Dispatch(pair.Value, "Exit");
            foreach (var pair in now)
                Dispatch(pair.Value, before.TryGetValue(pair.Key, out Contact old) && old.trigger == pair.Value.trigger ? "Stay" : "Enter");
        }

        static void Dispatch(Contact c, string phase)
        {
            if (c.trigger)
            {
                Send(c.a, c.ra, "OnTrigger" + phase + "2D", c.b);
                Send(c.b, c.rb, "OnTrigger" + phase + "2D", c.a);
                return;
            }
            bool exit = phase == "Exit";
            var forA = new ContactPoint2D[exit ? 0 : c.points.Length];
            var forB = new ContactPoint2D[forA.Length];
            for (int i = 0; i < forA.Length; i++)
            {
                forA[i] = new ContactPoint2D(c.points[i], c.normal);
                forB[i] = new ContactPoint2D(c.points[i], -c.normal);
            }
            Send(c.a, c.ra, "OnCollision" + phase + "2D", new Collision2D(c.b, c.rb, c.a, forA, c.rel));
            Send(c.b, c.rb, "OnCollision" + phase + "2D", new Collision2D(c.a, c.ra, c.b, forB, -c.rel));
        }

        /// <summary>A contact message goes to the collider's object and, if different, its body's object.</summary>
        static void Send(Collider2D self, Rigidbody2D body, string message, object arg)
        {
            GameObject go = self.gameObject;
            if (!ReferenceEquals(go, null) && go.activeInHierarchy) Messages.Send(go, message, arg, true);
            GameObject bodyObject = ReferenceEquals(body, null) ? null : body.gameObject;
            if (!ReferenceEquals(bodyObject, null) && !ReferenceEquals(bodyObject, go) && bodyObject.activeInHierarchy) Messages.Send(bodyObject, message, arg, true);
        }

        /// <summary>IsTouching: a contact from the last step with a live collider that matches.</summary>
        internal static bool Touching(Collider2D collider, Func<Collider2D, bool> match)
        {
            if (!collider.Live) return false;
            foreach (Contact c in contacts.Values)
            {
                Collider2D other = ReferenceEquals(c.a, collider) ? c.b : ReferenceEquals(c.b, collider) ? c.a : null;
                if (!ReferenceEquals(other, null) && other.Live && match(other)) return true;
            }
            return false;
        }
    }
}
