/*
 * Each frame, moves this object toward target, with x and y stepped separately at speed.x and
 * speed.y per second, never overshooting and keeping z.
 */
using UnityEngine;

public class TargetSeeker : MonoBehaviour
{
    public Transform target;
    public Vector2 speed;

    void Update()
    {
        transform.position = new Vector3(Mathf.MoveTowards(transform.position.x, target.position.x, speed.x * Time.deltaTime),
                                         Mathf.MoveTowards(transform.position.y, target.position.y, speed.y * Time.deltaTime),
                                         transform.position.z);
    }
}
