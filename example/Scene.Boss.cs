// The boss room, built in code as its scene and prefabs would hold it: Nicodemus (NekodemusAI) with
// his two stages and spells, the shadow gems that power his shield, his death cinematic, and a
// lever that starts a scripted camera shot (Controller_Cinematic).
using System.Collections.Generic;
using UnityEngine;
using AIBehaviours;

public static partial class Scene
{
    /// <summary>Spell clips on a caster's controller: each bool plays a clip that calls castSpell when
    /// the channel ends and endSpell just after (a channel of 0 gives a plain loop without events).</summary>
    static void SpellClips(Animator animator, params (string animation, float channel)[] spells)
    {
        RuntimeAnimatorController controller = animator.runtimeAnimatorController ?? new RuntimeAnimatorController();
        foreach (var spell in spells)
        {
            var clip = new AnimationClip { name = spell.animation, length = spell.channel + 0.2f };
            if (spell.channel > 0f)
            {
                clip.AddEvent(new AnimationEvent { functionName = "castSpell", time = spell.channel });
                clip.AddEvent(new AnimationEvent { functionName = "endSpell", time = spell.channel + 0.1f });
            }
            else clip.wrapMode = WrapMode.Loop;
            controller.BindBool(spell.animation, clip);
        }
        animator.runtimeAnimatorController = controller;
    }

    static Transform BossPoint(string name, Vector3 at)
    {
        GameObject go = Make(name, at);
        go.SetActive(true);
        return go.transform;
    }

    static SpawnedPrefab BossEffect(string name)
    {
        return new SpawnedPrefab { name = name, prefab = Resources.Load<GameObject>("Effects/Effect"), lifeTime = 1f };
    }

    /// <summary>The shadow gem prefab (Resources "Boss/ShadowGem") with the references its file holds
    /// between its own parts: default state, attack state, cast point, body points and spell clip.</summary>
    public static GameObject ShadowGemPrefab()
    {
        GameObject gem = Resources.Load<GameObject>("Boss/ShadowGem");
        Transform actor = gem.transform.GetChild(0);
        var attack = actor.GetComponent<AIBehaviour_SpellProjectile>();
        attack.castPoint = actor.GetChild(2);
        var state = gem.GetComponent<AIBehaviour_ShadowGem>();
        state.attackState = attack;
        gem.GetComponent<StateBasedAI>().defaultState = state;
        actor.GetComponent<Actor>().Set("body_head", actor.GetChild(0)).Set("body_overhead", actor.GetChild(1));
        actor.GetComponent<Animator>().runtimeAnimatorController = null;
        SpellClips(actor.GetComponent<Animator>(), ("GemCast", 0.5f));
        return gem;
    }

    /// <summary>Nicodemus: stage 1 (projectiles, teleports, summons one gem when his shield is down),
    /// at half health a Multiple enters stage 2 with a spike summoned under the player; stage 2
    /// summons more gems as health falls and channels into a charge. The spells sit on the actor,
    /// where the spell clips' events arrive; the stages sit on the body, as Stage1.castSpell must not
    /// hear the clips' castSpell.</summary>
    public static NekodemusAI Boss(Vector3 at, Cinematic deathCinematic, Vector3[] gemSpots, Vector3[] teleportPoints)
    {
        GameObject go = Body("Nicodemus", at, "NPC", "Attack");
        go.AddComponent<Probe>();
        NekodemusAI boss = go.AddComponent<NekodemusAI>();
        Character(boss, 4f, 8, Attack(1, "Attack", 1f, 1f));
        boss.deathCinematic = deathCinematic;
        boss.deathTimeScaleCurve = new AnimationCurve(new Keyframe(0f, 0.1f), new Keyframe(1f, 1f));
        GameObject actor = go.transform.GetChild(1).gameObject;
        SpellClips(actor.GetComponent<Animator>(), ("Projectile", 0.6f), ("Summon", 0.5f), ("Teleport", 0.4f), ("Spike", 0.5f), ("Channel", 0f));

        GameObject shield = Make("MagicShield", Vector3.zero, go.transform, "NPC");
        shield.AddComponent<MagicShield>();
        shield.SetActive(false);

        var projectile = actor.AddComponent<AIBehaviour_SpellProjectile>();
        projectile.spellAnimation = "Projectile";
        projectile.channelTime = 0.6f;
        projectile.castPoint = Make("CastPoint", new Vector3(0.5f, 0.2f, 0f), actor.transform).transform;
        projectile.damage = new Damage(1, 200f, Vector2.zero);
        projectile.missile = Resources.Load<GameObject>("Boss/SpellMissile");
        projectile.numMissiles = 3;
        projectile.angleDifference = 15f;

        var summonGems = actor.AddComponent<AIBehaviour_SummonSpell_RandomLocation>();
        summonGems.spellAnimation = "Summon";
        summonGems.channelTime = 0.5f;
        summonGems.summoned = ShadowGemPrefab();
        summonGems.locations = new Transform[gemSpots.Length];
        for (int i = 0; i < gemSpots.Length; i++) summonGems.locations[i] = BossPoint("GemSpot" + i, gemSpots[i]);

        var teleport = actor.AddComponent<AIBehaviour_TeleportSpell>();
        teleport.spellAnimation = "Teleport";
        teleport.channelTime = 0.4f;
        teleport.teleportationPoints = new Transform[teleportPoints.Length];
        for (int i = 0; i < teleportPoints.Length; i++) teleport.teleportationPoints[i] = BossPoint("TeleportPoint" + i, teleportPoints[i]);
        teleport.fromEffect = BossEffect("teleport_from");
        teleport.toEffect = BossEffect("teleport_to");
        teleport.precursorEffect = BossEffect("teleport_precursor");

        var spike = actor.AddComponent<AIBehaviour_SummonSpell_Underneath>();
        spike.spellAnimation = "Spike";
        spike.channelTime = 0.5f;
        spike.summoned = Resources.Load<GameObject>("Boss/ShadowSpike");
        spike.target = global::Player.main != null ? global::Player.main.transform : null;
        spike.lifespan = 1.5f;
        spike.maxDist = 10f;
        spike.precursorEffect = BossEffect("spike_precursor");

        var charge = go.AddComponent<AIBehaviour_Charge>();
        charge.animationBool = "Charging";
        charge.soundEffect = "alert";
        charge.speed = 9f;
        charge.duration = new Timer(1f);
        charge.postWait = new Timer(0.5f);
        charge.damage = new Damage(1, 300f, Vector2.zero);
        var channel = actor.AddComponent<AIBehaviour_StateTransitionSpell>();
        channel.spellAnimation = "Channel";
        channel.channelTime = 0.8f;
        channel.nextState = charge;

        var stage2 = go.AddComponent<NicoBehaviour_Stage2>();
        stage2.timeBetweenSpells = new Timer(1.2f);
        stage2.timeToTP = new Timer(4f);
        stage2.spellCastState = channel;
        stage2.vulnerableState = summonGems;
        stage2.teleportState = teleport;
        stage2.percentHealthCalc = new Limits { min = 0f, max = 0.5f };
        stage2.turretCountMin = 1;
        stage2.turretCountMax = 3;

        var enterStage2 = go.AddComponent<AIBehaviour_Multiple>();
        enterStage2.states = new CharacterState[] { stage2, spike };

        var stage1 = go.AddComponent<NicoBehaviour_Stage1>();
        stage1.timeBetweenSpells = new Timer(1.5f);
        stage1.timeToTP = new Timer(5f);
        stage1.healthPercentToNextStage = 0.5f;
        stage1.nextStage = enterStage2;
        stage1.spellCastState = projectile;
        stage1.vulnerableState = summonGems;
        stage1.teleportState = teleport;
        boss.defaultState = stage1;
        go.SetActive(true);
        return boss;
    }

