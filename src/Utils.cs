using UnityEngine;

public static class Utils {
    /// <summary>
    /// A new empty GameObject at position, for states that need a Transform to aim at. The caller
    /// destroys it.
    /// </summary>
    public static Transform newTransform(Vector3 position) {
        Transform t = new GameObject().transform;
        t.position = position;
        return t;
    }

    /// <summary>
    /// Angle in degrees of the line from 'from' to 'to', counter-clockwise from the +x axis, e.g.
    /// 90 straight up and 180 to the left; the z rotation that points an object along the line.
    /// </summary>
    public static float lineAngle(Vector2 from, Vector2 to) {
        return Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
    }

    public static float getAbsXDist(Vector2 a, Vector2 b) {
        return Mathf.Abs(a.x - b.x);
    }

    /// <summary>
    /// Looks straight down from target for at most maxDist; point is where the first collider on
    /// mask is hit. False when nothing is that close.
    /// </summary>
    public static bool getFloorUnder(Transform target, float maxDist, out Vector2 point, int mask) {
        RaycastHit2D hit = Physics2D.Linecast(target.position, target.position - new Vector3(0, maxDist, 0), mask);
        point = hit.point;
        return hit.collider != null;
    }

    // The first solid (non-trigger) collider on the object itself, or null.
    public static Collider2D findPhysicsCollider(GameObject g) {
        foreach (Collider2D c in g.GetComponents<Collider2D>()) {
            if (!c.isTrigger) return c;
        }
        return null;
    }

    // The first trigger collider on the object itself, or null.
    public static Collider2D findTriggerCollider(GameObject g) {
        foreach (Collider2D c in g.GetComponents<Collider2D>()) {
            if (c.isTrigger) return c;
        }
        return null;
    }

    /// <summary>
    /// Minutes, seconds and hundredths, e.g. 75.5 gives "1:15.50"; minutes are not capped at 59.
    /// </summary>
    public static string getFormattedTime(float seconds) {
        // Rounded to the nearest hundredth so float error does not show 0.29 as 0.28.
        int hundredths = Mathf.RoundToInt(Mathf.Max(seconds, 0f) * 100f);
        return (hundredths / 6000) + ":" + (hundredths / 100 % 60).ToString("00") + "." + (hundredths % 100).ToString("00");
    }
}
