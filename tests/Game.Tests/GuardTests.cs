/*
 * Drives guard AI through small simulated levels and checks how the guards patrol, hold posts,
 * see, hear, flee, fly and react to stealth, as well as foreground fading, linked deaths and a
 * follower. Every test calls Load to build a level with the player at the origin plus its own
 * objects. It then steps frames through Host while setting Input axes and buttons, and reads the
 * guard's active state by its class name through State. State reads the shared guard field, so
 * each build callback that uses State must assign it first. Run and Watch both advance until a
 * Time.time limit; Run can stop early, and Watch records state changes.
 */
using System;
using UnityEngine;
using Xunit;
using AIBehaviours;

/// <summary>The guard jobs (G1-G7, G11-G13, G15, G16) and the state machine rule they rest on.
/// The player spawns at the level's spawn point (the origin); everything else is placed around it.</summary>
public class GuardTests
{
    /// <summary>
    /// Set inside each build callback; State and the assertions read it after Load returns.
    /// </summary>
    Player player;
    GuardAI guard;

    /// <summary>
    /// The build callback runs after World.Level and Scene.Player inside World.Load, so objects can
    /// be placed around a player that already exists; 0.2 s of simulated time then lets the scene
    /// settle.
    /// </summary>
    void Load(Action build)
    {
        World.Load(() => { World.Level(); player = Scene.Player(Vector3.zero); build(); });
        Host.Seconds(0.2f);
    }

    /// <summary>
    /// Gives the class name of the guard's active state, e.g. "AIBehaviour_Patrol", which the tests
    /// compare as strings.
    /// </summary>
    string State { get { return guard.Brain.ActiveStateType.Name; } }

    void Run(float seconds, Func<bool> until = null)
    {
        // The end time is fixed once, and until is checked before each frame: if it is already
        // true, no frame runs. Example: Run(1f, c) at Time.time 3.0 steps frames until 4.0 unless
        // c turns true first.
        for (float end = Time.time + seconds; Time.time < end && (until == null || !until());) Host.Frame();
    }

    [Fact]
    public void G1_PatrolsBetweenPointsAndLooksAroundAtAStop()
    {
        // A guard with no patrol points; the test later asserts that its brain holds no state.
        GuardAI idle = null;
        Load(() =>
        {
            idle = Scene.Guard(new Vector3(-20f, 1f, 0f));
            guard = Scene.Guard(new Vector3(-12f, 1f, 0f), new Vector3(-15f, 1f, 0f), new Vector3(-10f, 1f, 0f));
            // Points are listed in order (-15 then -10), so index 1 starts the guard heading right
            // to x = -10 before it turns back.
            var points = guard.GetComponent<AIBehaviour_Patrol>().Set("targetIndex", 1).Get<AIPatrolPoint[]>("patrolPoints");
            points[0].lookScan = Scene.LookScan(new Vector3(-18f, 4f, 0f));
            // Point 0 gets one look target and point 1 gets two, so each stop plays a scan.
            points[1].lookScan = Scene.LookScan(new Vector3(-8f, 3f, 0f), new Vector3(-8f, -1f, 0f));
        });
        // max starts far below any position so the first frame sets it; min starts at 0, above the
        // guard's whole range near -12.
        float min = 0f, max = -99f; bool lookedAround = false;
        for (int i = 0; i < 700; i++)
        {
            Host.Frame();
            min = Mathf.Min(min, guard.transform.position.x);
            max = Mathf.Max(max, guard.transform.position.x);
            // Counts as looking around only while facing is locked within 0.5 of point 0 at x =
            // -15.
            if (guard.IsFacingLocked && Mathf.Abs(guard.transform.position.x + 15f) < 0.5f) lookedAround = true;
        }
        // Passing -10.5 and -14.5 means the guard came within 0.5 of both points during the 700
        // frames.
        Assert.True(max > -10.5f && min < -14.5f);
        Assert.True(lookedAround);
        Assert.True(idle.Brain.IsEmpty);
        World.NoErrors();
    }

