using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows an aiming arc from this object toward the mouse. Each frame setTrajectory rebuilds one
/// shared Parabola and moves the hit marker to where it meets collisionLayers. A moving marker is
/// spawned every spawnRate seconds, and every live marker is given the new curve so the dots follow
/// the aim. Start pre-fills the arc with markers, and clear removes everything.
/// </summary>
public class ParabolicTargeting : MonoBehaviour
{
    public float pCurve = -0.08f;
    public float radius;
    public float speed;
    public float spawnRate;
    public LayerMask collisionLayers;
    public GameObject targetingParticles;
    public GameObject collisionGraphic;

    private float lastSpawn;
    private float pDist;
    private Vector2 playerPosition;
    private Vector2 mousePosition;
    private Vector2 mouseFromPlayer;
    private GameObject clone;
    private GameObject hitPoint;
    private bool isEnabled = true;
    private Parabola trajectory = new Parabola();
    private List<ParabolicMovement> targetingObjects = new List<ParabolicMovement>();

    void Awake()
    {
        targetingObjects.Clear();
    }

    void Start()
    {
        hitPoint = Instantiate(collisionGraphic,
            transform.position, collisionGraphic.transform.rotation);

        float colliderRadius = hitPoint.GetComponent<CircleCollider2D>().radius;
        // Scales the hit graphic so its collider radius matches radius: radius 1.5 with a collider
        // radius 0.5 gives scale 3.
        float scale = radius / colliderRadius;

        hitPoint.transform.localScale = new Vector2(scale, scale);
        initiateTrajectory();
    }

    void Update()
    {
        setTrajectory();

        if (Time.time >= lastSpawn + spawnRate && isEnabled)
        {
            clone = Instantiate(targetingParticles, transform.position,
                targetingParticles.transform.rotation);

            ParabolicMovement p = clone.GetComponent<ParabolicMovement>();
            p.speed = speed;
            targetingObjects.Add(p);

            lastSpawn = Time.time;
        }

        if (targetingObjects.Count > 0)
        {
            // Walks backwards so removing markers that have already been destroyed does not skip
            // entries.
            for (int i = targetingObjects.Count - 1; i >= 0; i--)
            {
                if (targetingObjects[i] != null)
                {
                    targetingObjects[i].setValues(trajectory);
                }
                else
                {
                    targetingObjects.Remove(targetingObjects[i]);
                }
            }
        }
    }

    private void initiateTrajectory()
    {
        setTrajectory();

        float traceLength = trajectory.getLength(collisionLayers);
        // One marker per spawnRate * speed of arc length, each placed at the time it would have
        // reached, so the arc starts full.
        int objects = (int)Mathf.Floor(traceLength / (spawnRate * speed));

        for (int i = 0; i < objects; i++)
        {
            GameObject p = Instantiate(targetingParticles,
                trajectory.getPoint(i * spawnRate, speed),
                targetingParticles.transform.rotation);

            ParabolicMovement pM = p.GetComponent<ParabolicMovement>();

            pM.setValues(trajectory, i * spawnRate);
            pM.speed = speed;

            targetingObjects.Add(pM);
        }
    }

    private void setTrajectory()
    {
        // Requires a parent; its x scale gives the facing and is passed to the Parabola as its
        // direction.
        float direction = transform.parent.localScale.x;

        playerPosition = transform.position;
        mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mouseFromPlayer = new Vector2(mousePosition.x - playerPosition.x, mousePosition.y - playerPosition.y);

        // Keeps the aim 2 to 20 units ahead on the facing side and 2 below to 20 above the player.
        if (direction > 0)
        {
            mouseFromPlayer.x = Mathf.Clamp(mouseFromPlayer.x, 2, 20);
        }
        else
        {
            mouseFromPlayer.x = Mathf.Clamp(mouseFromPlayer.x, -20, -2);
        }
        mouseFromPlayer.y = Mathf.Clamp(mouseFromPlayer.y, -2, 20);

        // Solves y = c * x * (x - d) for d, giving d = x - y / (c * x); for c = -0.08 and an aim
        // of (5, 2) facing right, d = 5 + 5 = 10.
        pDist = -(mouseFromPlayer.y / (pCurve * mouseFromPlayer.x * direction)) + mouseFromPlayer.x * direction;
        pDist = Mathf.Clamp(pDist, 0f, 20f);

        trajectory.setDist(pDist);
        trajectory.setCurve(pCurve);
        trajectory.setDirection(direction);
        trajectory.setOrigin(playerPosition);

        hitPoint.transform.position = trajectory.getCollisionPoint(collisionLayers);
        trajectory.getLength(collisionLayers);
    }

    public Parabola getTrajectory()
    {
        // Refreshes first, then returns the shared instance, which later frames keep changing.
        setTrajectory();

        return trajectory;
    }

    public void clear()
    {
        isEnabled = false;

        for (int i = targetingObjects.Count - 1; i >= 0; i--)
        {
            if (targetingObjects[i] != null)
            {
                Destroy(targetingObjects[i].gameObject);
            }
        }

        Destroy(hitPoint);
        Destroy(gameObject);
    }
}
