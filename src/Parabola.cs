/*
 * Describes a parabola from origin with y = curve * x * (x - dist), where x = speed * time,
 * mirrored by direction, and walks it in small steps for collision and length. With a negative
 * curve the path rises, peaks at x = dist / 2 and returns to the start height at x = dist.
 */
using UnityEngine;

public class Parabola
{
    private float dist;
    private float curve;
    private float direction;
    private Vector2 origin;

    public void setDist(float d)
    {
        dist = d;
    }

    public void setCurve(float c)
    {
        curve = c;
    }

    public void setDirection(float d)
    {
        direction = d;
    }

    public void setOrigin(Vector2 o)
    {
        origin = o;
    }

    public float getDist()
    {
        return dist;
    }

    public float getCurve()
    {
        return curve;
    }

    public float getDirection()
    {
        return direction;
    }

    public Vector2 getOrigin()
    {
        return origin;
    }

    public float getLength(LayerMask layermask)
    {
        float length = 0f;
        float pointSpan = 0.2f;
        Vector2 beginning = origin;

        // The bound is the collision point's horizontal offset divided by 0.2, so with a direction
        // of ±1 the sum stops at the collision point.
        float range = Mathf.Abs(getCollisionPoint(layermask).x - origin.x) / pointSpan;

        for (float t = 0; t < range; t += pointSpan)
        {
            beginning = getPoint(t, pointSpan);
            Vector2 ending = getPoint(t + pointSpan, pointSpan);

            length += Vector2.Distance(beginning, ending);
        }

        return length;
    }

    public Vector2 getCollisionPoint(LayerMask layermask)
    {
        float pointSpan = 0.2f;
        // With the default speed of 0.2, t up to 150 covers 30 units of x in 750 linecasts of 0.04
        // each.
        float range = 150f;
        Vector2 beginning = origin;

        for (float t = 0; t < range; t += pointSpan)
        {
            beginning = getPoint(t, pointSpan);
            Vector2 ending = getPoint(t + pointSpan, pointSpan);

            if (Physics2D.Linecast(beginning, ending, layermask))
            {
                // Returns the start of the first segment that hits the mask, or the last segment's
                // start when none does.
                return beginning;
            }
        }

        return beginning;
    }

    public Vector2 getPoint(float time, float speed = 0.2f)
    {
        float xPos = speed * time;
        // Example: curve -0.08, dist 10, speed 0.2, time 25 gives x = 5 and y = -0.08 * 5 * (5 -
        // 10) = 2.
        float yPos = curve * speed * time * (speed * time - dist);
        return new Vector2(origin.x + xPos * direction, origin.y + yPos);
    }
}
