// Stand-in for the Unity engine (UnityEngine.Rigidbody2D): plain 2D physics, only what the game's scripts use.
// Physics2D.Step integrates it and moves its transform.
using System;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    [Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }
    public enum RigidbodyInterpolation2D { None = 0, Interpolate = 1, Extrapolate = 2 }
    public enum RigidbodySleepMode2D { NeverSleep = 0, StartAwake = 1, StartAsleep = 2 }
    public enum CollisionDetectionMode2D { Discrete = 0, Continuous = 1 }

    public sealed class Rigidbody2D : Component
    {
        internal const float SleepSpeed = 0.01f, SleepAngularSpeed = 2f, TimeToSleep = 0.5f;

        [NonSerialized] Vector2 velocity_;
        [NonSerialized] internal Vector2 force;
        [NonSerialized] internal float torque;
        [NonSerialized] internal float sleepTime;
        /// <summary>Velocity set by a script since the last step: contacts then take no friction from it,
        /// the way a character controller drives its body.</summary>
        [NonSerialized] internal bool driven;

        [NonSerialized] public float angularVelocity;
        public float mass = 1f;
        public float gravityScale = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public RigidbodyType2D bodyType;
        public bool simulated = true;
        public RigidbodyConstraints2D constraints;
        /// <summary>
        /// Step never reads interpolation, so the transform changes only at steps. Unity smooths an
        /// interpolating body's transform between steps.
        /// </summary>
        public RigidbodyInterpolation2D interpolation;
        public RigidbodySleepMode2D sleepMode = RigidbodySleepMode2D.StartAwake;
        public CollisionDetectionMode2D collisionDetectionMode;

        public Vector2 velocity
        {
            get { return velocity_; }
            set
            {
                if (bodyType == RigidbodyType2D.Static) return;
                velocity_ = value;
                driven = true;
                if (value.sqrMagnitude > 0f) sleepTime = 0f;
            }
        }
        internal void SetVelocity(Vector2 v) { velocity_ = v; }

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }
        internal bool IsDynamic { get { return bodyType == RigidbodyType2D.Dynamic; } }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { Vector3 e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
        }

        /// <summary>Area-weighted centre of the body's solid colliders (all colliders if none is solid;
        /// the position if it has none).</summary>
        public Vector2 worldCenterOfMass
        {
            get
            {
                Vector2 sum = Vector2.zero, any = Vector2.zero;
                float weight = 0f, anyWeight = 0f;
                foreach (Collider2D c in GetComponentsInChildren<Collider2D>())
                {
                    if (!c.enabled || c.attachedRigidbody != this) continue;
                    Shape s = c.WorldShape();
                    if (s == null) continue;
                    float w = Math.Max(s.Area, 1e-6f);
                    any += s.center * w; anyWeight += w;
                    if (!c.isTrigger) { sum += s.center * w; weight += w; }
                }
                if (weight > 0f) return sum / weight;
                return anyWeight > 0f ? any / anyWeight : position;
            }
        }
        /// <summary>Centre of mass relative to the body's position, in its rotated frame.</summary>
        public Vector2 centerOfMass { get { return Quaternion.Inverse(transform.rotation) * (Vector3)(worldCenterOfMass - position); } }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) velocity_ += force / Mass;
            else this.force += force;
            sleepTime = 0f;
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) angularVelocity += torque / Inertia * Mathf.Rad2Deg;
            else this.torque += torque;
            sleepTime = 0f;
        }

        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
        {
            AddForce(force, mode);
            Vector2 r = position - worldCenterOfMass;
            AddTorque(r.x * force.y - r.y * force.x, mode);
        }

        /// <summary>
        /// StartAsleep is not honoured here: sleepTime starts at zero, so such a body reports awake
        /// until it has been still for TimeToSleep. Unity starts it asleep.
        /// </summary>
        public bool IsSleeping()
        {
            return sleepMode != RigidbodySleepMode2D.NeverSleep && sleepTime >= TimeToSleep
                && velocity_.sqrMagnitude <= SleepSpeed * SleepSpeed && Math.Abs(angularVelocity) <= SleepAngularSpeed;
        }
        public bool IsAwake() { return !IsSleeping(); }

        internal float Mass { get { return Math.Max(mass, 1e-4f); } }

        /// <summary>Rotational inertia of a box the size of the body's colliders.</summary>
        internal float Inertia
        {
            get
            {
                // Unity takes inertia from each collider's real shape and mass about the centre of
                // mass. Here it is a solid box over the combined bounds.
                Bounds b = new Bounds(position, Vector3.zero);
                bool any = false;
                foreach (Collider2D c in GetComponentsInChildren<Collider2D>())
                    if (c.enabled && c.attachedRigidbody == this) { if (any) b.Encapsulate(c.bounds); else b = c.bounds; any = true; }
                Vector3 s = any ? b.size : Vector3.one;
                return Mass * Math.Max((s.x * s.x + s.y * s.y) / 12f, 1e-3f);
            }
        }
    }
}
