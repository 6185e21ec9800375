/*
 * Holds a polyline of points and gives its overall angle, length along the segments, first
 * linecast hit and the point at a fraction of its length. Copying the struct copies only the array
 * reference, so setting Origin or endPoint on a copy changes the shared points.
 */
using UnityEngine;

public struct Path2D
{
    public Vector2[] points;
    
    public Path2D(Vector2 pointA, Vector2 pointB)
    {
        points = new Vector2[2];

        points[0] = pointA;
        points[1] = pointB;
    }

    public Path2D(Vector2[] pointArray)
    {
        // Copies the given points, so later changes to the caller's array do not reach the path.
        points = new Vector2[pointArray.Length];

        for (int i = 0; i < points.Length; i++)
        {
            points[i] = pointArray[i];
        }
    }

    public Vector2 Origin
    {
        get { return points[0]; }
        set { points[0] = value; }
    }

    public Vector2 endPoint
    {
        get { return points[points.Length - 1]; }
        set { points[points.Length - 1] = value; }
    }

    public float getAngle()
    {
        if (points == null)
        {
            return 0.0f;
        }

        // Angle in radians from the first point straight to the last one, ignoring the points in
        // between.
        return getAngle(0, points.Length - 1);
    }

    public float getAngle(int A, int B)
    {
        return Mathf.Atan2(points[B].y - points[A].y, points[B].x - points[A].x);
    }

    public float getDist()
    {
        return getDist(0, points.Length - 1);
    }

    public float getDist(int A, int B)
    {
        float length = 0f;

        // Sums the segments from A to B; when A is not below B the result is 0.
        for (int i = A; i < B; i++)
        {
            length += Vector2.Distance(points[i], points[i + 1]);
        }

        return length;
    }

    public RaycastHit2D Linecast(int layerMask)
    {
        return Linecast(0, points.Length - 1, layerMask);
    }

    public RaycastHit2D Linecast(int A, int B, int layerMask)
    {
        RaycastHit2D collision = new RaycastHit2D();

        // Returns at the first segment that hits; with no hit the result has a null collider.
        for (int i = A; i < B; i++)
        {
            collision = Physics2D.Linecast(points[i], points[i + 1], layerMask);
            
            if (collision.collider != null)
            {
                return collision;
            }
        }

        return collision;
    }

    public Vector2 Lerp(float t)
    {
        return Lerp(0, points.Length - 1, t);
    }

    public Vector2 Lerp(int startingPoint, int endingPoint, float t)
    {
        if (t == 1)
        {
            return points[endingPoint];
        }

        // Measures and walks only the part from startingPoint to endingPoint.
        float totalLength = getDist(startingPoint, endingPoint) * t;
        // Example: points (0,0), (3,0), (3,4) with t 0.5 aim at 3.5 of 7 units; the first
        // segment's 3 leaves 0.5, and the second gives Lerp((3,0), (3,4), 0.125) = (3, 0.5).
        float distFromNode = 0f;
        int nodeIndex = startingPoint;

        for (int i = startingPoint; i < endingPoint; i++)
        {
            distFromNode = getDist(i, i + 1);

            // The last segment takes what is left, so t above 1 (or rounded up to it) ends there.
            if (totalLength < distFromNode || i == endingPoint - 1)
            {
                nodeIndex = i;
                break;
            }
            else
            {
                totalLength -= distFromNode;
            }
        }

        // A zero-length segment (or an empty range) has no direction, so its start point is returned.
        if (distFromNode == 0)
        {
            return points[nodeIndex];
        }
        else
        {
            return Vector2.Lerp(points[nodeIndex], points[nodeIndex + 1], totalLength / distFromNode);
        }
    }
}