    [Fact]
    public void G2_HoldsAPostAndReturnsToIt()
    {
        Load(() => guard = Scene.PostGuard(new Vector3(5f, 1f, 0f), -1f));
        // The player at the origin is in view of a post at x = 5 facing left, so a chase should
        // start within a second.
        Run(1f, () => State == "AIBehaviour_Chase");
        // The player walks left for 3 s to escape, then 6 s is allowed for the guard to return to
        // its post and face left again (within 0.3 of x = 5).
        Input.SetAxis("Horizontal", -1f);
        Run(3f);
        Input.SetAxis("Horizontal", 0f);
        Run(6f);
        Assert.Equal("AIBehaviour_Guard", State);
        Assert.InRange(guard.transform.position.x, 4.7f, 5.3f);
        Assert.Equal(-1f, guard.Facing);
        World.NoErrors();
    }

    [Fact]
    public void G3_SeesChasesAttacksLosesAndSearches()
    {
        Load(() =>
        {
            // An alerted guard patrolling between 3 and 8; the smoke at x = -9 is where the player
            // will break line of sight.
            guard = Scene.Guard(new Vector3(5f, 1f, 0f), new Vector3(3f, 1f, 0f), new Vector3(8f, 1f, 0f)).Alert();
            Scene.Smoke(new Vector3(-9f, 2f, 0f), 3f, 4f);
        });
        Run(2f, () => State == "AIBehaviour_Chase");
        // The first sighting raises the level's detection count to 1.
        Assert.Equal(1, LevelManager.current.timesDetected);
        // Waits for the first hit: health that drops below 3 and then equals 2 means exactly one
        // hit landed.
        Run(3f, () => player.Health < 3);
        Assert.Equal(2, player.Health);
        Run(0.6f);
        Input.SetAxis("Horizontal", -1f);
        // Walks into the smoke, past x = -9, so the guard loses sight.
        Run(2f, () => player.transform.position.x < -9f);
        Input.SetAxis("Horizontal", 0f);
        Run(1f, () => State == "AIBehaviour_LostThreat");
        Assert.Equal("AIBehaviour_LostThreat", State);
        Run(6f, () => State == "AIBehaviour_Patrol");
        Assert.Equal("AIBehaviour_Patrol", State);
        // Losing the player, searching and returning to patrol leaves the detection count at 1, so
        // the search adds no new detection.
        Assert.Equal(1, LevelManager.current.timesDetected);
        World.NoErrors();
    }

    /// <summary>Every state the guard is in at the end of a frame, for the given time.</summary>
    System.Collections.Generic.List<string> Watch(float seconds)
    {
        // Only a change of state is appended, so a run of frames in one state gives one entry,
        // while A, B, A gives three.
        var seen = new System.Collections.Generic.List<string>();
        for (float end = Time.time + seconds; Time.time < end;)
        {
            Host.Frame();
            if (seen.Count == 0 || seen[seen.Count - 1] != State) seen.Add(State);
        }
        return seen;
    }

    /// <summary>Jumps and lands (the landing plays the footstep of the floor).</summary>
    void Jump()
    {
        // Holding Jump for two frames registers the press; the 0.3 s wait gets the player off the
        // ground so the grounded check below does not return at once.
        Input.SetButton("Jump", true);
        Host.Frames(2);
        Input.SetButton("Jump", false);
        Run(0.3f);
        Run(3f, () => player.IsGrounded);
    }

    [Fact]
    public void G4_ALandingOnACreakyFloorIsHeard()
    {
        Load(() =>
        {
            // A creaky floor under the player; the guard at x = -8 faces left, away from the
            // noise.
            Scene.Floor(new Vector3(0f, -0.4f, 0f), 3f, 1f, FloorEffects.FloorType.Creaky);
            guard = Scene.Guard(new Vector3(-8f, 1f, 0f), new Vector3(-8f, 1f, 0f)).Alert();
            guard.faceDirection(-1f);
        });
        // Attaches the creaky footstep to the player with an offset below the feet.
        Scene.Noisy(player, "footstep_creaky", 9f, 1f, new Vector3(0f, -0.8f, 0f));
        Jump();
        var seen = Watch(1.5f);
        Assert.Contains("AIBehaviour_HeardSound", seen);
        // Hearing the landing turns the guard to face right, toward the sound.
        Assert.Equal(1f, guard.Facing);
        World.NoErrors();
    }

