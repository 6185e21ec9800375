/*
 * A projectile that, once given a Trajectory2D, advances a distance value by speed per second and
 * places itself at the path's point for that value, while spinning rotationSpeed degrees per
 * second. When the value reaches LastDist, it makes its Rigidbody2D non-kinematic and stops
 * following the path. Entering a trigger on collisionLayers spawns the effect prefabs and can
 * destroy the missile. When maxLifetime runs out, the missile spawns the same effects and is
 * destroyed.
 */
using UnityEngine;

public class TrajectoryMissile : MonoBehaviour
{
    [Tooltip("Optional prefabs to instantiate opon collision.")]
    public GameObject[] collisionFX_Prefab;
    public LayerMask collisionLayers;

    public float speed;
    public float rotationSpeed;
    public bool destroyOnCollision = false;
    public Timer maxLifetime;

    public Trajectory2D missileTrajectory = null;

    private float location;
    private Rigidbody2D rigid_body;

    void Start()
    {
        rigid_body = GetComponent<Rigidbody2D>();
        // Started in Start; when it runs out the missile bursts once (OnCollision) and is destroyed.
        maxLifetime.startTimer();
    }

    /// <summary>
    /// location starts at 0, so a new missile begins at the start of the path.
    /// </summary>
    public void initializeMovement(Trajectory2D flightPath, float s, float r = 0)
    {
        this.missileTrajectory = flightPath;
        this.speed = s;
        this.rotationSpeed = r;
    }

    void Update()
    {
        if (!maxLifetime.isActive())
        {
            OnCollision();
            // Destroyed here whether or not destroyOnCollision is set.
            Destroy(this.gameObject);
        }
    }

    void FixedUpdate()
    {
        Vector3 rot = transform.rotation.eulerAngles;
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the spin rate does not
        // depend on frame rate.
        rot.z += rotationSpeed * Time.deltaTime;
        transform.rotation = Quaternion.Euler(rot);

        if (missileTrajectory != null)
        {
            float fpLength = missileTrajectory.LastDist;
            // The clamp makes the value reach LastDist exactly, so the release branch runs on that
            // step instead of positioning the missile past the end.
            location = Mathf.Min(location + speed * Time.deltaTime, fpLength);

            if (location >= fpLength)
            {
                Debug.Log("Released.");

                if (rigid_body != null)
                {
                    // Physics takes over the motion, and clearing the path below makes this
                    // release run once.
                    rigid_body.isKinematic = false;
                }

                missileTrajectory = null;
            }
            else
            {
                Debug.Log(location + " / " + missileTrajectory.LastDist);
                transform.position = missileTrajectory.point(location);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D incoming)
    {
        if (collisionLayers.containsLayer(incoming.gameObject.layer))
        {
            OnCollision();
        }   
    }

    public virtual void OnCollision()
    {
        for (int i = 0; i < collisionFX_Prefab.Length; i++)
        {
            // Each effect appears at the missile's position using the prefab's own rotation.
            Instantiate(collisionFX_Prefab[i], transform.position, collisionFX_Prefab[i].transform.rotation);
        }

        // When not destroyed, every later trigger entry spawns the effects again.
        if (destroyOnCollision)
        {
            Destroy(this.gameObject);
        }
    }
}
