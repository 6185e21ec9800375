/*
 * Lets a 2D physics object react to collisions through a list of interactions set up in the
 * Inspector. Each interaction filters the incoming object by layer, by material and by how hard
 * the two objects hit. It can then play a sound, spawn prefabs at each contact point, deal damage,
 * destroy this object, or make one collider stick to the other. OnCollisionEnter2D runs every
 * matching interaction in list order. The velocity from the last FixedUpdate is kept, and only
 * when an interaction can stick, so sticking can use the direction of travel from before the hit.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class CollisionEffects : MonoBehaviour
{
    public CollisionInteraction[] collisionInteractions;

    [System.Serializable]
    public class CollisionInteraction{
        [Tooltip("You can name this interaction to make editor navigation easier.")]
        public string name;

        [Tooltip("Filter this collision to only the specified layers.")]
        public LayerMask collisionLayers;

        [Tooltip("Filter this collision by material.")]
        public MaterialRequirement[] materialRequirements;

        [Tooltip("Only resolve this interaction if the collision's relative velocity is within the specified limits.")]
        public Limits relativeVelocityLimits;

        [Tooltip("Upon the interaction resolving, spawn these optional prefabs at all collision points.")]
        public SpawnedPrefab[] spawnedPrefabs;

        [Tooltip("Upon the interaction resolving, play this optional sound, referenced by name. Requires an attached SoundKit.")]
        public string soundEffect;

        [Tooltip("Damage dealt to Characters by this interaction.")]
        public int damageDealt;

        [Tooltip("Damage dealt to Destructibles by this interaction.")]
        public int durabilityDamageDealt;

        [Tooltip("Causes one of the colliders to stick to the other upon resolution.")]
        public StickyCollision stickyCollision;

        public bool selfDestruct;

        bool velocityRequirementsMet(Collision2D collision){
            // Min is inclusive and max exclusive: with limits 2 and 10, speed 2 passes, while 10
            // and 1.9 fail.
            return collision.relativeVelocity.magnitude >= relativeVelocityLimits.min && collision.relativeVelocity.magnitude < relativeVelocityLimits.max;
        }
        bool materialRequirementsMet(Collision2D collision){
            // Every requirement must pass; an empty list passes.
            foreach(MaterialRequirement mr in materialRequirements){
                if (!mr.meetsCondition(collision.collider)){ return false; }
            }
            return true;
        }
        void dealDamage(Collision2D collision){
            I_Vulnerable vulData = collision.gameObject.GetComponent<I_Vulnerable>();
            // Destructibles take the durability damage, everything else damageDealt. Only positive
            // damage is dealt; zero or negative skips the call.
            int amount = vulData is Destructible ? durabilityDamageDealt : damageDealt;
            if (vulData != null && amount > 0){ vulData.takeDamage(new Damage(amount,0,collision.gameObject.transform.position),collision.gameObject); }
        }
        public void collisionEffects(Collision2D collision,SoundKit soundKit){
            if (!velocityRequirementsMet(collision) || !materialRequirementsMet(collision)){ return; }
            if (soundKit != null){ soundKit.Play(soundEffect); }
            // Each prefab is spawned at each contact point: 2 contacts and 3 prefabs give 6
            // spawns.
            foreach(ContactPoint2D point in collision.contacts){
                Vector2 p = point.point;
                for (int i = 0; i < spawnedPrefabs.Length; i ++){
                    spawnedPrefabs[i].spawn(p);
                }
            }
            dealDamage(collision);
        }
        public void destroyIfEnabled(Collision2D collision,GameObject obj){
            // Uses the same velocity and material filters as collisionEffects; any SpawnItems in
            // the children drop their items before this object is destroyed.
            if (selfDestruct && velocityRequirementsMet(collision) && materialRequirementsMet(collision)){
                SpawnItems si = obj.GetComponentInChildren<SpawnItems>();
                if (si != null){
                    si.spawnAll();
                }
                Destroy(obj);
            }
        }
        public void stickyInteraction(Collider2D physicsCollider,Collision2D collision,Vector2 lastVelocity){
            // Interactions that destroy this object never stick.
            if (!velocityRequirementsMet(collision) || !materialRequirementsMet(collision) || selfDestruct){ return; }
            stickyCollision.initiate(physicsCollider,collision.collider,lastVelocity);
        }
    }

    [System.Serializable]
    public class StickyCollision{
        /// <summary>
        /// Neither turns sticking off; This makes this object the parent; Incoming makes the other
        /// object the parent.
        /// </summary>
        public enum StickyCollider{ Neither, This, Incoming }

        [Tooltip("Determines which of the colliders involved in the interaction will become the parent transform.")]
        public StickyCollider stickyCollider;

        [Tooltip("Should the nonsticky collider lose its collision?")]
        public bool disableCollider;

        [Tooltip("Should the nonsticky collider be forced to rotate in the direction it was moving?")]
        public bool adjustRotation;

        [Tooltip("Addtional distance that the nonsticky collider will travel before stopping.")]
        public float exaggerationDistance;

        public void initiate(Collider2D subject,Collider2D incoming,Vector2 v){
            switch(stickyCollider){
                case StickyCollider.This:
                stickTogether(subject,incoming,v);
                break;
                case StickyCollider.Incoming:
                stickTogether(incoming,subject,v);
                break;
                default:
                break;
            }
        }
        void stickTogether(Collider2D sticky,Collider2D nonsticky,Vector2 v){
            // The nonsticky collider moves on along its travel direction by exaggerationDistance:
            // v = (3,4) with distance 0.5 gives an offset of (0.3,0.4).
            float angle = Mathf.Atan2(v.y,v.x);
            Vector3 exaggeration = new Vector3(Mathf.Cos(angle) * exaggerationDistance,Mathf.Sin(angle) * exaggerationDistance,0);
            // The nonsticky body is made kinematic and stopped, so physics no longer moves it and
            // it follows its new parent.
            nonsticky.attachedRigidbody.isKinematic = true;
            nonsticky.attachedRigidbody.angularVelocity = 0;
            nonsticky.attachedRigidbody.velocity = Vector2.zero;
            nonsticky.enabled = !disableCollider;
            nonsticky.transform.position = new Vector3(nonsticky.transform.position.x + exaggeration.x,nonsticky.transform.position.y + exaggeration.y,nonsticky.transform.position.z);
            nonsticky.transform.parent = sticky.transform;
            if (adjustRotation){
                // Sets the z rotation to the travel angle in degrees: v = (0,1) gives 90.
                nonsticky.transform.rotation = Quaternion.Euler(nonsticky.transform.rotation.x,nonsticky.transform.rotation.y,angle * Mathf.Rad2Deg);
            }
        }
    }

    [System.Serializable]
    public class MaterialRequirement{
        public enum MRConditional{ MaterialIs, MaterialIsNot }
        public MRConditional condition;

        public PhysicsMaterial2D material;

        public bool meetsCondition(Collider2D c){
            // With MaterialIs the collider's shared material must be this material; with
            // MaterialIsNot it must be a different one.
            if (c.sharedMaterial == material && condition == MRConditional.MaterialIs){ return true; }
            else if (c.sharedMaterial != material && condition == MRConditional.MaterialIsNot){ return true; }
            return false;
        }
    }

    bool checkLastVelocity;
    Collider2D physicsCollider;
    Rigidbody2D rigid_body;
    SoundKit soundKit;
    /// <summary>
    /// Velocity from the last physics step, saved because sticking needs the direction of travel
    /// from before the hit.
    /// </summary>
    Vector2 lastVelocity;

    void Awake()
    {
        physicsCollider = Utils.findPhysicsCollider(gameObject);
        rigid_body = GetComponent<Rigidbody2D>();
        soundKit = GetComponent<SoundKit>();
        // Computed once in Awake; interactions changed after Awake do not turn on velocity
        // tracking.
        checkLastVelocity = stickiesEnabled();
    }
    void OnCollisionEnter2D(Collision2D incoming)
    {
        foreach(CollisionInteraction effect in collisionInteractions){
            // Shifting 1 by the layer number makes that layer's bit: layer 8 gives 256, and the
            // interaction is skipped unless that bit is set in its mask.
            if ((effect.collisionLayers & 1 << incoming.gameObject.layer) == 0) { continue; }

            effect.collisionEffects(incoming,soundKit);
            // Destroy takes effect at the end of the frame, so the interactions after this one
            // still run in this loop.
            effect.destroyIfEnabled(incoming,gameObject);
            effect.stickyInteraction(physicsCollider,incoming,lastVelocity);
        }
    }
    bool stickiesEnabled()
    {
        foreach(CollisionInteraction effect in collisionInteractions){
            if (effect.stickyCollision.stickyCollider != StickyCollision.StickyCollider.Neither){ return true; }
        }
        return false;
    }
    void FixedUpdate()
    {
        if (checkLastVelocity){ lastVelocity = rigid_body.velocity; }
    }
}
