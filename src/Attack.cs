using UnityEngine;

// Wrap an attack animation, its hitboxes, and damage.
[System.Serializable]
public struct Attack {
    public Damage       damage;
    public string       animationName;
    public GameObject   missile;
    public Bounds       minRange;
    public Bounds       maxRange;
    public Timer        cooldown;

    // True if target is in range.
    public bool inRange (Vector3 orig, Vector3 tar) {
        // Bounds is a struct, so these copies are shifted to the origin without changing the
        // stored ranges.
        Bounds min = minRange;
        min.center += orig;
        Bounds max = maxRange;
        max.center += orig;

        // The target must be inside maxRange but outside minRange. This shell shape excludes
        // targets that are too close as well as too far.
        return max.Contains(tar) && !min.Contains(tar);
    }
}
