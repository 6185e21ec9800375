// The example host's world objects: plates, regions, gates, platforms, traps, spawners, audio,
// cameras and level builders, built in code as a scene and its prefabs would hold them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public static partial class Scene
{
    static AudioClip Clip(string name, float seconds = 0.1f) { return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false); }

    public static Sprite Art() { return Sprite.Create(new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f)); }

    static AnimationCurve Curve(float from, float to) { return new AnimationCurve(new Keyframe(0f, from), new Keyframe(1f, to)); }

    /// <summary>A trigger plate that presses when the player steps on it.</summary>
    public static PressurePlate PressurePlate(Vector3 at, params GameObject[] controlled)
    {
        GameObject go = Make("PressurePlate", at);
        Box(go, 1f, 0.4f, true);
        go.AddComponent<Animator>();
        PressurePlate plate = go.AddComponent<PressurePlate>();
        plate.controlledObjects = controlled;
        plate.collisionLayers = LayerMask.GetMask("Player");
        go.SetActive(true);
        return plate;
    }

    /// <summary>A solid platform travelling from its place to each point (T: MovingPlatform or a variant).</summary>
    public static T MovingPlatform<T>(Vector3 at, float speed, bool startsOn, params Vector3[] points) where T : MovingPlatform
    {
        GameObject go = Make("MovingPlatform", at, null, "Ground");
        Box(go, 2f, 0.4f);
        var travel = new List<Transform>();
        foreach (Vector3 p in points)
        {
            GameObject point = Make("TravelPoint", p);
            point.SetActive(true);
            travel.Add(point.transform);
        }
        T platform = go.AddComponent<T>();
        platform.speed = speed;
        platform.startsOn = startsOn;
        platform.travelPoints = travel;
        platform.pauseTime = new Timer(0f);
        if (platform is MovingPlatform_Resets) platform.Set("resetSpeed", speed * 2f);
        go.SetActive(true);
        return platform;
    }

    /// <summary>A sticky surface on top of a body: a trigger that carries the player along.</summary>
    public static StickySurface Sticky(GameObject body, float width)
    {
        GameObject go = Make("StickySurface", new Vector3(0f, 0.35f, 0f), body.transform, "Ground");
        Box(go, width, 0.3f, true);
        StickySurface sticky = go.AddComponent<StickySurface>();
        sticky.collisionLayers = LayerMask.GetMask("Player");
        return sticky;
    }

    public static Portcullis Portcullis(Vector3 at)
    {
        GameObject go = Make("Portcullis", at, null, "Ground");
        Box(go, 0.4f, 3f);
        go.AddComponent<Animator>();
        Portcullis gate = go.AddComponent<Portcullis>();
        gate.openSound = go.AddComponent<AudioSource>();
        gate.openSound.clip = Clip("gate_open");
        gate.closeSound = go.AddComponent<AudioSource>();
        gate.closeSound.clip = Clip("gate_close");
        go.SetActive(true);
        return gate;
    }

    /// <summary>A zone the player walks into that calls one named function on a target (and another on leaving).</summary>
    public static TriggerRegion Region(Vector3 at, float w, float h, TriggerRegion.TriggerType type, GameObject target, string on, string off = null)
    {
        GameObject go = Make("TriggerRegion", at);
        Box(go, w, h, true);
        TriggerRegion region = go.AddComponent<TriggerRegion>();
        region.triggerType = type;
        region.collisionLayers = LayerMask.GetMask("Player");
        region.triggeredObjects = new[] { new TriggeredObject {
            triggeredObject = target,
            calledFunctionOn = new[] { new CalledFunction { calledFunction = on, requiredScriptType = "" } },
            calledFunctionOff = off == null ? new CalledFunction[0] : new[] { new CalledFunction { calledFunction = off, requiredScriptType = "" } } } };
        go.SetActive(true);
        return region;
    }

    /// <summary>A heavy block hanging at its place, dropping to fallPoint when a region tells it a victim is near.</summary>
    public static CrushingTrap CrushingTrap(Vector3 at, Vector3 fallPoint)
    {
        GameObject go = Make("CrushingTrap", at, null, "Ground");
        Box(go, 2f, 1f);
        go.AddComponent<AudioSource>().clip = Clip("thud");
        CrushingTrap trap = go.AddComponent<CrushingTrap>();
        trap.collisionLayers = LayerMask.GetMask("Player", "NPC");
        trap.fallingSpeed = 10f;
        trap.risingSpeed = 2f;
        GameObject point = Make("FallPoint", fallPoint);
        point.SetActive(true);
        trap.fallPoint = point.transform;
        go.SetActive(true);
        return trap;
    }

    /// <summary>A fire jet: on for active seconds, off for cooldown seconds, hurting what stands in it.</summary>
    public static FireTrap FireTrap(Vector3 at, int damage, float active, float cooldown)
    {
        GameObject go = Make("FireTrap", at);
        Box(go, 1f, 2f, true);
        Make("Flames", Vector3.zero, go.transform).AddComponent<ParticleSystem>();
        go.AddComponent<AudioSource>().clip = Clip("fire", 1f);
        FireTrap trap = go.AddComponent<FireTrap>();
        trap.isEnabled = true;
        trap.damage = new Damage(damage, 0f, Vector2.zero);
        trap.startDelay = new Timer(0f);
        trap.activeDuration = new Timer(active);
        trap.cooldown = new Timer(cooldown);
        trap.layerMask = LayerMask.GetMask("Player");
        go.SetActive(true);
        trap.awaken();
        return trap;
    }

    public static Trap_DangerousForcefield Forcefield(Vector3 at, params float[] phases)
    {
        GameObject go = Make("Forcefield", at);
        go.AddComponent<Animator>();
        var field = go.AddComponent<Trap_DangerousForcefield>();
        field.isEnabled = true;
        field.timers = System.Array.ConvertAll(phases, t => new Timer(t));
        field.offset = new Timer(0f);
        field.onStateAnimation = "On";
        field.offStateAnimation = "Off";
        go.SetActive(true);
        return field;
    }

    public static Trap_Proximity ProximityTrap(Vector3 at)
    {
        GameObject go = Make("ProximityTrap", at);
        Box(go, 3f, 2f, true);
        go.AddComponent<Animator>();
        var trap = go.AddComponent<Trap_Proximity>();
        trap.collisionLayers = new List<string> { "Player" };
        go.SetActive(true);
        return trap;
    }

    /// <summary>A wall of tiles that fades away, nearest tile first, when touched.</summary>
    public static DisappearingWall DisappearingWall(Vector3 at, int tiles)
    {
        GameObject go = Make("DisappearingWall", at, null, "Ground");
        Box(go, 1f, tiles, true, 0f, (tiles - 1) / 2f);
        for (int i = 0; i < tiles; i++)
            Make("Tile" + i, new Vector3(0f, i, 0f), go.transform).AddComponent<SpriteRenderer>().sprite = Art();
        DisappearingWall wall = go.AddComponent<DisappearingWall>();
        wall.disappearTime = 0.5f;
        wall.poofEffect = Resources.Load<GameObject>("Effects/Effect");
        go.SetActive(true);
        return wall;
    }

    /// <summary>A plain prop prefab (what spawners and dispensers make).</summary>
    public static GameObject Crate() { return Resources.Load<GameObject>("World/Crate"); }

    public static T Spawner<T>(Vector3 at, GameObject prefab, bool onAwake) where T : Spawner
    {
        GameObject go = Make("Spawner", at);
        T spawner = go.AddComponent<T>();
        spawner.spawnedPrefabs = new[] { new SpawnedPrefab { name = "crate", prefab = prefab } };
        spawner.spawnOnAwake = onAwake;
        if (spawner is TimedSpawner timed) timed.interval = new Timer(1f);
        go.SetActive(true);
        return spawner;
    }

    public static Dispenser Dispenser(Vector3 at, GameObject prefab, int maxWorld)
    {
        GameObject go = Make("Dispenser", at);
        Dispenser dispenser = go.AddComponent<Dispenser>();
        dispenser.objectType = prefab;
        dispenser.birthLocation = go.transform;
        dispenser.maxWorld = maxWorld;
        go.SetActive(true);
        return dispenser;
    }

    /// <summary>A character's purse: the coins it bursts into when it dies.</summary>
    public static SpawnItems_Character Purse(Component owner, int gold)
    {
        GameObject go = Make("Purse", Vector3.zero, owner.transform);
        go.SetActive(false);
        var purse = go.AddComponent<SpawnItems_Character>();
        purse.goldValue = gold;
        purse.interval = 0.05f;
        purse.birthEffect_angleLimits = new Limits(90f, 90f);
        go.SetActive(true);
        return purse;
    }

    /// <summary>A falling rock whose impacts spawn dust and hurt what it lands on.</summary>
    public static CollisionEffects Rock(Vector3 at, int damage)
    {
        GameObject go = Make("Rock", at, null, "PhysicsObject");
        go.AddComponent<Rigidbody2D>();
        Box(go, 0.5f, 0.5f);
        var effects = go.AddComponent<CollisionEffects>();
        effects.collisionInteractions = new[] { new CollisionEffects.CollisionInteraction {
            name = "impact", collisionLayers = LayerMask.GetMask("Ground", "Player", "NPC"),
            materialRequirements = new CollisionEffects.MaterialRequirement[0], relativeVelocityLimits = new Limits(1f, 100f),
            spawnedPrefabs = new[] { new SpawnedPrefab { name = "dust", prefab = Resources.Load<GameObject>("Effects/Effect"), lifeTime = 1f } },
            damageDealt = damage, stickyCollision = new CollisionEffects.StickyCollision() } };
        go.SetActive(true);
        return effects;
    }

    /// <summary>A sound kit with one loud sound that spawns AI noise (offset from its holder).</summary>
    public static SoundKit Noisemaker(Vector3 at, float alertRadius, Vector3 offset)
    {
        GameObject go = Make("Noisemaker", at);
        var kit = go.AddComponent<SoundKit>();
        kit.Set("library", new[] { new SoundEffect { name = "crash", soundEffectClips = new[] { Clip("crash") }, alertRadius = alertRadius, offset = offset } });
        go.SetActive(true);
        return kit;
    }

    /// <summary>The level's music: a controller of its own mixer group, one looping source per track; the first plays on awake.</summary>
    public static MusicController Music(params string[] tracks)
    {
        GameObject go = Make("Music", Vector3.zero);
        var list = new MusicController.Music[tracks.Length];
        for (int i = 0; i < tracks.Length; i++)
        {
            AudioSource source = Make("Track " + tracks[i], Vector3.zero, go.transform).AddComponent<AudioSource>();
            source.clip = Clip(tracks[i], 60f);
            source.loop = true;
            source.playOnAwake = i == 0;
            list[i] = new MusicController.Music { name = tracks[i], source = source, fadeInTime = 1f, fadeOutTime = 1f };
        }
        MusicController music = go.AddComponent<MusicController>();
        music.musicMixer = new AudioMixerGroup(new AudioMixer("Music"), "Music");
        music.sceneMusic = list;
        go.SetActive(true);
        return music;
    }

    /// <summary>A scene camera framing a room (or following the player: freeCam), taken over when the player
    /// walks into its trigger.</summary>
    public static SceneCamera SceneCamera(Vector3 at, float size, float w, float h, bool freeCam = false)
    {
        GameObject go = Make("SceneCamera", at);
        Box(go, w, h, true);
        go.AddComponent<Camera>().orthographicSize = size;
        SceneCamera cam = go.AddComponent<SceneCamera>();
        cam.freeCam = freeCam;
        cam.transitionTime = 0.5f;
        cam.transitionCurve = Curve(0f, 1f);
        go.SetActive(true);
        return cam;
    }

    /// <summary>A camera controller with the black-bar camera it turns on when the screen is narrower than 16:10.</summary>
    public static CameraController LetterboxedCamera()
    {
        GameObject go = Make("Letterboxed Camera", new Vector3(0f, 2f, -10f));
        go.AddComponent<Camera>().orthographic = true;
        Camera bars = Make("Black Bars", Vector3.zero, go.transform).AddComponent<Camera>();
        bars.enabled = false;
        CameraController controller = go.AddComponent<CameraController>().Set("blackBars", bars);
        go.SetActive(true);
        return controller;
    }

    /// <summary>A sign that can be pinned in front of the camera and put back (AttachToCamera).</summary>
    public static AttachToCamera CameraSign(Vector3 at)
    {
        GameObject go = Make("CameraSign", at);
        GameObject sign = Make("Sign", Vector3.zero, go.transform);
        sign.AddComponent<SpriteRenderer>();
        AttachToCamera attach = go.AddComponent<AttachToCamera>();
        attach.child = sign.transform;
        go.SetActive(true);
        return attach;
    }

    /// <summary>A torch whose crackle swells over the clip and replays when its sparks hit something.</summary>
    public static AudioSource Torch(Vector3 at)
    {
        GameObject go = Make("Torch", at);
        AudioSource crackle = go.AddComponent<AudioSource>();
        crackle.clip = Clip("crackle", 1f);
        crackle.volume = 0.8f;
        var effector = go.AddComponent<AudioEffector>();
        effector.targetAudio = crackle;
        effector.soundcurve = Curve(0f, 1f);
        go.AddComponent<ParticleCollisionSound>().soundEffect = crackle;
        go.SetActive(true);
        return crackle;
    }

    /// <summary>A decoration that turns (Rotator and spinner, 90 degrees a second together), shifts from red
    /// to blue once over a second, and bursts into four sprite particles when it appears.</summary>
    public static GameObject Decoration(Vector3 at)
    {
        GameObject go = Make("Decoration", at);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Rotator>().rotationSpeed = 45f;
        go.AddComponent<spinner>().speed = 45f;
        GradientColor gradient = go.AddComponent<GradientColor>();
        gradient.numberOfCycles = 1;
        gradient.cycleTime = new Limits(1f, 1f);
        gradient.colorOverCycle = new Gradient();
        gradient.colorOverCycle.SetKeys(new[] { new GradientColorKey(new Color(1f, 0f, 0f), 0f), new GradientColorKey(new Color(0f, 0f, 1f), 1f) }, new[] { new GradientAlphaKey(1f, 0f) });
        var burst = go.AddComponent<Spritesplosion>();
        burst.numberOfParticles = 4;
        burst.particleRenderer.particleSprites = new[] { Art() };
        burst.collision.collisionLayer = "PhysicsObject";
        burst.collision.colliderScale = 1f;
        burst.lifespan = new Limits(0.5f, 0.5f);
        burst.explosionForce = new Limits(100f, 100f);
        burst.particleScale = new Limits(0.2f, 0.2f);
        burst.spawnRadius = new Limits(0.5f, 0.5f);
        go.SetActive(true);
        return go;
    }

    public static ScreenFlashArea ScreenFlash(Vector3 at, Color color, float range)
    {
        GameObject go = Make("ScreenFlash", at);
        ScreenFlashArea flash = go.AddComponent<ScreenFlashArea>();
        flash.flashColor = color;
        flash.fadeTime = 0.5f;
        flash.range = range;
        flash.delay = new Timer(0.1f);
        go.SetActive(true);
        return flash;
    }

    /// <summary>Floating text that rises one unit over its life and fades out.</summary>
    public static FloatingTextSettings RisingText(string text, float duration)
    {
        var fade = new Gradient();
        fade.SetKeys(new[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) },
            new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(0f, 1f) });
        var blank = (FloatingTextSettings)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(FloatingTextSettings));
        return new FloatingTextSettings(blank) {
            defaultText = text, duration = duration, startingScale = new Vector2(1f, 1f), color = fade,
            sizeOverLifetime = new Vector2Curve { x = Curve(1f, 1f), y = Curve(1f, 1f) },
            movementOverLifetime = new Vector2Curve { x = Curve(0f, 0f), y = Curve(0f, 1f) },
            zRotationOverLifetime = Curve(0f, 0f) };
    }

    public static PushableObject PushableBox(Vector3 at)
    {
        GameObject go = Make("PushableBox", at, null, "PhysicsObject");
        var body = go.AddComponent<Rigidbody2D>();
        body.constraints = RigidbodyConstraints2D.FreezeRotation;
        body.drag = 10f;
        Box(go, 1f, 1f);
        PushableObject box = go.AddComponent<PushableObject>();
        go.SetActive(true);
        return box;
    }

    /// <summary>A thin platform the player jumps up through: a solid top and a trigger under it.</summary>
    public static OneWayCollision OneWayPlatform(Vector3 at, float width)
    {
        GameObject go = Make("OneWayPlatform", at, null, "Ground");
        Box(go, width, 0.2f);
        Box(go, width, 1.6f, true, 0f, -0.9f);
        OneWayCollision oneWay = go.AddComponent<OneWayCollision>();
        go.SetActive(true);
        return oneWay;
    }

    /// <summary>A sprite scaled to w x h units that a tiling script cuts into tiles (T: SpriteTiling or Tiles).</summary>
    public static T Tiled<T>(Vector3 at, float w, float h) where T : Component
    {
        GameObject go = Make("Tiled", at, null, "Ground");
        go.transform.localScale = new Vector3(w, h, 1f);
        go.AddComponent<SpriteRenderer>().sprite = Art();
        T tiling = go.AddComponent<T>();
        go.SetActive(true);
        return tiling;
    }

    /// <summary>A conveyor belt length units long: its first child is the designer's placeholder link.</summary>
    public static ConveyorBelt_Tiling Conveyor(Vector3 at, float length, float speedScale)
    {
        GameObject go = Make("Conveyor", at, null, "Ground");
        go.transform.localScale = new Vector3(length, 1f, 1f);
        Make("Placeholder", new Vector3(0.5f, 0f, 0f), go.transform);
        Make("FirstLink", new Vector3(0.5f, 0f, 0f), go.transform);
        go.AddComponent<SurfaceEffector2D>().speed = 2f;
        ConveyorBelt_Tiling belt = go.AddComponent<ConveyorBelt_Tiling>();
        belt.beltLink = Resources.Load<GameObject>("World/BeltLink");
        belt.speedScale = speedScale;
        go.SetActive(true);
        return belt;
    }

    /// <summary>A hanging chain from an anchored base link down to an end weight, length units below.</summary>
    public static Chain Chain(Vector3 at, float length)
    {
        GameObject go = Make("Chain", at);
        GameObject baseLink = Make("BaseLink", Vector3.zero, go.transform);
        baseLink.AddComponent<Rigidbody2D>().isKinematic = true;
        baseLink.AddComponent<HingeJoint2D>();
        baseLink.AddComponent<SpriteRenderer>();
        GameObject end = Make("EndLink", new Vector3(0f, -length, 0f), go.transform);
        end.AddComponent<Rigidbody2D>();
        end.AddComponent<HingeJoint2D>();
        end.AddComponent<SpriteRenderer>();
        Chain chain = go.AddComponent<Chain>();
        chain.baseLink = baseLink.transform;
        chain.endLink = end.transform;
        chain.linkDistance = 0.5f;
        chain.hingeJointConnectorDist = 0.5f;
        chain.linkSprites = new[] { Art(), Art() };
        go.SetActive(true);
        return chain;
    }

    /// <summary>A box the player clicks to recolour and drags to move; it is kept in the save.</summary>
    public static SetColor ColourBox(Vector3 at, string id)
    {
        GameObject go = Make("ColourBox", at);
        Box(go, 1f, 1f, true);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<SaveableGameObject>().Set("uniqueID", id).Set("loadComponents", true).Set("loadTransform", true);
        SetColor box = go.AddComponent<SetColor>();
        go.SetActive(true);
        return box;
    }
}