    [Fact]
    public void G5_AHitFromAnUnseenSourceTurnsTheGuardToWhereItCameFrom()
    {
        GuardAI trapped = null;
        Load(() =>
        {
            // The smoke over x = 1 hides the player from this guard, so the hit comes from an
            // unseen source; maxHealth 10 lets Health start at 10.
            guard = Scene.Guard(new Vector3(1f, 1f, 0f), new Vector3(1f, 1f, 0f)).Alert();
            guard.Set("maxHealth", 10);
            Scene.Smoke(new Vector3(0f, 1f, 0f), 1.2f, 3f);
            trapped = Scene.Guard(new Vector3(-10f, 1f, 0f), new Vector3(-10f, 1f, 0f));
            // The trapped guard at -10 has smoke just to its left, where the damage zone will
            // appear.
            Scene.Smoke(new Vector3(-10.7f, 1f, 0f), 0.3f, 3f);
        });
        guard.Health = 10;
        Swing();
        // One swing takes 10 to 5, and the guard turns left toward the player at the origin.
        Assert.Equal(5, guard.Health);
        Assert.Equal("AIBehaviour_HeardSound", State);
        Assert.Equal(-1f, guard.Facing);
        Assert.Equal(1f, trapped.Facing);
        // The damage zone sits left of the trapped guard, which still faces right, so after being
        // hurt it must turn to -1.
        Scene.DamageZone<DamageRegion>(new Vector3(-11f, 1f, 0f), 2.4f, 2f, 1);
        Run(0.3f);
        Assert.Equal(2, trapped.Health);
        Assert.Equal("AIBehaviour_HeardSound", trapped.Brain.ActiveStateType.Name);
        Assert.Equal(-1f, trapped.Facing);
        World.NoErrors();
    }

    [Fact]
    public void G6_GuardsFleeOrRunAndCallTheGuardsAroundForHelp()
    {
        GuardAI other = null, runaway = null;
        Load(() =>
        {
            // The coward begins near the player; the alerted guard at x = 9 is the one meant to be
            // called for help.
            guard = Scene.Coward(new Vector3(3f, 1f, 0f), new Vector3(2f, 1f, 0f));
            other = Scene.Guard(new Vector3(9f, 1f, 0f), new Vector3(9f, 1f, 0f)).Alert();
            runaway = Scene.Runaway(new Vector3(-4f, 1f, 0f), 5f, new Vector3(-3f, 1f, 0f));
        });
        var seen = Watch(1.5f);
        Assert.Contains("AIBehaviour_RunForHelp", seen);
        // The coward ran right past x = 5, away from the player, and the other guard's alert level
        // reached at least 1.
        Assert.True(guard.transform.position.x > 5f);
        Assert.True(other.alertLevel >= 1f);
        Assert.True(runaway.IsFleeing);
        // The runaway flees, stops within the next 1.5 s, and by then has got past x = -8.
        Run(1.5f, () => !runaway.IsFleeing);
        Assert.False(runaway.IsFleeing);
        Assert.True(runaway.transform.position.x < -8f);
        World.NoErrors();
    }

    [Fact]
    public void G7_AFlyingGuardPatrolsThroughTheAir()
    {
        GuardAI_Flying flyer = null;
        Load(() => flyer = Scene.FlyingGuard(new Vector3(-10f, 4f, 0f), new Vector3(-12f, 5f, 0f), new Vector3(-8f, 3f, 0f)));
        guard = flyer;
        float minY = 99f; bool reached0 = false, reached1 = false;
        for (int i = 0; i < 600; i++)
        {
            Host.Frame();
            Vector2 p = flyer.transform.position;
            minY = Mathf.Min(minY, p.y);
            // Point 1 only counts after point 0 was reached, so the order of the route is checked.
            if (Vector2.Distance(p, new Vector2(-12f, 5f)) < 0.3f) reached0 = true;
            if (reached0 && Vector2.Distance(p, new Vector2(-8f, 3f)) < 0.3f) reached1 = true;
        }
        Assert.True(reached0 && reached1);
        // minY above 2.5 shows the flyer stays in the air on the whole route, whose lowest point
        // is y = 3.
        Assert.True(minY > 2.5f);
        World.NoErrors();
    }

