/*
 * After Start, destroys destroyedComponent, or this whole GameObject when none is set, lifeSpan
 * seconds later using Unity's delayed Destroy.
 */
using UnityEngine;

public class TimedLife : MonoBehaviour
{
    [Tooltip("The component to be destroyed when the timer expires. If left blank, this GameObject will be destroyed.")]
    public Component destroyedComponent;
    public float lifeSpan;

    void Start()
    {
        if (destroyedComponent != null)
        {
            Destroy(destroyedComponent, lifeSpan);
        }
        else
        {
            Destroy(gameObject, lifeSpan);
        }
    }
}
