using UnityEngine;

//Defines a pair of values (a minimum and a maximum respectively)
//Useful for defining inclusive interval boundaries (like an attribute's "base" min-max range)
[System.Serializable]
public struct Limits
{
    public float min;
    public float max;

    /* Constructors */
    public Limits(Limits original)
    {
        this.min = original.min;
        this.max = original.max;
    }

    public Limits(float MIN, float MAX)
    {
        this.min = MIN;
        this.max = MAX;
    }

    //return false if n == NaN
    public bool inRange(float n)
    {
        return n >= min && n <= max;
    }

    public float Lerp(float t)
    {
        // Not clamped: t outside 0..1 extrapolates, e.g. min 2, max 6 gives 4 at t 0.5 and 8 at t
        // 1.5.
        return min + (max - min) * t;
    }

    //return the value within the given min,max range
    public float getClamped(float value)
    {
        return Mathf.Clamp(value, min, max);
    }

    //return the value within the INVERSE (i.e. negative) min,max range
    public float getClampedInverse(float value)
    {
        // With min 2 and max 5 this clamps to -5..-2.
        return Mathf.Clamp(value, -max, -min);
    }

    //return a value within the range with an orientation.
    public float getClampedWithFacing(float value, float facing)
    {
        // Mathf.Sign returns 1 for zero, so a facing of 0 uses the positive range.
        if (Mathf.Sign(facing) < 0f)
        {
            return getClampedInverse(value);
        }
        return getClamped(value);
    }

    public float getRandom()
    {
        return Random.Range(min, max);
    }
}