    [Fact]
    public void G11_AStealthedPlayerInAHidingSpotIsNotSeen()
    {
        Load(() =>
        {
            Scene.HidingSpot(new Vector3(2f, 1f, 0f), 1f, 2f);
            guard = Scene.Guard(new Vector3(-7f, 1f, 0f), new Vector3(-7f, 1f, 0f), new Vector3(1f, 1f, 0f)).Alert();
            // stealthDetection is on, so the hiding spot itself, not plain stealth, must keep the
            // player hidden.
            guard.GetComponentInChildren<ThreatDetector>().stealthDetection = true;
        });
        Input.SetButton("Shadow Walk", true);
        Input.SetAxis("Horizontal", 1f);
        Run(2f, () => player.transform.position.x > 1.8f);
        Input.SetAxis("Horizontal", 0f);
        Run(0.3f);
        // Inside the spot while shadow walking, the player is moved to the Invisible layer and
        // locked in stealth.
        Assert.Equal("Invisible", LayerMask.LayerToName(player.gameObject.layer));
        Assert.True(player.StealthLocked);
        float closest = -99f;
        // closest is updated in the increment, after each frame, so it records the guard's
        // furthest x while the state is checked on every frame.
        for (int i = 0; i < 480; i++, closest = Mathf.Max(closest, guard.transform.position.x))
        {
            Host.Frame();
            Assert.Equal("AIBehaviour_Patrol", State);
        }
        // The guard patrols to within about 1.5 of the hiding player without ever leaving Patrol.
        Assert.True(closest > 0.5f);
        Input.SetButton("Shadow Walk", false);
        Input.SetAxis("Horizontal", -1f);
        Run(1f, () => player.transform.position.x < 0f);
        Input.SetAxis("Horizontal", 0f);
        Run(0.2f);
        // Releasing Shadow Walk and leaving the spot restores the Player layer and lifts the
        // stealth lock.
        Assert.Equal("Player", LayerMask.LayerToName(player.gameObject.layer));
        Assert.False(player.StealthLocked);
        World.NoErrors();
    }

    [Fact]
    public void G12_ForegroundFadesWhileThePlayerIsBehindIt()
    {
        SeeBehind wall = null;
        Load(() => wall = Scene.Foreground(new Vector3(3f, 1f, 0f), 2f, 2f, 0.3f));
        // Renderer order from GetComponentsInChildren decides which tile is tiles[0] and which is
        // tiles[1].
        var tiles = wall.GetComponentsInChildren<SpriteRenderer>();
        Input.SetAxis("Horizontal", 1f);
        Run(2f, () => player.transform.position.x > 3f);
        Input.SetAxis("Horizontal", 0f);
        Run(0.5f);
        // With the player behind the 2-wide wall at x = 3, tile 0 has faded to the alpha of 0.3
        // given to Foreground.
        Assert.Equal(0.3f, tiles[0].color.a, 2);
        Input.SetAxis("Horizontal", 1f);
        Run(2f, () => player.transform.position.x > 6f);
        Input.SetAxis("Horizontal", 0f);
        Run(0.5f);
        // Once the player has passed x = 6, clear of the wall, tile 1 is back at full alpha.
        Assert.Equal(1f, tiles[1].color.a, 2);
        World.NoErrors();
    }

    void Swing()
    {
        // Attack is held for two frames, then 0.6 s lets the swing finish before the caller
        // asserts.
        Input.SetButton("Attack", true);
        Host.Frames(2);
        Input.SetButton("Attack", false);
        Run(0.6f);
    }

