// The example host's combat world: ballistas, aimers, destructibles, damage zones, shields, the dagger
// pickup and arc aiming previews, built as a scene would hold them. Prefabs are in Resources/Combat.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scene
{
    public static GameObject CombatPrefab(string name) { return Resources.Load<GameObject>("Combat/" + name); }

    /// <summary>A pivot and a weapon point one unit away at the given angle (degrees): the aim of a launcher.</summary>
    static void Aim(GameObject go, float angle, out Transform pivot, out Transform weapon)
    {
        pivot = Make("Pivot", Vector3.zero, go.transform).transform;
        weapon = Make("WeaponPoint", new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0f), go.transform).transform;
    }

    /// <summary>A ballista a lever or plate fires (Controllable); its bolt gets the ballista's speed.</summary>
    public static Ballista Ballista(Vector3 at, float angle, float speed, float cooldown)
    {
        GameObject go = Make("Ballista", at);
        go.AddComponent<Animator>();
        Aim(go, angle, out Transform pivot, out Transform weapon);
        Ballista ballista = go.AddComponent<Ballista>();
        ballista.missile = new SpawnedPrefab { name = "Bolt", prefab = CombatPrefab("Bolt"), lifeTime = 5f };
        ballista.speed = speed;
        ballista.cooldownTime = cooldown;
        ballista.resetAnimation = new AnimationClip { name = "unuse", length = 0.25f };
        ballista.pivotPoint = pivot;
        ballista.weaponPoint = weapon;
        go.SetActive(true);
        return ballista;
    }

    /// <summary>A ballista the player fires by interacting; its bolt flies at its own birth speed.</summary>
    public static Ballista_New InteractBallista(Vector3 at, float angle, float cooldown)
    {
        GameObject go = Make("Ballista_New", at, null, "Interactables");
        Box(go, 1.5f, 1.5f, true);
        go.AddComponent<Animator>();
        Aim(go, angle, out Transform pivot, out Transform weapon);
        Ballista_New ballista = go.AddComponent<Ballista_New>();
        ballista.pivotPoint = pivot;
        ballista.weaponPoint = weapon;
        ballista.bedPoint = pivot;
        ballista.missle = new SpawnedPrefab { name = "Bolt", prefab = CombatPrefab("Bolt"), lifeTime = 5f };
        ballista.cooldownTime = cooldown;
        go.SetActive(true);
        return ballista;
    }

    /// <summary>A controller whose trigger plays a clip of length that calls function at time.</summary>
    static RuntimeAnimatorController EventOnTrigger(string trigger, float length, string function, float time)
    {
        var clip = new AnimationClip { name = trigger, length = length };
        clip.AddEvent(new AnimationEvent { functionName = function, time = time });
        var controller = new RuntimeAnimatorController();
        controller.BindTrigger(trigger, clip);
        return controller;
    }

    /// <summary>A ballista with its trigger: the trigger plays "use" on the ballista's animator, whose clip
    /// fires the bolt by an animation event, and re-arms after delay + reset.</summary>
    public static IntObj_BallistaWeapon BallistaWeapon(Vector3 at, float angle, float resetDelay, float resetTime)
    {
        Ballista ballista = Ballista(at, angle, 0f, resetDelay + resetTime);
        Animator animator = ballista.GetComponent<Animator>();
        animator.runtimeAnimatorController = EventOnTrigger("use", 0.3f, "fireMissile", 0.1f);
        GameObject lever = Make("Weapon", Vector3.zero, null, "Interactables");
        lever.transform.SetParent(ballista.transform, false);
        Box(lever, 1f, 1.5f, true);
        IntObj_BallistaWeapon weapon = lever.AddComponent<IntObj_BallistaWeapon>();
        weapon.parentAnimator = animator;
        weapon.animationTriggerName = "use";
        weapon.resetDelay = resetDelay;
        weapon.resetTime = resetTime;
        lever.SetActive(true);
        return weapon;
    }

    /// <summary>A cannon whose barrel sits on a mount turned by mountAngle; aiming keeps the barrel's
    /// own angle within [min, max].</summary>
    public static Int_Obj_ArtilleryAimer Artillery(Vector3 at, float mountAngle, float min, float max, float sensitivity)
    {
        GameObject go = Make("Artillery", at, null, "Interactables");
        Box(go, 1.5f, 1.5f, true);
        GameObject mount = Make("Mount", Vector3.zero, go.transform);
        mount.transform.localRotation = Quaternion.Euler(0f, 0f, mountAngle);
        GameObject barrel = Make("Barrel", new Vector3(0f, 0.3f, 0f), mount.transform);
        Int_Obj_ArtilleryAimer aimer = go.AddComponent<Int_Obj_ArtilleryAimer>();
        aimer.aimingBodies = new[] { barrel.transform };
        aimer.angleLimits = new Limits(min, max);
        aimer.sensitivity = sensitivity;
        aimer.cooldown = new Timer(0.5f);
        go.SetActive(true);
        return aimer;
    }

    /// <summary>A saved crate: a single hit of durability or more breaks it into debris.</summary>
    public static T Destructible<T>(string id, Vector3 at, int durability) where T : Destructible
    {
        GameObject go = Make(id, at, null, "PhysicsObject");
        Box(go, 1f, 1f);
        go.AddComponent<SaveableGameObject>().Set("uniqueID", id).Set("loadComponents", true);
        T crate = go.AddComponent<T>();
        crate.durability = durability;
        crate.death_Prefab = CombatPrefab(typeof(T) == typeof(DelayedExplosive) ? "Blast" : "Debris");
        go.SetActive(true);
        return crate;
    }

    /// <summary>A region that damages what it overlaps on the Player and NPC layers.</summary>
    public static T DamageZone<T>(Vector3 at, float w, float h, int damage) where T : DamageRegion
    {
        GameObject go = Make(typeof(T).Name, at);
        Box(go, w, h, true);
        T zone = go.AddComponent<T>();
        zone.layerMask = LayerMask.GetMask("Player", "NPC");
        zone.damage = new Damage(damage, 0f, Vector2.zero);
        if (zone is DamageRegion_DOT dot) { dot.effect = CombatPrefab("Poison"); }
        go.SetActive(true);
        return zone;
    }

    public static DestructionZone KillZone(Vector3 at, float w, float h, params string[] layers)
    {
        GameObject go = Make("KillZone", at);
        Box(go, w, h, true);
        go.AddComponent<DestructionZone>().collisionLayers = LayerMask.GetMask(layers);
        go.SetActive(true);
        return go.GetComponent<DestructionZone>();
    }

    /// <summary>A shield bubble on a combatant: its host is immune and missiles bounce off.</summary>
    public static MagicShield Shield(Combatant host, float radius, float force)
    {
        GameObject go = Make("MagicShield", Vector3.zero, null, "NPC");
        go.transform.SetParent(host.transform, false);
        go.AddComponent<CircleCollider2D>().isTrigger = true;
        go.GetComponent<CircleCollider2D>().radius = radius;
        go.AddComponent<Animator>();
        MagicShield shield = go.AddComponent<MagicShield>();
        shield.deflected = LayerMask.GetMask("Missile");
        shield.deflectionForce = force;
        go.SetActive(true);
        return shield;
    }

    /// <summary>Rahkan's dagger on its stand: picking it up arms the player and removes the stand.</summary>
    public static IntObj_RahkansDagger RahkansDagger(Vector3 at)
    {
        GameObject go = Make("RahkansDagger", at, null, "Interactables");
        Box(go, 1f, 1f, true);
        IntObj_RahkansDagger dagger = go.AddComponent<IntObj_RahkansDagger>();
        GameObject stand = Make("DaggerStand", at + new Vector3(0f, -0.3f, 0f));
        stand.AddComponent<SpriteRenderer>();
        stand.SetActive(true);
        dagger.destroyOnPickup = stand;
        go.SetActive(true);
        return dagger;
    }

    /// <summary>A cinematic prop whose "TakeDagger" clip takes the player's weapon by an animation event.</summary>
    public static Animator DaggerTaker(Vector3 at)
    {
        GameObject go = Make("DaggerTaker", at);
        Animator animator = go.AddComponent<Animator>();
        animator.runtimeAnimatorController = EventOnTrigger("TakeDagger", 0.5f, "hidePlayerWeapon", 0.2f);
        go.AddComponent<RemovePlayerDagger>();
        go.SetActive(true);
        return animator;
    }

    /// <summary>An arc aiming preview held by a character (it faces with its holder): TrajectoryTargeting
    /// or its mouse variant TrajectoryTargeting_New1.</summary>
    public static T ArcAim<T>(Transform holder, float velocity, int particles) where T : ProjectileTargeting
    {
        GameObject go = Make("ArcAim", Vector3.zero);
        go.transform.SetParent(holder, false);
        T aim = go.AddComponent<T>();
        aim.targetingGraphic = CombatPrefab("Marker");
        aim.originOffset = new Vector2(0.5f, 0.5f);
        aim.collisionLayers = LayerMask.GetMask("Ground");
        aim.particleSettings = new TargetingParticleSettings { particleType = CombatPrefab("Spark"), count = particles, speed = 0.5f, color = new Gradient() };
        aim.Set("gravity", 9.81f).Set("velocityLimits", new Limits(velocity, velocity * 2f)).Set("targetingPrecision", 1f)
            .Set("arcPrecision", 0.05f).Set("collisionUpdate", new Timer(0.1f));
        go.SetActive(true);
        return aim;
    }

    /// <summary>The throw arc preview that follows the mouse: dots run along it, a marker sits where it lands.</summary>
    public static ParabolicTargeting ParabolicAim(Transform holder)
    {
        GameObject go = Make("ParabolicAim", Vector3.zero);
        go.transform.SetParent(holder, false);
        var aim = go.AddComponent<ParabolicTargeting>();
        aim.radius = 0.5f;
        aim.speed = 4f;
        aim.spawnRate = 0.25f;
        aim.collisionLayers = LayerMask.GetMask("Ground");
        aim.targetingParticles = CombatPrefab("Dot");
        aim.collisionGraphic = CombatPrefab("Marker");
        go.SetActive(true);
        return aim;
    }

    /// <summary>The smoke bomb prefab with what the prefab holds that its JSON form cannot: the cloud
    /// child it releases and the layers it bursts on.</summary>
    public static GameObject SmokeBombPrefab()
    {
        GameObject prefab = CombatPrefab("SmokeBomb");
        SmokeBombProjectile bomb = prefab.GetComponent<SmokeBombProjectile>();
        bomb.smokeCloudEffect = prefab.transform.GetChild(0).gameObject;
        bomb.collisionLayers = new List<string> { "Ground" };
        return prefab;
    }
}
