using UnityEngine;

/// <summary>
/// Small helpers on engine types. Signs read as facing count zero as positive, the same way
/// Entity.faceDirection faces right on a direction of zero.
/// </summary>
public static class Extensions {
    #region Vectors
    // The sign of each axis, +1 or -1; a zero axis gives +1.
    public static Vector3 getDirection(this Vector3 v) {
        return new Vector3(Mathf.Sign(v.x), Mathf.Sign(v.y), Mathf.Sign(v.z));
    }

    public static Vector2 getOffset(this Vector2 v, Vector2 offset) {
        return v + offset;
    }

    public static Vector3 withZ(this Vector3 v, float z) {
        return new Vector3(v.x, v.y, z);
    }
    #endregion

    #region Transforms
    /// <summary>
    /// Sign of the local scale per axis: (-1, 1) for a sprite flipped to face left.
    /// </summary>
    public static Vector2 localFacing(this Transform t) {
        return t.localScale.getDirection();
    }

    /// <summary>
    /// Sign of the world scale per axis, so a child under a flipped parent reads as flipped too.
    /// </summary>
    public static Vector2 lossyFacing(this Transform t) {
        return t.lossyScale.getDirection();
    }
    #endregion

    #region Objects & Physics
    public static bool containsLayer(this LayerMask mask, int layer) {
        return (mask.value & 1 << layer) != 0;
    }

    public static T GetOrAddComponent<T>(this GameObject g) where T : Component {
        T component = g.GetComponent<T>();
        return component != null ? component : g.AddComponent<T>();
    }

    /// <summary>
    /// Pushes the body straight away from 'from' with the given force (a one-step push, like the
    /// project's other AddForce calls). A body centred on 'from' is not pushed.
    /// </summary>
    public static void addForceFromPosition(this Rigidbody2D rb, float force, Vector2 from) {
        Vector2 direction = (rb.worldCenterOfMass - from).normalized;
        rb.AddForce(direction * force);
    }

    public static bool isMoving(this Rigidbody2D rb, float threshold) {
        return rb.velocity.magnitude > threshold;
    }

    /// <summary>
    /// True when the combatant's centre of mass lies inside the bounds, the same point Attack
    /// ranges test.
    /// </summary>
    public static bool Contains(this Bounds b, Combatant c) {
        return c != null && b.Contains(c.rigid_body.worldCenterOfMass);
    }

    public static void emissionEnabled(this ParticleSystem ps, bool enabled) {
        // The module is a handle onto the system, so setting it on the copy changes the system.
        ParticleSystem.EmissionModule emission = ps.emission;
        emission.enabled = enabled;
    }
    #endregion

    #region Colors
    public static Color transparent(this Color c) {
        return c.getNewAlpha(0f);
    }

    public static Color getNewAlpha(this Color c, float alpha) {
        c.a = alpha;
        return c;
    }

    // One entry per sprite part, all the same colour.
    public static Color[] getArray(Color c, int count) {
        Color[] result = new Color[count];
        for (int i = 0; i < count; i++) {
            result[i] = c;
        }
        return result;
    }

    public static Gradient[] getArray(Gradient g, int count) {
        Gradient[] result = new Gradient[count];
        for (int i = 0; i < count; i++) {
            result[i] = g;
        }
        return result;
    }

    /// <summary>
    /// Writes the blend of start and end at t into colors, part by part, and returns it. Parts
    /// beyond the shorter of start and end keep their current colour.
    /// </summary>
    public static Color[] Lerp(Color[] colors, Color[] start, Color[] end, float t) {
        int count = Mathf.Min(colors.Length, Mathf.Min(start.Length, end.Length));
        for (int i = 0; i < count; i++) {
            colors[i] = Color.Lerp(start[i], end[i], t);
        }
        return colors;
    }

    public static Color[] Evaluate(Gradient[] gradients, float t) {
        Color[] result = new Color[gradients.Length];
        for (int i = 0; i < gradients.Length; i++) {
            result[i] = gradients[i].Evaluate(t);
        }
        return result;
    }
    #endregion
}