    [Fact]
    public void G13_WhenAllTheGuardsDieTheBarrierGoesAndTheWallOpens()
    {
        GuardAI second = null; DeathPartner barrier = null; DisappearingWall wall = null;
        Load(() =>
        {
            guard = Scene.Guard(new Vector3(1f, 1f, 0f), new Vector3(1f, 1f, 0f));
            second = Scene.PostGuard(new Vector3(-1f, 1f, 0f), -1f);
            // The barrier depends on both guards; the wall depends only on the second.
            barrier = Scene.Barrier(new Vector3(10f, 2f, 0f), guard, second);
            wall = Scene.WallOpenedBy(second, new Vector3(12f, 2f, 0f));
        });
        Swing();
        Assert.True(guard.IsDead);
        Run(9f);
        // UnityEngine.Object overloads ==, so a destroyed object compares equal to null; the
        // barrier survives while one guard still lives.
        Assert.True(barrier != null);
        // Two frames of left input turn the player toward the second guard at x = -1 without
        // walking far.
        Input.SetAxis("Horizontal", -1f);
        Host.Frames(2);
        Input.SetAxis("Horizontal", 0f);
        Swing();
        Assert.True(second.IsDead);
        Run(9f);
        // Both are destroyed once the second guard dies.
        Assert.True(barrier == null);
        Assert.True(wall == null);
        World.NoErrors();
    }

    [Fact]
    public void G15_ACollisionSentinelForwardsItsTriggerToAnotherObject()
    {
        SeeBehind wall = null;
        Load(() =>
        {
            wall = Scene.Foreground(new Vector3(20f, 1f, 0f), 2f, 2f, 0.3f);
            // The sentinel spans the player's path near x = 4 and forwards its trigger to the wall
            // at x = 20, far from the player.
            Scene.Sentinel(new Vector3(4f, 1f, 0f), 3f, 2f, wall);
        });
        var tiles = wall.GetComponentsInChildren<SpriteRenderer>();
        Input.SetAxis("Horizontal", 1f);
        Run(2f, () => player.transform.position.x > 3f);
        Input.SetAxis("Horizontal", 0f);
        Run(0.5f);
        // The distant wall fades although the player never came near it.
        Assert.Equal(0.3f, tiles[0].color.a, 2);
        World.NoErrors();
    }

    [Fact]
    public void G16_AFollowerClosesInOnEachAxisAtItsOwnSpeed()
    {
        TargetSeeker wisp = null;
        // Speeds (4, 1) per axis: x closes at 4 per second and y at 1 per second, toward the
        // player at the origin.
        Load(() => wisp = Scene.Follower(new Vector3(-10f, 5f, 1f), Player._Transform, new Vector2(4f, 1f)));
        Vector3 start = wisp.transform.position;
        Run(1f);
        Vector3 moved = wisp.transform.position - start;
        // After 1 s, x has moved 4 × 1 = 4 right and y has moved 1 × 1 = 1 down from y = 5; z
        // stays at 1.
        Assert.InRange(moved.x, 3.9f, 4.2f);
        Assert.InRange(moved.y, -1.05f, -0.95f);
        Assert.Equal(1f, wisp.transform.position.z);
        World.NoErrors();
    }

    [Fact]
    public void ANoiseSpawnsAtItsSoundsOffsetOnce()
    {
        Load(() =>
        {
            Scene.Floor(new Vector3(0f, -0.4f, 0f), 3f, 1f, FloorEffects.FloorType.Creaky);
            // The smoke between the player and the guard at x = 4.3 blocks sight, so only the
            // noise can raise alert.
            Scene.Smoke(new Vector3(1.5f, 2f, 0f), 1f, 4f);
            guard = Scene.Guard(new Vector3(4.3f, 1f, 0f), new Vector3(4.3f, 1f, 0f)).Alert();
            guard.faceDirection(-1f);
        });
        // The offset puts the noise at about x = 3, which is within hearing range of the guard.
        Scene.Noisy(player, "footstep_creaky", 1.2f, 0.6f, new Vector3(3f, 0f, 0f));
        Jump();
        Run(1.5f);
        // An alert level of exactly 0.6 shows the noise was spawned once; a second spawn would
        // have raised it further.
        Assert.Equal(0.6f, guard.alertLevel, 3);
        World.NoErrors();
    }