    /// <summary>The boss room's shield power: a Nicodemus_Shield that switches the boss's MagicShield,
    /// and the shadow gems placed in the room, listed as its power sources. The room loads as one.</summary>
    public static List<GameObject> BossShield(NekodemusAI boss, params Vector3[] gems)
    {
        GameObject room = Make("BossRoom", Vector3.zero);
        Nicodemus_Shield shield = Make("ShieldPower", Vector3.zero, room.transform).AddComponent<Nicodemus_Shield>();
        shield.controlled = new[] { boss.GetComponentInChildren<MagicShield>(true).gameObject };
        var placed = new List<GameObject>();
        foreach (Vector3 at in gems) placed.Add(Object.Instantiate(ShadowGemPrefab(), at, Quaternion.identity, room.transform));
        shield.powerSources = new List<GameObject>(placed);
        room.SetActive(true);
        return placed;
    }

    /// <summary>The scene's death cinematic (the Cinematic base: enter, then leave cinematic mode).</summary>
    public static Cinematic DeathCinematic()
    {
        GameObject go = Make("BossDeathCinematic", Vector3.zero);
        Cinematic cinematic = go.AddComponent<Cinematic>();
        go.SetActive(true);
        return cinematic;
    }

    /// <summary>A lever that starts a camera shot: the camera moves to the shot, the gate opens, the
    /// camera returns; every entity stays frozen meanwhile.</summary>
    public static Controller_Cinematic CameraShot(Vector3 leverAt, Vector3 shotAt, GameObject gate)
    {
        GameObject shot = Make("ShotCamera", shotAt);
        shot.AddComponent<Camera>().orthographicSize = 4f;
        SceneCamera sceneCamera = shot.AddComponent<SceneCamera>();
        sceneCamera.transitionTime = 0.5f;
        sceneCamera.transitionCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        shot.SetActive(true);

        GameObject opener = Make("GateOpener", gate.transform.position);
        opener.AddComponent<IntObj_Enabler>().controlledObjects = new[] { new EnableObjects { affectedObject = gate, control = EnableObjects.ControlType.Disable } };
        opener.SetActive(true);

        GameObject go = Make("CameraShot", shotAt);
        Controller_Cinematic controller = go.AddComponent<Controller_Cinematic>();
        controller.controls = new[] { new Controller_Cinematic.CinematicControl { camera = sceneCamera, preWait = 0.5f,
            controlledObjects = new[] { new ControlledObject { controlledObject = opener } }, postWait = 0.5f } };
        controller.selfDestruct = true;
        go.SetActive(true);

        GameObject lever = Make("Lever", leverAt, null, "Interactables");
        Box(lever, 0.5f, 1f, true);
        IntObj_Controller control = lever.AddComponent<IntObj_Controller>();
        control.states = new[] { new InteractableObject_MultiState.InteractableObjectState { interactCooldown = 1f } };
        control.controlledObjects = new[] { new ControlledObject { controlledObject = go } };
        control.selfDestruct = true;
        lever.SetActive(true);
        return controller;
    }
}
