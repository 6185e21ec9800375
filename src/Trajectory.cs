/*
 * Samples a parabolic path from Origin and linecasts along it to find where it first hits
 * collisionLayers. getPoint turns a parameter into a point: x advances speed times the parameter
 * in Direction, and y follows Curve times d times (d minus xDistance), so the path meets Origin's
 * height at d 0 and at d equal to xDistance. getCollisionPoint steps along the path until a
 * linecast hits. getLength and getPoint_relative both call it.
 */
using UnityEngine;

public class Trajectory
{
    public Vector2 Origin;
    public float xDistance;
    public float Direction =1;
    public float Curve;
    public string[] collisionLayers;

    public Trajectory(Vector2 origin, float distance, float curve, float direction, string[] layers)
    {
        this.Origin = origin;
        this.xDistance = distance;
        this.Curve = curve;
        this.Direction = direction;
        this.collisionLayers = layers;
    }

    //Returns the length of the path up to the collision point
    public float getLength()
    {
        float result = 0;
        float checkSpeed = 0.2f;

        Vector2 point = Origin;
        Vector2 nextPoint;

        //See where we hit so we don't need to over-check
        float maxTime = Mathf.Abs((getCollisionPoint(checkSpeed).x - Origin.x) / checkSpeed);

        // Adds up chord lengths at steps of 0.2 up to the hit. Example: a hit 3 units away in x
        // gives maxTime 15, which is 75 segments.
        for (float i = 0; i < maxTime; i += checkSpeed)
        {
            point = getPoint(i, checkSpeed);
            nextPoint = getPoint(i + checkSpeed, checkSpeed);

            result += Vector2.Distance(point, nextPoint);
        }

        return result;
    }

    public Vector3 getCollisionPoint(float checkSpeed = 0.2f)
    {
        // The search ends after the parameter reaches 150; with step 0.2 that covers 30 units of
        // x.
        float xSpan = 150;
        float time = 0;
        Vector2 point = Origin;

        for (float i = 0; i < xSpan; i += checkSpeed)
        {
            time += checkSpeed;

            point = getPoint(i, checkSpeed);
            Vector2 nextPoint = getPoint(i + checkSpeed, checkSpeed);

            if (Physics2D.Linecast(point, nextPoint, LayerMask.GetMask(collisionLayers)))
            {
                // Returns the start of the segment that hit, with z holding the summed step
                // parameter at that point.
                return new Vector3(point.x, point.y, time);
            }
        }

        return new Vector3(point.x, point.y, time);
    }

    public Vector2 getPoint(float time, float speed = 0.2f)
    {
        float xDist = speed * time;
        // With Curve -1, xDistance 4 and d 2, yDist is -1·2·(2-4) = 4, so negative Curve arcs
        // above Origin and positive Curve dips below it.
        float yDist = Curve * speed * time * (speed * time - this.xDistance);

        return new Vector2(Origin.x + xDist * Direction, Origin.y + yDist);
    }

    //Gets a point along the trajectory line, using the end point's x value as 1.
    public Vector2 getPoint_relative(float t)
    {
        t = Mathf.Clamp01(t);

        // Each call runs the full linecast search again.
        Vector3 endPoint = getCollisionPoint();
        float endTime = endPoint.z * t;

        float x = Origin.x + (endPoint.x - Origin.x) * t;
        float y = getPoint(endTime).y;

        return new Vector2(x, y);
    }
}