    [Fact]
    public void NoiseIsHeardUnlessAWallOrStealthStopsItAndASecondAlertSearches()
    {
        GuardAI behindWall = null;
        Load(() =>
        {
            Scene.Floor(new Vector3(0f, -0.4f, 0f), 3f, 1f, FloorEffects.FloorType.Creaky);
            guard = Scene.Guard(new Vector3(-8f, 1f, 0f), new Vector3(-8f, 1f, 0f)).Alert();
            guard.faceDirection(-1f);
            // The wall at x = 4 stands between the player and behindWall at x = 7, which should
            // never hear the noise.
            Scene.Solid("Wall", new Vector3(4f, 2f, 0f), 1f, 4f);
            behindWall = Scene.Guard(new Vector3(7f, 1f, 0f), new Vector3(7f, 1f, 0f)).Alert();
        });
        Scene.Noisy(player, "footstep_creaky", 9f, 1f, new Vector3(0f, -0.8f, 0f));
        Input.SetButton("Shadow Walk", true);
        Run(0.3f);
        Jump();
        // A landing during shadow walk makes no noise the guard hears.
        Assert.Equal(0f, guard.alertLevel);
        Input.SetButton("Shadow Walk", false);
        Run(0.5f);
        Jump();
        var seen = Watch(1f);
        Assert.Contains("AIBehaviour_HeardSound", seen);
        Assert.Equal(0f, behindWall.alertLevel);
        Run(1f);
        Jump();
        seen = Watch(1f);
        // A third landing, after the first heard one, moves the guard into a search.
        Assert.Contains("AIBehaviour_SearchArea", seen);
        World.NoErrors();
    }

    [Fact]
    public void AStateWhoseOnEnterPushesOrPopsLeavesTheNewTopEntered()
    {
        Load(() =>
        {
            guard = Scene.Guard(new Vector3(-8f, 1f, 0f), new Vector3(-12f, 1f, 0f));
            // Wraps the patrol default state in a Multiple state, so patrol is pushed from inside
            // another state's entry.
            var blend = guard.gameObject.AddComponent<AIBehaviour_Multiple>();
            blend.states = new CharacterState[] { guard.defaultState };
            guard.defaultState = blend;
            GuardAI idle = Scene.Guard(new Vector3(8f, 1f, 0f));
            // An idle guard whose Multiple state has no entries, to check that an empty list
            // raises no error.
            idle.defaultState = idle.gameObject.AddComponent<AIBehaviour_Multiple>();
            ((AIBehaviour_Multiple)idle.defaultState).states = new CharacterState[0];
        });
        Run(1f);
        Assert.Equal("AIBehaviour_Patrol", State);
        // The guard walked left toward its point at -12, so the patrol entered through the wrapper
        // really runs.
        Assert.True(guard.transform.position.x < -8.5f);
        World.NoErrors();
    }

    [Fact]
    public void StealthHidesThePlayerFromPlainEyesButNotFromSharpOnes()
    {
        GuardAI sharp = null; GameObject pillar = null;
        Load(() =>
        {
            guard = Scene.Guard(new Vector3(-7f, 1f, 0f), new Vector3(-4f, 1f, 0f)).Alert();
            sharp = Scene.PostGuard(new Vector3(3f, 1f, 0f), -1f);
            sharp.GetComponentInChildren<ThreatDetector>().stealthDetection = true;
            // The thin pillar at x = 2 blocks the sharp-eyed post at x = 3 from seeing the player
            // at first.
            pillar = Scene.Solid("Pillar", new Vector3(2f, 2f, 0f), 0.2f, 4f);
        });
        Input.SetButton("Shadow Walk", true);
        Run(3f);
        Assert.True(guard.transform.position.x > -4.5f);
        Assert.Equal("AIBehaviour_Patrol", State);
        // The plain guard, which patrols to x = -4 facing the stealthed player, never detects it.
        Assert.Equal(0, LevelManager.current.timesDetected);
        // Destroy takes effect at the end of the frame; the following second lets the sharp guard
        // see the player and start a chase.
        UnityEngine.Object.Destroy(pillar);
        Run(1f);
        Assert.Equal("AIBehaviour_Chase", sharp.Brain.ActiveStateType.Name);
        Assert.Equal(1, LevelManager.current.timesDetected);
        World.NoErrors();
    }
}
