/*
 * Tests level objects in a loaded scene, one behaviour per test. Each test builds a level through
 * Load, which adds the standard level pieces and a player at (0, 1) before the test's own objects,
 * then runs 0.3 s of simulated time. Tests move the player by holding the horizontal axis
 * (WalkUntil) or tapping keys (Press), advance time with Host frames, and check positions,
 * animator flags, counts of PhysicsObject colliders from Count, and private fields read by
 * reflection. Tests never run in parallel, because input and host state are static and shared.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class WorldTests
{
    /// <summary>
    /// Assigned inside Load's build callback, so it is valid only after Load returns; xUnit makes a
    /// new class instance per test, so it never carries over between tests.
    /// </summary>
    Player player;

    /// <summary>
    /// The level pieces are built before the test's own build callback, so the test's objects can
    /// rely on the managers and the player already existing; the 0.3 s afterwards lets physics
    /// settle before any assertion.
    /// </summary>
    void Load(System.Action build)
    {
        World.Load(() => { World.Level(); player = Scene.Player(new Vector3(0f, 1f, 0f)); build(); });
        Host.Seconds(0.3f);
    }

    /// <summary>Holds the stick until the condition holds (or max seconds pass), then lets go.</summary>
    static void WalkUntil(float axis, System.Func<bool> done, float max = 3f)
    {
        Input.SetAxis("Horizontal", axis);
        // The condition is checked before each frame, so one that already holds costs no frames;
        // otherwise frames of Host.FrameTime are stepped until max seconds of simulated time pass.
        // Reaching max does not fail, so callers assert afterwards.
        for (float t = 0f; t < max && !done(); t += Host.FrameTime) Host.Frame();
        // Releasing the axis stops the player once the condition holds, so later assertions see
        // where the walk ended, not continued motion.
        Input.SetAxis("Horizontal", 0f);
    }

    static void Press(KeyCode key)
    {
        // The key is down for exactly one frame, so a script that checks for a press sees it once.
        Input.SetKey(key, true);
        Host.Frame();
        Input.SetKey(key, false);
    }

    static int Count(Vector2 at, float radius, string layer)
    {
        // A cast of zero distance acts as an overlap test: the result is the number of colliders
        // on the named layer that touch the circle.
        return Physics2D.CircleCastAll(at, radius, Vector2.zero, 0f, LayerMask.GetMask(layer)).Length;
    }

    /// <summary>A sprite of local scale 2 with a tiling script that is not awake yet, so its locks can be set first.</summary>
    static T Unawake<T>(Vector3 at) where T : Component
    {
        GameObject go = Scene.Make("Locked", at, null, "Ground");
        // Scale 2 is what the locks later override: the tiling test expects lossyScale to end at
        // the lock value, 2.5 or 3, not 2.
        go.transform.localScale = new Vector3(2f, 2f, 1f);
        go.AddComponent<SpriteRenderer>().sprite = Scene.Art();
        return go.AddComponent<T>();
    }

    static Color Overlay()
    {
        // The flash overlay is reached through UIColorOverlay's private static main field and then
        // its private overlay Image, so the test can read the flash alpha.
        object main = typeof(UIColorOverlay).GetField("main", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        return main.Get<UnityEngine.UI.Image>("overlay").color;
    }

    [Fact] // W1, W2, W3
    public void PlatesAndRegionsDriveWhatTheyControl()
    {
        MovingPlatform platform = null;
        PressurePlate plate = null;
        Portcullis gate = null;
        Load(() =>
        {
            platform = Scene.MovingPlatform<MovingPlatform>(new Vector3(6f, 3f, 0f), 2f, false, new Vector3(10f, 3f, 0f));
            plate = Scene.PressurePlate(new Vector3(2f, 0.2f, 0f), platform.gameObject);
            gate = Scene.Portcullis(new Vector3(-7f, 1.5f, 0f));
            Scene.Region(new Vector3(-3f, 1f, 0f), 1f, 2f, TriggerRegion.TriggerType.Toggle, gate.gameObject, "OpenGate", "CloseGate");
            Spawner spawner = Scene.Spawner<Spawner>(new Vector3(-12f, 3f, 0f), Scene.Crate(), false);
            Scene.Region(new Vector3(-1.5f, 1f, 0f), 1f, 2f, TriggerRegion.TriggerType.OneShot, spawner.gameObject, "controlOn");
        });
        Animator pressed = plate.GetComponent<Animator>();
        // Walking right from x = 0 reaches the plate at x = 2; once it is down, the platform must
        // be moving from x = 6 toward 10, so 0.5 s later it is past 6.5.
        WalkUntil(1f, () => pressed.GetBool("isDown"));
        Host.Seconds(0.5f);
        Assert.True(pressed.GetBool("isDown"));
        Assert.True(platform.transform.position.x > 6.5f);
        // Walking on past the plate releases it; the platform must then hold still, checked by
        // comparing its x across 0.3 s.
        WalkUntil(1f, () => !pressed.GetBool("isDown"));
        float stopped = platform.transform.position.x;
        Host.Seconds(0.3f);
        Assert.Equal(stopped, platform.transform.position.x);

        // Turning left crosses the one-shot region at x = -1.5, which sends controlOn to the
        // spawner, and then the toggle region at x = -3, which opens the gate. The 4 s limit
        // allows for the longer walk back from beyond the plate.
        WalkUntil(-1f, () => gate.isOpen, 4f);
        Assert.True(gate.GetComponent<Animator>().GetBool("open"));
        // Walking on through the toggle region closes the gate again; the x < -3 check confirms
        // the player really passed it and the walk did not just time out. The spawner must have
        // dropped exactly one crate near x = -12.
        WalkUntil(-1f, () => !gate.isOpen);
        Assert.True(player.transform.position.x < -3f);
        Assert.Equal(1, Count(new Vector2(-12f, 1f), 3f, "PhysicsObject"));
        World.NoErrors();
    }

    [Fact] // W4
    public void AnElevatorStopsAtEachNodeAndGoesOnWhenCalled()
    {
        MovingPlatform_Elevator elevator = null;
        MovingPlatform_Resets resets = null;
        Load(() =>
        {
            elevator = Scene.MovingPlatform<MovingPlatform_Elevator>(new Vector3(5f, 2f, 0f), 5f, true, new Vector3(5f, 4f, 0f));
            resets = Scene.MovingPlatform<MovingPlatform_Resets>(new Vector3(-5f, 2f, 0f), 4f, false, new Vector3(-5f, 4f, 0f), new Vector3(-5f, 6f, 0f));
        });
        // The elevator starts at y = 2 with its next node at y = 4; after a second it has arrived
        // and stays there, hence the exact match to three decimals.
        Host.Seconds(1f);
        Assert.Equal(4f, elevator.transform.position.y, 3);
        // Called again, it goes on to its other node, which with these two nodes is the start
        // height y = 2.
        elevator.controlOn();
        Host.Seconds(1f);
        Assert.Equal(2f, elevator.transform.position.y, 3);

        // The resetting platform runs through both nodes to y = 6 within 1.5 s, and controlOff
        // brings it back to its start at y = 2.
        resets.controlOn();
        Host.Seconds(1.5f);
        Assert.Equal(6f, resets.transform.position.y, 3);
        resets.controlOff();
        Host.Seconds(1f);
        Assert.Equal(2f, resets.transform.position.y, 3);
        World.NoErrors();
    }

    [Fact] // W5
    public void AStickySurfaceCarriesThePlayerByItsOwnMoveEvenWithSeveralStepsAFrame()
    {
        MovingPlatform platform = null;
        Load(() =>
        {
            platform = Scene.MovingPlatform<MovingPlatform>(new Vector3(0f, 0.2f, 0f), 1f, true, new Vector3(10f, 0.2f, 0f));
            Scene.Sticky(platform.gameObject, 2f);
        });
        float platformStart = platform.transform.position.x, playerStart = player.transform.position.x;
        // Frames of 0.1 s each, so that one frame spans several steps as the test name requires;
        // the player must still move exactly as far as the platform does.
        for (int i = 0; i < 10; i++) Host.Frame(0.1f);
        float moved = platform.transform.position.x - platformStart;
        // Requiring real movement keeps the equality below from passing as 0 = 0.
        Assert.True(moved > 0.5f);
        Assert.Equal(moved, player.transform.position.x - playerStart, 1);
    }

    [Fact] // W6
    public void ACrushingTrapFallsOnWhatIsUnderItAndRisesAgain()
    {
        CrushingTrap trap = null;
        GuardAI guard = null;
        Load(() =>
        {
            trap = Scene.CrushingTrap(new Vector3(6f, 4f, 0f), new Vector3(6f, 0.5f, 1f));
            // A short rise delay keeps the test brief: after proximity is cleared, the trap must
            // be back at y = 4 within 2.5 s.
            trap.riseDelay = 0.3f;
            Scene.Region(new Vector3(3f, 1f, 0f), 1f, 2f, TriggerRegion.TriggerType.OneShot, trap.gameObject, "setVictimProximityTrue");
            guard = Scene.Guard(new Vector3(6f, 1f, 0f), new Vector3(6f, 1f, 0f));
        });
        // Walking right crosses the one-shot region at x = 3, which tells the trap a victim is
        // near; the walk stops as soon as the trap drops below y = 4.
        WalkUntil(1f, () => trap.transform.position.y < 4f);
        Host.Seconds(0.4f);
        // The guard standing under the trap at x = 6 must be dead, and the trap's sound playing.
        Assert.True(guard.IsDead);
        Assert.True(trap.GetComponent<AudioSource>().isPlaying);
        // Clearing proximity is what lets the trap rise again.
        trap.setVictimProximityFalse();
        Host.Seconds(2.5f);
        Assert.Equal(4f, trap.transform.position.y, 3);
    }

    [Fact] // W7, W8
    public void TrapsCycleAndHurtWhatIsInside()
    {
        FireTrap fire = null;
        Trap_DangerousForcefield field = null;
        Trap_Proximity proximity = null;
        Load(() =>
        {
            fire = Scene.FireTrap(new Vector3(0f, 1f, 0f), 1, 0.3f, 10f);
            field = Scene.Forcefield(new Vector3(10f, 1f, 0f), 0.5f, 0.25f);
            proximity = Scene.ProximityTrap(new Vector3(-4f, 1f, 0f));
        });
        // The fire trap sits on the player's spawn at x = 0, so it has already cost health during
        // Load's 0.3 s.
        Assert.True(player.Health < 3);
        // Another 0.3 s later its collider is off, and unchanged health over the next 0.6 s shows
        // it does not hurt while off.
        Host.Seconds(0.3f);
        Assert.False(fire.GetComponent<Collider2D>().enabled);
        int health = player.Health;
        Host.Seconds(0.6f);
        Assert.Equal(health, player.Health);

        int on = 0;
        // The private state flag must be on in 55 to 65 of 90 frames, about two thirds of the
        // time.
        for (int i = 0; i < 90; i++) { Host.Frame(); if (field.Get<bool>("state")) on++; }
        Assert.InRange(on, 55, 65);

        Animator near = proximity.GetComponent<Animator>();
        // Walking left toward the trap at x = -4 sets its active flag; walking on until it clears
        // checks that it turns off again, and the x < -4 check confirms the player passed it.
        WalkUntil(-1f, () => near.GetBool("active"));
        WalkUntil(-1f, () => !near.GetBool("active"));
        Assert.True(player.transform.position.x < -4f);
    }

    [Fact] // W9
    public void ADisappearingWallFadesWhenTouched()
    {
        DisappearingWall wall = null;
        Load(() => wall = Scene.DisappearingWall(new Vector3(2f, 0.5f, 0f), 4));
        // The fourth of the wall's 4 pieces, taken before any is removed.
        SpriteRenderer top = wall.transform.GetChild(3).GetComponent<SpriteRenderer>();
        // The walk stops when the first piece is gone; at that moment the top piece must still be
        // fully opaque.
        WalkUntil(1f, () => wall.transform.childCount < 4);
        Assert.Equal(1f, top.color.a);
        Host.Seconds(0.6f);
        // Unity's overloaded == reports destroyed objects as null, so this checks the whole wall
        // was destroyed within 0.6 s.
        Assert.True(wall == null);
        World.NoErrors();
    }

    [Fact] // W10
    public void SpawnersDispensersAndTimedLife()
    {
        TimedSpawner timed = null;
        Dispenser dispenser = null;
        Load(() =>
        {
            // Created with the flag true, this spawner drops one crate during Load, found below it
            // near x = -10.
            Scene.Spawner<Spawner>(new Vector3(-10f, 3f, 0f), Scene.Crate(), true);
            timed = Scene.Spawner<TimedSpawner>(new Vector3(10f, 3f, 0f), Scene.Crate(), false);
            // Disabled so it spawns nothing until controlOn; 2.5 s after that, three crates must
            // lie below it.
            timed.isEnabled = false;
            dispenser = Scene.Dispenser(new Vector3(20f, 3f, 0f), Scene.Crate(), 2);
        });
        Assert.Equal(1, Count(new Vector2(-10f, 1f), 3f, "PhysicsObject"));
        timed.controlOn();
        Host.Seconds(2.5f);
        Assert.Equal(3, Count(new Vector2(10f, 1f), 3f, "PhysicsObject"));
        // Three requests to a dispenser built with 2 yield only two crates, so the third request
        // is ignored.
        for (int i = 0; i < 3; i++) { dispenser.controlOn(); Host.Frame(); }
        Assert.Equal(2, Count(new Vector2(20f, 1f), 3f, "PhysicsObject"));

        Collider2D crate = Physics2D.CircleCast(new Vector2(-10f, 1f), 3f, Vector2.zero, 0f, LayerMask.GetMask("PhysicsObject")).collider;
        // A 0.5 s lifespan must destroy the crate within the next 0.6 s; destroyed objects compare
        // equal to null.
        crate.gameObject.AddComponent<TimedLife>().lifeSpan = 0.5f;
        Host.Seconds(0.6f);
        Assert.True(crate == null);
        World.NoErrors();
    }

    [Fact] // W11
    public void AGuardsPurseBurstsIntoCoinsThePlayerPicksUp()
    {
        GuardAI guard = null;
        Load(() =>
        {
            guard = Scene.Guard(new Vector3(4f, 1f, 0f), new Vector3(4f, 1f, 0f));
            Scene.Purse(guard, 60);
            Scene.Make("Inventory", Vector3.zero).AddComponent<PlayerInventory>().gameObject.SetActive(true);
        });
        // The purse's 60 gold counts toward the level total as soon as the level loads.
        Assert.Equal(60, LevelManager.current.levelGold);
        // After the hit, 1.5 s gives the coins time to burst out; walking right then collects them
        // until the inventory holds all 60, which must also count as gold found.
        guard.takeDamage(new Damage(10, 0f, Vector2.zero), player.gameObject);
        Host.Seconds(1.5f);
        WalkUntil(1f, () => PlayerInventory.master.Gold == 60, 4f);
        Assert.Equal(60, PlayerInventory.master.Gold);
        Assert.Equal(60, LevelManager.current.goldFound);
        World.NoErrors();
    }

    [Fact] // W12: a crate takes the rock's durability damage, not its damage to characters
    public void ARockHurtsWhatItFallsOnFastEnough()
    {
        GuardAI guard = null;
        Destructible crate = null;
        Load(() =>
        {
            guard = Scene.Guard(new Vector3(4f, 1f, 0f), new Vector3(4f, 1f, 0f));
            guard.Set("enGarde", true);
            Scene.Rock(new Vector3(4f, 6f, 0f), 1);
            // The rock from y = 6 lands on the guard fast enough to cut its health to 2, while the
            // one starting at y = 1.87 near the player falls too little to hurt, so the player
            // keeps 3.
            Scene.Rock(new Vector3(0f, 1.87f, 0f), 1);
            crate = Scene.Destructible<Destructible>("Crate", new Vector3(8f, 0.5f, 0f), 2);
            // This rock deals 0 to characters, but its first interaction now targets the
            // PhysicsObject layer with 2 durability damage, so the crate built with 2 is
            // deactivated.
            CollisionEffects.CollisionInteraction impact = Scene.Rock(new Vector3(8f, 6f, 0f), 0).collisionInteractions[0];
            impact.collisionLayers = LayerMask.GetMask("PhysicsObject");
            impact.durabilityDamageDealt = 2;
        });
        Host.Seconds(1f);
        Assert.Equal(2, guard.Health);
        Assert.Equal(3, player.Health);
        Assert.False(crate.gameObject.activeSelf);
    }

    [Fact] // W13
    public void ALoudSoundAlertsGuardsAroundWhereItIsHeard()
    {
        GuardAI near = null, far = null;
        SoundKit kit = null;
        Load(() =>
        {
            kit = Scene.Noisemaker(new Vector3(10f, 1f, 0f), 1.5f, new Vector3(3f, 0f, 0f));
            near = Scene.Guard(new Vector3(13f, 1f, 0f), new Vector3(13f, 1f, 0f));
            far = Scene.Guard(new Vector3(16f, 1f, 0f), new Vector3(16f, 1f, 0f));
        });
        // The sound plays at the kit's position plus its (3, 0, 0) offset, so the source is at x =
        // 13 and routed to the SFX mixer.
        AudioSource source = kit.Play("crash");
        Assert.True(source.isPlaying);
        Assert.Same(SFX_Controller.master.SFX_mixer, source.outputAudioMixerGroup);
        Assert.Equal(13f, source.transform.position.x);
        Host.Frames(2);
        // Within two frames the guard at x = 13 has a positive alert level, while the one 3 units
        // farther, at x = 16, stays at 0.
        Assert.True(near.Get<float>("alertLevel") > 0f);
        Assert.Equal(0f, far.Get<float>("alertLevel"));
        Host.Seconds(0.3f);
        // The one-shot source is destroyed within 0.3 s.
        Assert.True(source == null);

        AudioSource crackle = Scene.Torch(Vector3.zero);
        // A particle hit starts the torch's crackle, whose volume is between 0.35 and 0.45 after
        // 0.5 s.
        crackle.SendMessage("OnParticleCollision", kit.gameObject);
        Host.Seconds(0.5f);
        Assert.True(crackle.isPlaying);
        Assert.InRange(crackle.volume, 0.35f, 0.45f);
        World.NoErrors();
    }

    [Fact] // W14, W15
    public void MusicFadesBetweenTracksAndItsVolumeAndMuteAreKept()
    {
        MusicController music = null;
        // Music is built before the level pieces, unlike Load.
        World.Load(() => { music = Scene.Music("calm", "chase"); World.Level(); });
        MusicController.Play("calm");
        Host.Seconds(1.2f);
        AudioSource calm = music.sceneMusic[0].source, chase = music.sceneMusic[1].source;
        Assert.True(calm.isPlaying);
        Assert.Equal(1f, calm.volume);
        MusicController.Play("chase");
        // Half a second into the crossfade, calm is below full and chase partway up; 0.7 s later
        // calm has stopped and chase is the current track.
        Host.Seconds(0.5f);
        Assert.True(calm.volume < 1f);
        Assert.InRange(chase.volume, 0.3f, 0.7f);
        Host.Seconds(0.7f);
        Assert.False(calm.isPlaying);
        Assert.Same(MusicController.Playing, music.sceneMusic[1]);

        music.setVolume(0.5f);
        music.saveVolume();
        // Reloading scene 0 must not lose the saved 0.5 volume.
        SceneManager.LoadScene(0);
        Host.Frames(2);
        Assert.Equal(0.5f, MusicController.master.getVolume(), 2);
        // Muting must survive a reload, holding the mixer parameter at VOLUME_MIN; unmuting brings
        // back the saved 0.5.
        MusicController.master.mute(true);
        SceneManager.LoadScene(0);
        Host.Frames(2);
        float db;
        MusicController.master.musicMixer.audioMixer.GetFloat(MusicController.VOLUME_VALUE_NAME, out db);
        Assert.Equal(MusicController.VOLUME_MIN, db);
        MusicController.master.mute(false);
        Assert.Equal(0.5f, MusicController.master.getVolume(), 2);

        MasterAudioController master = MasterAudioController.master;
        master.setVolume(0.25f);
        master.saveVolume();
        master.mute(true);
        // The master controller keeps its mute flag in PlayerPrefs as 1, and unmuting restores its
        // saved 0.25.
        Assert.Equal(1, PlayerPrefs.GetInt(MasterAudioController.MUTE_TOGGLE_NAME));
        master.mute(false);
        Assert.Equal(0.25f, master.getVolume(), 2);
    }

    [Fact] // W16, W17
    public void TheCameraGoesToSceneCamerasShakesAndFlashes()
    {
        Load(() =>
        {
            Scene.SceneCamera(new Vector3(5f, 3f, -10f), 8f, 2f, 4f);
            Scene.SceneCamera(new Vector3(-3f, 1f, 0f), 6f, 2f, 4f, true);
            Scene.ScreenFlash(new Vector3(0f, 1f, 0f), Color.white, 10f);
            Scene.Rock(new Vector3(5f, 6f, 0f), 1);
        });
        CameraController cam = CameraController.main;
        // The flash at the spawn fires during Load, so the overlay is still partly visible and
        // gone after 0.6 s.
        Assert.InRange(Overlay().a, 0.3f, 0.9f);
        Host.Seconds(0.6f);
        Assert.Equal(0f, Overlay().a);
        Assert.True(SceneCamera.current == null);
        // Walking right into the scene camera at x = 5 makes it current; 0.6 s later the view is
        // centred at x = 5 with size 8.
        WalkUntil(1f, () => SceneCamera.current != null);
        Host.Seconds(0.6f);
        Assert.Equal(5f, cam.transform.position.x, 2);
        Assert.Equal(8f, Camera.main.orthographicSize, 2);
        // A shake lifts the camera above its rest height of 3 within three frames; a second shake
        // started during the first must still leave it unparented at y = 3 afterwards.
        cam.screenShake(1f, 0.5f);
        Host.Frames(3);
        Assert.True(cam.transform.position.y > 3.1f);
        cam.screenShake(1f, 0.5f);
        Host.Seconds(0.6f);
        Assert.Null(cam.transform.parent);
        Assert.Equal(3f, cam.transform.position.y, 2);

        // A 2 s shake is still running when the player walks into the locking camera at x = -3;
        // after the switch, the camera must be unparented, locked on the player, following its x
        // at size 6.
        cam.screenShake(1f, 2f);
        WalkUntil(-1f, () => player.transform.position.x < -6f, 5f);
        Host.Seconds(0.6f);
        Assert.Null(cam.transform.parent);
        Assert.Same(player.transform, cam.LockTarget);
        Assert.Equal(player.transform.position.x, cam.transform.position.x, 2);
        Assert.Equal(6f, Camera.main.orthographicSize, 2);
        float lockedY = cam.transform.position.y;
        cam.screenShake(0.8f, 0.5f);
        Host.Frames(2);
        // A shake while locked must offset from the locked height and return to it.
        Assert.True(cam.transform.position.y > lockedY + 0.6f);
        Host.Seconds(0.6f);
        Assert.Equal(lockedY, cam.transform.position.y, 2);

        AttachToCamera sign = Scene.CameraSign(new Vector3(-5f, 1f, 0f));
        sign.moveAndAttach();
        Host.Frame();
        // Attaching parents the sign's child to the main camera, 10 units ahead in z; unattaching
        // returns it to where the sign was built.
        Assert.Same(Camera.main.transform, sign.child.parent);
        Assert.Equal(cam.transform.position + new Vector3(0f, 0f, 10f), sign.child.position);
        sign.moveAndUnattach();
        Assert.Equal(new Vector3(-5f, 1f, 0f), sign.child.position);

        // At 1024×768 the letterboxed camera shows black bars with a viewport height of 0.833; the
        // finally block restores 1280×720 for the other tests.
        Screen.SetResolution(1024, 768, false);
        try
        {
            CameraController boxed = Scene.LetterboxedCamera();
            Assert.True(boxed.Get<Camera>("blackBars").enabled);
            Assert.Equal(0.833f, boxed.GetComponent<Camera>().rect.height, 3);
        }
        finally { Screen.SetResolution(1280, 720, false); }
        World.NoErrors();
    }

    [Fact] // W18
    public void FloatingTextRisesAndFades()
    {
        Load(() => { });
        FloatingText text = FloatingText.createAt(new Vector2(2f, 2f), Scene.RisingText("+25", 1f));
        Host.Seconds(0.5f);
        Assert.Equal("+25", text.GetComponent<TextMesh>().text);
        // Created at y = 2, after 0.5 s the text has risen to about 2.5 and is about half faded,
        // and 1.1 s in all destroys it.
        Assert.InRange(text.transform.position.y, 2.3f, 2.7f);
        Assert.InRange(text.GetComponent<TextMesh>().color.a, 0.3f, 0.7f);
        Host.Seconds(0.6f);
        Assert.True(text == null);
        World.NoErrors();
    }

    [Fact] // W19, W20
    public void ThePlayerPushesBoxesAndJumpsUpThroughOneWayPlatforms()
    {
        PushableObject box = null;
        Load(() =>
        {
            box = Scene.PushableBox(new Vector3(2f, 0.5f, 0f));
            Scene.OneWayPlatform(new Vector3(-3f, 2.5f, 0f), 3f);
        });
        // Walking into the box at x = 2 starts pushing; holding right for 0.5 s more must move the
        // box past 2.3.
        WalkUntil(1f, () => player.IsPushing);
        Host.Seconds(0.3f);
        Input.SetAxis("Horizontal", 1f);
        Host.Seconds(0.5f);
        Assert.True(box.transform.position.x > 2.3f && player.IsPushing);
        // Walking away left ends pushing; a jump under the one-way platform at y = 2.5 must then
        // pass up through it and end above it.
        WalkUntil(-1f, () => player.transform.position.x < -3f);
        Assert.False(player.IsPushing);
        Input.SetButton("Jump", true);
        Host.Frames(2);
        Input.SetButton("Jump", false);
        Host.Seconds(1.5f);
        Assert.True(player.transform.position.y > 2.5f);
    }

    [Fact] // W21
    public void LevelBuildersCutSpritesIntoTiles()
    {
        SpriteTiling tiling = null;
        Tiles tiles = null;
        ConveyorBelt_Tiling left = null, right = null;
        Chain chain = null;
        SpriteTiling lockedTiling = null;
        Tiles lockedTiles = null;
        Sprite corner = Scene.Art();
        Load(() =>
        {
            tiling = Scene.Tiled<SpriteTiling>(new Vector3(10f, 5f, 0f), 3f, 2f);
            tiles = Scene.Tiled<Tiles>(new Vector3(-10f, 5f, 0f), 2f, 2f);
            left = Scene.Conveyor(new Vector3(5f, 8f, 0f), 3f, -1f);
            right = Scene.Conveyor(new Vector3(-5f, 8f, 0f), 3f, 1f);
            chain = Scene.Chain(new Vector3(0f, 10f, 0f), 2f);
            lockedTiling = Unawake<SpriteTiling>(new Vector3(20f, 5f, 0f));
            lockedTiling.scaleLocks = new Vector2(2.5f, 0f);
            lockedTiling.topLeftCorner = new[] { corner };
            lockedTiling.gameObject.SetActive(true);
            lockedTiles = Unawake<Tiles>(new Vector3(-20f, 5f, 0f));
            lockedTiles.scaleLock = new Vector2(3f, 0f);
            lockedTiles.gameObject.SetActive(true);
        });
        // A 3×2 tiling gives 6 children and hides its own renderer, and a 2×2 Tiles gives 4.
        Assert.Equal(6, tiling.transform.childCount);
        Assert.False(tiling.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(4, tiles.transform.childCount);
        Assert.Equal(4, left.transform.childCount);
        // Direction -1 turns the belt's animators to not moving right and gives an effector speed
        // of -2; direction 1 moves them right.
        Assert.False(left.transform.GetChild(1).GetComponent<Animator>().GetBool("isMovingRight"));
        Assert.True(right.transform.GetChild(1).GetComponent<Animator>().GetBool("isMovingRight"));
        Assert.Equal(-2f, left.GetComponent<SurfaceEffector2D>().speed);
        Assert.Equal(6, chain.transform.childCount);
        // The 2.5 x lock overrides the scale of 2 and gives 6 tiles, and the one top-left corner
        // sprite lands on exactly one child.
        Assert.Equal(2.5f, lockedTiling.transform.lossyScale.x, 3);
        Assert.Equal(6, lockedTiling.transform.childCount);
        Assert.Single(lockedTiling.GetComponentsInChildren<SpriteRenderer>(), r => r.sprite == corner && r.gameObject != lockedTiling.gameObject);
        // The 3 x lock likewise gives lossyScale 3 and 6 tiles.
        Assert.Equal(3f, lockedTiles.transform.lossyScale.x, 3);
        Assert.Equal(6, lockedTiles.transform.childCount);
        World.NoErrors();
    }

    [Fact] // W22
    public void DecorationsTurnAndChangeColour()
    {
        GameObject go = null;
        Transform wheel = null;
        Load(() =>
        {
            go = Scene.Decoration(Vector3.zero);
            GameObject flipped = Scene.Decoration(new Vector3(30f, 0f, 0f));
            flipped.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            wheel = Scene.Make("Wheel", Vector3.zero, flipped.transform).transform;
            flipped.GetComponent<spinner>().spin = wheel;
        });
        SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
        GradientColor gradient = go.GetComponent<GradientColor>();
        // The decorations bring four physics objects near the origin, all gone after 1.7 s.
        Assert.Equal(4, Count(Vector2.zero, 5f, "PhysicsObject"));
        float turned = go.transform.rotation.eulerAngles.z, spun = wheel.localEulerAngles.z;
        Host.Seconds(0.5f);
        // The decoration turns 45° in 0.5 s, that is 90° a second; the wheel turns 22.5° locally
        // even though its parent is flipped 180° about y, so its forward axis points to -z.
        Assert.Equal(45f, go.transform.rotation.eulerAngles.z - turned, 0);
        Assert.Equal(22.5f, wheel.localEulerAngles.z - spun, 1);
        Assert.Equal(-1f, (wheel.rotation * Vector3.forward).z, 3);
        // Midway the colour is heading toward blue; after 1.1 s it is pure blue and the gradient
        // has turned itself off.
        Assert.True(sprite.color.b > sprite.color.r && sprite.color.r > 0f);
        Host.Seconds(0.6f);
        Assert.Equal(new Color(0f, 0f, 1f), sprite.color);
        Assert.False(gradient.enabled);
        Host.Seconds(0.6f);
        Assert.Equal(0, Count(Vector2.zero, 10f, "PhysicsObject"));
        World.NoErrors();
    }

    [Fact] // W23
    public void AClickedColourIsKeptInTheSave()
    {
        SetColor box = null;
        Load(() => box = Scene.ColourBox(new Vector3(3f, 2f, 0f), "colour-box"));
        SpriteRenderer sprite = box.GetComponent<SpriteRenderer>();
        box.gameObject.SendMessage("OnMouseDown");
        Color picked = sprite.color;
        // A click picks a non-white colour; after F1 a click gives a different colour.
        Assert.NotEqual(Color.white, picked);
        Press(KeyCode.F1);
        box.gameObject.SendMessage("OnMouseDown");
        Assert.NotEqual(picked, sprite.color);
        Input.mousePosition = new Vector3(960f, 360f, 0f);
        box.gameObject.SendMessage("OnMouseDrag");
        // For a 1280×720 screen, x = 960 is halfway from the centre to the right edge, so the box
        // goes to half the view's half-width, 16/9 × 5 / 2 ≈ 4.444.
        Assert.Equal(16f / 9f * 5f / 2f, box.transform.position.x, 3);
        Press(KeyCode.F2);
        // F2 brings back the picked colour and the start position, as the save holds them.
        Assert.Equal(picked, sprite.color);
        Assert.Equal(new Vector3(3f, 2f, 0f), box.transform.position);
        World.NoErrors();
    }
}
