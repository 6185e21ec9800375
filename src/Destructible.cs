/*
 * Breakable object: a single hit whose amount reaches durability triggers death. Death plays a
 * sound, spawns an optional effect, empties any child SpawnItems and deactivates the object.
 * Deactivating rather than destroying keeps the component around, so save can record it as
 * destroyed and load can deactivate it again.
 */
using UnityEngine;

public class Destructible : MonoBehaviour, I_Destructible, I_Vulnerable, SaveableComponent {
    [Tooltip("If this object is dealt damage equal to or greater than its durability, it is destroyed.")]
    public int durability;
    [Tooltip("Optional prefab to instantiate on this object upon death.")]
    public GameObject death_Prefab;
    [Tooltip("Where should the death effect be spawned? If left blank, will use this gameObject's position by default.")]
    public Transform deathEffectLocation;

    Rigidbody2D rigid_body;
    SoundKit soundKit;

    void Awake () {
        rigid_body = GetComponent<Rigidbody2D>();
        soundKit = GetComponent<SoundKit>();
        if (deathEffectLocation == null)
            deathEffectLocation = transform;
    }

    public Transform getTransform() { return transform; }

    public void takeDamage(Damage damage, GameObject source) {
        if (rigid_body != null) {
            rigid_body.addForceFromPosition(damage.force, damage.position);
        }
        // Damage does not add up across hits, so with durability 10 any number of 9-point hits
        // leaves the object standing.
        if (damage.amount >= durability) {
            death();
        }
    }

    public void death() {
        if (soundKit != null) {
            soundKit.Play("death");
        }

        createDeathEffect(deathEffectLocation.position);

        SpawnItems spawner = GetComponentInChildren<SpawnItems>();
        if (spawner != null) {
            spawner.interval = 0f;
            spawner.spawnAll();
        }

        gameObject.SetActive(false);
    }

    void createDeathEffect(Vector2 pos) {
        if (death_Prefab == null) {
            return;
        }

        GameObject corpse = Instantiate(death_Prefab, pos, death_Prefab.transform.rotation);
        corpse.SetActive(true);
    }

    public PackagedComponent save() {
        SpawnItems spawner = GetComponentInChildren<SpawnItems>(true);
        // && binds tighter than ||, so the object counts as destroyed when it is inactive and has
        // either no spawner or an empty one. An inactive object whose spawner still holds items is
        // saved as not destroyed.
        bool destroyed = !gameObject.activeInHierarchy && (spawner != null && spawner.Count < 1 || spawner == null);
        return new PackagedDestructible(this, destroyed);
    }

    /// <summary>
    /// Returns false for packages of any other type. A saved destroyed flag only deactivates the
    /// object and never reactivates it.
    /// </summary>
    public bool load(PackagedComponent p) {
        if (!(p is PackagedDestructible)) {
            return false;
        }
        PackagedDestructible pD = (PackagedDestructible)p;
        if (pD.destroyed) {
            gameObject.SetActive(false);
        }
        return true;
    }
}

[System.Serializable]
public class PackagedDestructible : PackagedComponent {
    public bool destroyed;
    public PackagedDestructible(SaveableComponent c, bool destroyed) : base(c) {
        this.destroyed = destroyed;
    }
}
