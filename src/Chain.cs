using UnityEngine;

public class Chain : MonoBehaviour {
    // Serialized variables.
    public Transform baseLink;
    public Transform endLink;
    public float linkDistance;

    public float hingeJointConnectorDist;

    // Optional variables.
    public Limits linkAngleLimits = new Limits(0, 359);
    public Sprite[] linkSprites;
    

    // Private variables.
    Rigidbody2D base_rigid_body;
    HingeJoint2D base_hinge_joint;
    SpriteRenderer base_sprite_renderer;


    bool isBehind = true;
    int whichSprite;

    void Awake () {
        // Get start component values.
        base_rigid_body = baseLink.GetComponent<Rigidbody2D>();
        base_hinge_joint = baseLink.GetComponent<HingeJoint2D>();
        base_sprite_renderer = baseLink.GetComponent<SpriteRenderer>();

        // Calculate how many links to create.
        int numLinks = Mathf.RoundToInt(Mathf.Abs(baseLink.transform.position.y - endLink.transform.position.y) / linkDistance);
        Transform lastCreatedLink = baseLink;

        for (int cLink = 1; cLink <= numLinks; cLink++) {
            // Initialize link.
            GameObject link = new GameObject();
            link.transform.localScale = baseLink.localScale;

            // Add rigidbody2D and associated properties.
            Rigidbody2D rb2d = link.AddComponent<Rigidbody2D>();
            copyRigidbody2DSettings(rb2d);

            // Add hinge joint and associated properties.
            HingeJoint2D hj2d = link.AddComponent<HingeJoint2D>();
            copyHingeJoint2DSettings(hj2d);

            // Alternate link depth.
            float zPos = isBehind ? 0.1f : 0;
            isBehind = !isBehind;
            

            // Set link position and add to chain.
            Vector3 linkPos = lastCreatedLink.position;
            linkPos.y -= linkDistance;
            linkPos.z = zPos;

            link.transform.position = linkPos;
            link.transform.parent = gameObject.transform;

            // Connect joint to last created link.
            hj2d.connectedBody = lastCreatedLink.GetComponent<Rigidbody2D>();
            // Each joint hangs below the previous link at the connector distance, which is set on
            // its own, separate from the spacing.
            hj2d.connectedAnchor = new Vector2(0, -hingeJointConnectorDist);

            // Set hinge limits.
            JointAngleLimits2D limits = hj2d.limits;
            limits.min = linkAngleLimits.min;
            limits.max = linkAngleLimits.max;
            hj2d.limits = limits;
            hj2d.useLimits = base_hinge_joint.useLimits;
            
            // If we should optionally make the sprites look different, do so.
            if (linkSprites.Length > 0) {
                // Create sprite renderer.
                SpriteRenderer spriteR = link.AddComponent<SpriteRenderer>();
                copySpriteRendererSettings(spriteR);
                // Sprites cycle in order, wrapping around with whichSprite, so the end link
                // continues the same pattern.
                spriteR.sprite = linkSprites[whichSprite];
                
                // Increment counter.
                whichSprite++;
                if (whichSprite >= linkSprites.Length)
                    whichSprite = 0;
            }

            // Save new last created link and continue loop.
            lastCreatedLink = link.transform;
        }

        // End loop - connect the final link to the end link to complete the chain.
        endLink.GetComponent<HingeJoint2D>().connectedBody = lastCreatedLink.GetComponent<Rigidbody2D>();
        endLink.GetComponent<HingeJoint2D>().connectedAnchor = new Vector2(0, -hingeJointConnectorDist);

        // Copy sprites to the endLink if necesssary.
        if (linkSprites.Length > 0) {
		    endLink.GetComponent<SpriteRenderer>().sprite = linkSprites[whichSprite];
		}
    }

    // Copy Rigidbody2D's settings from the base_rigid_body.
    void copyRigidbody2DSettings (Rigidbody2D rb) {
        rb.mass = base_rigid_body.mass;
        rb.drag = base_rigid_body.drag;
        rb.angularDrag = base_rigid_body.angularDrag;

        rb.gravityScale = base_rigid_body.gravityScale;

        rb.isKinematic = base_rigid_body.isKinematic;
        rb.interpolation = base_rigid_body.interpolation;
        rb.sleepMode = base_rigid_body.sleepMode;

        rb.collisionDetectionMode = base_rigid_body.collisionDetectionMode;

        rb.constraints = base_rigid_body.constraints;
    }

    // Copy HingeJoint2D's settings from base_hinge_joint.
    void copyHingeJoint2DSettings (HingeJoint2D hj) {
        hj.enableCollision = base_hinge_joint.enableCollision;
    }

    // Copy SpriteRenderer's settings from base_sprite_renderer.
    void copySpriteRendererSettings (SpriteRenderer sr) {
        sr.color = base_sprite_renderer.color;
        sr.material = base_sprite_renderer.material;
        
        sr.sortingLayerID = base_sprite_renderer.sortingLayerID;
        sr.sortingOrder = base_sprite_renderer.sortingOrder;
    }
}
