using UnityEngine;

/// <summary>
/// Starts a fade-out timer once this object's rigidbody has slept for lifeTime seconds, the
/// fade taking decayTime; added to loose pieces at run time (IntObj_FallApart).
/// </summary>
public class DecayOnSleep : MonoBehaviour
{
    private float lifeTime;
    private float decayTime;

    private bool isDecaying = false;

    private float sleepTime = 0f;

    private Rigidbody2D rigid_body;

    public void initialize(float lifeTime, float decayTime)
    {
        this.lifeTime = lifeTime;
        this.decayTime = decayTime;
    }

    void Awake()
    {
        rigid_body = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        // Any wake resets the count, so only continuous rest leads to decay.
        if (rigid_body != null && rigid_body.IsSleeping() && !isDecaying)
        {
            sleepTime += Time.fixedDeltaTime;

            if (sleepTime >= lifeTime)
            {
                gameObject.AddComponent<ExpirationTimer>().initialize(0.0f, decayTime);

                // Set so only one ExpirationTimer is ever added.
                isDecaying = true;
            }
        }
        else
        {
            sleepTime = 0.0f;
        }
    }
}
