/*
 * Marks grab points on a platform and, given a hand position, returns the nearest one the
 * character may grab from its side. Points come from the inspector or, with autoGenerate, from the
 * two top corners of the object's Collider2D in Awake.
 */
using System;
using UnityEngine;

public class Ledge : MonoBehaviour
{
    private const float MAX_LEDGE_GRAB_RANGE = 1f;
    [SerializeField]
    private LedgePoint[] ledgeGrabPoints;
    [SerializeField]
    private bool autoGenerate = true;

    [Serializable]
    private struct LedgePoint
    {
        public Transform transform;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public bool fromLeft;
        public bool fromRight;

        /// <summary>
        /// Mathf.Sign returns 1 for 0, so a point level with the ledge counts as left of it.
        /// Example: ledge at x 5 and point at x 3 give dir 1, which is allowed only if fromLeft.
        /// </summary>
        public bool inRange(Vector3 point)
        {
            float dir = Mathf.Sign(transform.position.x - point.x);
            return (dir == 1f && fromLeft) || (dir == -1f && fromRight);
        }
    }

    private void Awake()
    {
        if (autoGenerate && gameObject.activeInHierarchy)
            generateLedgePoints(GetComponent<Collider2D>());
    }

    public Rigidbody2D findLedge(Vector3 position, Vector3 grabPoint)
    {
        if (isEmpty()) return null;
        float bestDistance = float.PositiveInfinity;
        Transform select = null;

        // Keeps the closest point within 1 unit of grabPoint, measured in x and y only, that also
        // accepts the side position is on.
        for (int i = 0; i < ledgeGrabPoints.Length; i++)
        {
            float dist = Vector2.Distance(grabPoint, ledgeGrabPoints[i].position);
            if (dist <= MAX_LEDGE_GRAB_RANGE 
             && dist < bestDistance
             && ledgeGrabPoints[i].inRange(position))
            {
                select = ledgeGrabPoints[i].transform;
                bestDistance = dist;
            }
        }

        if (select == null)
            return null;

        Rigidbody2D rb2d = select.gameObject.GetOrAddComponent<Rigidbody2D>();
        // The grab point becomes kinematic so gravity and collisions do not move it.
        rb2d.isKinematic = true;
        return rb2d;
    }

    private bool isEmpty()
    {
        return ledgeGrabPoints == null || ledgeGrabPoints.Length < 1;
    }

    private void generateLedgePoints(Collider2D col)
    {
        // The top-left corner is grabbed from the left and the top-right from the right; the new
        // GameObjects are parented to the ledge so they move with it.
        ledgeGrabPoints = new LedgePoint[2];
        ledgeGrabPoints[0].transform = new GameObject().transform;
        ledgeGrabPoints[0].transform.parent = this.transform;
        ledgeGrabPoints[0].position = new Vector2(col.bounds.min.x, col.bounds.max.y);
        ledgeGrabPoints[0].fromLeft = true;
        ledgeGrabPoints[0].fromRight = false;
        ledgeGrabPoints[1].transform = new GameObject().transform;
        ledgeGrabPoints[1].transform.parent = this.transform;
        ledgeGrabPoints[1].position = new Vector2(col.bounds.max.x, col.bounds.max.y);
        ledgeGrabPoints[1].fromLeft = false;
        ledgeGrabPoints[1].fromRight = true;
    }
}
