// Stand-in for the Unity engine (UnityEngine.Joint2D, AnchoredJoint2D, HingeJoint2D): plain 2D physics,
// only what the game's scripts use. An enabled hinge pins its anchor to the connected anchor after each step.
using System;

namespace UnityEngine
{
    [RequireComponent(typeof(Rigidbody2D))]
    public abstract class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public bool enableCollision;
    }

    public abstract class AnchoredJoint2D : Joint2D
    {
        Vector2 connectedAnchor_;
        bool connectedAnchorSet;
        [NonSerialized] Rigidbody2D configuredFor;
        [NonSerialized] int lastStep = -10;

        /// <summary>Anchor in the local space of this object's transform.</summary>
        public Vector2 anchor;
        /// <summary>While the script has not set connectedAnchor, it is taken from where the anchor is when
        /// the joint starts working (enabled, or given another connected body).</summary>
        public bool autoConfigureConnectedAnchor = true;

        /// <summary>Anchor in the local space of the connected body's transform (world space without one).</summary>
        public Vector2 connectedAnchor { get { return connectedAnchor_; } set { connectedAnchor_ = value; connectedAnchorSet = true; } }

        /// <summary>At the start of a step: a joint that was not working in the last step, or has another
        /// connected body, takes its connected anchor from where the anchor is now (if auto-configured).</summary>
        internal void Configure(int step)
        {
            Rigidbody2D other = Other;
            if (lastStep >= step - 1 && ReferenceEquals(configuredFor, other)) { lastStep = step; return; }
            lastStep = step;
            configuredFor = other;
            if (!autoConfigureConnectedAnchor || connectedAnchorSet) return;
            Vector2 a = World(transform, anchor);
            connectedAnchor_ = other != null ? (Vector2)other.transform.InverseTransformPoint(a) : a;
        }

        Rigidbody2D Other { get { return connectedBody != null && connectedBody.simulated ? connectedBody : null; } }

        /// <summary>After the step: moves the body (or a dynamic connected body) so the two anchors meet, and
        /// takes away its velocity along that correction.</summary>
        internal void Pin()
        {
            Rigidbody2D body = GetComponent<Rigidbody2D>(), other = Other;
            if (body == null || !body.simulated) return;
            Vector2 a = World(transform, anchor);
            Vector2 d = (other != null ? World(other.transform, connectedAnchor_) : connectedAnchor_) - a;
            if (d.sqrMagnitude < 1e-12f) return;
            Rigidbody2D mover = body.IsDynamic ? body : other != null && other.IsDynamic ? other : null;
            if (mover == null) return;
            if (mover != body) d = -d;
            Physics2D.MoveBody(mover, d);
            Vector2 n = d.normalized;
            mover.SetVelocity(mover.velocity - n * Shape.Dot(mover.velocity, n));
        }

        static Vector2 World(Transform t, Vector2 local) { return t.TransformPoint(new Vector3(local.x, local.y, 0f)); }
    }

    public class HingeJoint2D : AnchoredJoint2D
    {
        public bool useLimits;
        public JointAngleLimits2D limits;
    }

    public struct JointAngleLimits2D
    {
        public float min;
        public float max;
    }
}
