// The example host's abilities: the player's full ability set, its missile prefabs and a skill shop,
// built in code on the engine stand-in as a scene would hold them. The prefabs are under
// Resources/Abilities; references inside a prefab to its own children, which the prefab files do not
// hold, are wired here once when the asset loads.
using UnityEngine;

public static partial class Scene
{
    static Gradient Fade(Color from, Color to)
    {
        var g = new Gradient();
        g.SetKeys(new[] { new GradientColorKey(from, 0f), new GradientColorKey(to, 1f) },
            new[] { new GradientAlphaKey(from.a, 0f), new GradientAlphaKey(to.a, 1f) });
        return g;
    }

    static SpawnedPrefab Spawned(string name, string path, float lifeTime = 0f)
    {
        return new SpawnedPrefab { name = name, prefab = Resources.Load<GameObject>(path), lifeTime = lifeTime };
    }

    static Transform Child(Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; i++) if (parent.GetChild(i).name == name) return parent.GetChild(i);
        return null;
    }

    /// <summary>The dagger missile with its particles, its pickup and the recall helper it moves onto a stunned foe.</summary>
    static GameObject DaggerMissile()
    {
        GameObject prefab = Resources.Load<GameObject>("Abilities/Missile_DaggerThrow");
        Transform pickup = Child(prefab.transform, "Pickup");
        prefab.GetComponent<Missile_DaggerThrow>().Set("shadowParticles", Child(prefab.transform, "ShadowParticles").GetComponent<ParticleSystem>())
            .Set("particleDeath", Child(prefab.transform, "ParticleDeath").GetComponent<ParticleSystem>())
            .Set("blood", Child(prefab.transform, "Blood").GetComponent<ParticleSystem>());
        pickup.GetComponent<IntObj_DaggerThrow>().helperObject = Child(pickup, "RecallHelper").gameObject;
        Child(pickup, "RecallHelper").GetComponent<IntObj_DaggerThrowHelper>().originScript = pickup.GetComponent<IntObj_DaggerThrow>();
        return prefab;
    }

    static LinearTargetingSettings Aim(float min, float max)
    {
        return new LinearTargetingSettings
        {
            targetingGraphic = Resources.Load<GameObject>("Abilities/Reticle"),
            originOffset = new Vector2(0.4f, 1.1f),
            collisionLayers = LayerMask.GetMask("Ground"),
            lineLength = new Limits(min, max),
            particleSettings = new TargetingParticleSettings { particleType = Resources.Load<GameObject>("Abilities/AimDot"), count = 4, speed = 1f, color = Fade(Color.white, new Color(1f, 1f, 1f, 0f)) }
        };
    }

    static T Ability<T>(Transform parent, string name, bool unlocked) where T : PlayerAbility
    {
        T ability = Make(name.Replace(" ", ""), Vector3.zero, parent).AddComponent<T>();
        ability.abilityName = name;
        ability.icon = Resources.Load<Sprite>("Abilities/Icons/" + name);
        ability.enabled = unlocked;
        return ability;
    }

    /// <summary>
    /// The player's whole ability set, in save order: Spin Attack, Shadowstep (passives), Dagger Throw,
    /// Smoke Bomb, Flashbang (actives). Dagger Throw and Shadowstep start unlocked; the others are
    /// bought in a skill shop.
    /// </summary>
    public static AbilityController AllAbilities()
    {
        GameObject go = Make("Abilities", Vector3.zero);
        AbilityController controller = go.AddComponent<AbilityController>();
        Ability<PlayerAbility_Passive_SpinAttack>(go.transform, "Spin Attack", false);

        var dash = Ability<PlayerAbility_Passive_Dash>(go.transform, "Shadowstep", true);
        dash.animationName = "Dashing";
        dash.speed = 18f;
        dash.gravityScale = 0f;
        dash.speedOverLifetime = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0.5f));
        dash.colorOverLifetime = Fade(Color.black, Color.white);
        dash.dashLifetime = new Timer(0.2f);
        dash.controlOverrideTime = new Timer(0.25f);
        dash.doubleTapTime = new Timer(0.3f);
        dash.cooldown = new Timer(1f);
        dash.dashParticles = Spawned("dash", "Effects/Effect", 0.5f);

        var dagger = Ability<PlayerAbility_DaggerThrow>(go.transform, "Dagger Throw", true);
        dagger.cooldown = new Timer(4f);
        dagger.aimAnimationName = "Aiming";
        dagger.launchAnimationName = "Throw";
        dagger.missileType = new SpawnedPrefab { name = "dagger", prefab = DaggerMissile() };
        dagger.return_effect = Spawned("return", "Effects/Effect", 0.5f);
        dagger.returnTime = 1f;
        dagger.returnProgressColor = Fade(new Color(0.5f, 0.5f, 0.5f, 1f), Color.white);
        dagger.targetingOptions = Aim(1f, 6f);

        var smoke = Ability<PlayerAbility_SmokeBomb>(go.transform, "Smoke Bomb", false);
        smoke.cooldown = new Timer(3f);
        smoke.aimAnimationName = "Aiming";
        smoke.launchAnimationName = "Throw";
        smoke.missileType = new SpawnedPrefab { name = "smoke bomb", prefab = Resources.Load<GameObject>("Abilities/Missile_SmokeBomb"), lifeTime = 5f };
        smoke.targetingOptions = Aim(1f, 8f);

        var flash = Ability<PlayerAbility_Flashbang>(go.transform, "Flashbang", false);
        flash.cooldown = new Timer(3f);
        flash.animationTriggerName = "Drop";
        flash.dropSpeed = 4f;
        // Spawned just under the player's feet, so it falls clear of the body that drops it.
        flash.missile = new SpawnedPrefab { name = "flashbang", prefab = Resources.Load<GameObject>("Abilities/Missile_Flashbang"), offset = new Vector3(0f, -0.2f, 0f), lifeTime = 5f };

        go.SetActive(true);
        return controller;
    }

    /// <summary>A shop counter: using it offers the ability at skillIndex (save order) for gold in the modal panel.</summary>
    public static UnlockSkill SkillShop(Vector3 at, int skillIndex, int goldCost)
    {
        GameObject go = Make("SkillShop", at, null, "Interactables");
        Box(go, 1f, 1.6f, true);
        GameObject offer = Make("Offer", Vector3.zero, go.transform);
        UnlockSkill shop = offer.AddComponent<UnlockSkill>();
        shop.skillIndex = skillIndex;
        shop.goldCost = goldCost;
        IntObj_Controller counter = go.AddComponent<IntObj_Controller>();
        counter.states = new[] { new InteractableObject_MultiState.InteractableObjectState { interactCooldown = 0.5f } };
        counter.controlledObjects = new[] { new ControlledObject { controlledObject = offer } };
        go.SetActive(true);
        return shop;
    }
}
