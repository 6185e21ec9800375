/*
 * Builds a conveyor belt out of animated link copies that tile the object's world scale, and
 * scales the belt's surface speed and the animation speed by the same factor.
 */
using UnityEngine;

public class ConveyorBelt_Tiling : MonoBehaviour
{
    public GameObject beltLink;
    public float speedScale;

    void Awake()
    {
        GameObject firstChild = transform.GetChild(0).gameObject;
        // Destroy is deferred to the end of the frame, so the next GetChild(0) still returns this
        // same child and its x offset is read.
        Destroy(firstChild);
        float firstChildOffset = transform.GetChild(0).localPosition.x;
        Vector2 Scale = new Vector2(transform.lossyScale.x,transform.lossyScale.y);
        GetComponent<SurfaceEffector2D>().speed *= speedScale;

        // The bounds are float scales, so 2.5 gives 3 rows or columns; rows step one unit down,
        // and columns step one unit in the direction of the offset's sign.
        for (int i = 0; i < Scale.y; i ++){
            for (int j = 0; j < Scale.x; j++){
                // With lossyScale x 3 and offset -0.5, the links sit at position x - 0.5, x - 1.5
                // and x - 2.5.
                Vector3 pos = new Vector3(firstChildOffset + (transform.position.x + j * Mathf.Sign(firstChildOffset)),transform.position.y - i,transform.position.z);
                GameObject linkInstance = Instantiate(beltLink,pos,beltLink.transform.rotation);
                linkInstance.GetComponent<Animator>().speed *= speedScale;
                // A belt with zero speedScale keeps its links still; otherwise the direction comes
                // from the sign of the already-scaled effector speed.
                if (speedScale != 0) {
                    linkInstance.GetComponent<Animator>().SetBool("Moving", true);
                    linkInstance.GetComponent<Animator>().SetBool("isMovingRight", GetComponent<SurfaceEffector2D>().speed > 0);
                }
                linkInstance.transform.parent = transform;
            }
        }
    }
}
