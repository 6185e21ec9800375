/*
 * Spawns a noise that alerts guards within radius at noiseLevel, shows an expanding visual only
 * when at least one guard is alerted, and destroys itself after lifeTime.
 */
using UnityEngine;

public class Noise : MonoBehaviour
{
    private const float SCALE_MOD = 0.4025f;

    public float noiseLevel = 1.0f;
    public float radius;
    public float lifeTime;
    
    [SerializeField]
    private Animator animator;
    
    [SerializeField]
    private Transform scaleByRadius;

    private Vector3 audibleOffset;

    void Start()
    {
        // initialize must run before Start, such as right after instantiating, for the offset to
        // apply.
        transform.Translate(audibleOffset);

        if (GuardAI.alertAllInArea(transform, radius, noiseLevel))
        {
            if (scaleByRadius != null)
            {
                // The visual is scaled to the radius so it matches the alert area.
                scaleByRadius.localScale = new Vector3(radius, radius, radius);
            }

            if (animator != null)
            {
                animator.enabled = true;
                // At speed 1/lifeTime a one-second clip takes the whole life; lifeTime 2 gives
                // speed 0.5.
                animator.speed = 1 / lifeTime;
            }
        }

        Destroy(gameObject, lifeTime);
    }

    public void initialize(float noiseLevel, float radius, Vector3 offset)
    {
        this.noiseLevel = noiseLevel;
        this.radius = radius;
        audibleOffset = offset;
    }
}
