using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class CombatWorldTests
{
    Player player;

    void Load(System.Action build)
    {
        World.Load(() => { World.Level(); player = Scene.Player(new Vector3(0f, 1f, 0f)); build(); });
        Host.Seconds(0.2f);
    }

    /// <summary>The live objects whose name starts with name (what a spawner made).</summary>
    static GameObject[] Live(string name)
    {
        var all = (IEnumerable<GameObject>)typeof(Host).GetMethod("SceneObjects", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        return all.Where(g => g.name.StartsWith(name) && g.activeInHierarchy).ToArray();
    }

    static void Press(string button)
    {
        Input.SetButton(button, true);
        Host.Frame();
        Input.SetButton(button, false);
        Host.Frame();
    }

    static GuardAI Dummy(Vector3 at)
    {
        GuardAI guard = Scene.Guard(at, at);
        guard.transform.localScale = new Vector3(-1f, 1f, 1f);
        return guard;
    }

    // C1, C2: the player fires an interactable ballista; the bolt flies level through its gravity
    // delay, then drops, hits the guard for its damage and bursts once.
    [Fact]
    public void ABallistaBoltFliesLevelThenHitsTheGuardAndBurstsOnce()
    {
        GuardAI guard = null;
        Load(() => { Scene.InteractBallista(new Vector3(0f, 1f, 0f), 0f, 2f); guard = Dummy(new Vector3(7f, 1f, 0f)); });
        Press("Interact");
        GameObject bolt = Live("Bolt").Single();
        Host.Seconds(0.15f);
        Assert.Equal(1f, bolt.transform.position.y, 2);
        Assert.Equal(0f, bolt.GetComponent<Rigidbody2D>().gravityScale);
        Host.Seconds(0.2f);
        Assert.True(bolt.transform.position.y < 0.99f);
        Host.Seconds(0.4f);
        Assert.False(bolt);
        Assert.Equal(2, guard.Health);
        Assert.Single(Live("Burst"));
        World.NoErrors();
    }

    // Ballista_New: a second press inside the cooldown does not fire; after it, it fires again.
    [Fact]
    public void TheInteractBallistaWaitsOutItsCooldown()
    {
        Load(() => Scene.InteractBallista(new Vector3(0f, 1f, 0f), 60f, 1f));
        Press("Interact");
        Host.Seconds(0.3f);
        Press("Interact");
        Assert.Single(Live("Bolt"));
        Host.Seconds(1f);
        Press("Interact");
        Assert.Equal(2, Live("Bolt").Length);
    }

    // C2: a Controllable ballista fires at its own speed, ignores signals until cooled down and reset.
    [Fact]
    public void ASignalledBallistaFiresOnceUntilItHasReset()
    {
        Ballista ballista = null;
        Load(() => ballista = Scene.Ballista(new Vector3(-4f, 3f, 0f), 90f, 5f, 0.5f));
        ballista.controlOn();
        ballista.controlOn();
        Host.Frame();
        GameObject bolt = Live("Bolt").Single();
        Assert.True(bolt.GetComponent<Rigidbody2D>().velocity.y > 5f);
        Host.Seconds(0.5f);
        ballista.controlOn();
        Assert.Single(Live("Bolt"));
        Host.Seconds(0.3f);
        ballista.controlOn();
        Assert.Equal(2, Live("Bolt").Length);
    }

    // C2: the ballista's trigger plays "use" (its clip fires a bolt), then "unuse" after the delay,
    // and re-arms after the reset; a lever pulled again meanwhile restarts the countdown.
    [Fact]
    public void TheBallistaWeaponFiresAndReArmsAfterItsCountdown()
    {
        IntObj_BallistaWeapon weapon = null;
        Load(() => weapon = Scene.BallistaWeapon(new Vector3(0f, 1f, 0f), 60f, 0.5f, 0.5f));
        var triggers = weapon.parentAnimator.Get<HashSet<string>>("triggers");
        Press("Interact");
        Assert.False(weapon.enabled);
        Host.Seconds(0.15f);
        Assert.Single(Live("Bolt"));
        Host.Seconds(0.5f);
        Assert.Contains("unuse", triggers);
        weapon.controlOn();
        Host.Seconds(0.6f);
        Assert.False(weapon.enabled);
        Host.Seconds(0.5f);
        Assert.True(weapon.enabled);
    }

    static float Angle(Transform t) { float z = t.localEulerAngles.z; return z > 180f ? z - 360f : z; }

    // C3: using the cannon takes the player's control; Vertical turns the barrel up to its limit,
    // measured on the barrel's own (local) angle even on a turned mount; Submit lets go.
    [Fact]
    public void TheArtilleryAimerTurnsTheBarrelWithinItsLimits()
    {
        Int_Obj_ArtilleryAimer aimer = null;
        Load(() => aimer = Scene.Artillery(new Vector3(0f, 1f, 0f), 90f, -30f, 45f, 90f));
        Transform barrel = aimer.aimingBodies[0];
        Press("Interact");
        Assert.False(player.IsControllable);
        Input.SetAxis("Vertical", 1f);
        Host.Seconds(0.25f);
        Assert.InRange(Angle(barrel), 15f, 30f);
        Host.Seconds(1f);
        Assert.Equal(45f, Angle(barrel), 1);
        Input.SetAxis("Vertical", -1f);
        Host.Seconds(2f);
        Assert.Equal(-30f, Angle(barrel), 1);
        Input.SetAxis("Vertical", 0f);
        Press("Submit");
        Assert.True(player.IsControllable);
    }

    // C4: a hit of its durability breaks the crate into debris and all its loot; once the loot is
    // picked up, the save keeps it broken.
    [Fact]
    public void ABrokenCrateStaysBrokenAfterSaveAndLoad()
    {
        Destructible crate = null;
        Load(() =>
        {
            crate = Scene.Destructible<Destructible>("Crate", new Vector3(3f, 0.5f, 0f), 2);
            crate.gameObject.AddComponent<SpawnItems>().spawnedItems = new[] { Resources.Load<GameObject>("Coins/Coin_Gold"), Resources.Load<GameObject>("Coins/Coin_Silver") };
        });
        crate.takeDamage(new Damage(1, 0f, Vector2.zero), player.gameObject);
        Assert.True(crate.gameObject.activeSelf);
        crate.takeDamage(new Damage(2, 0f, Vector2.zero), player.gameObject);
        Assert.False(crate.gameObject.activeSelf);
        Assert.Single(Live("Debris"));
        Assert.Equal(2, Live("Coin_").Length);
        Input.SetAxis("Horizontal", 1f);
        for (int i = 0; i < 300 && Live("Coin_").Length > 0; i++) Host.Frame();
        Input.SetAxis("Horizontal", 0f);
        Input.SetKey(KeyCode.F1, true);
        Host.Frame();
        Input.SetKey(KeyCode.F1, false);
        crate.gameObject.SetActive(true);
        Input.SetKey(KeyCode.F2, true);
        Host.Frame();
        Input.SetKey(KeyCode.F2, false);
        Assert.False(crate.gameObject.activeSelf);
    }

    // C4: a delayed explosive goes off by itself and its blast hurts who stands near.
    [Fact]
    public void ADelayedExplosiveBlastsTheGuardNearby()
    {
        DelayedExplosive bomb = null;
        GuardAI guard = null;
        Load(() =>
        {
            bomb = Scene.Destructible<DelayedExplosive>("Bomb", new Vector3(5f, 0.5f, 0f), 10);
            bomb.delay = 1f;
            guard = Dummy(new Vector3(6.5f, 1f, 0f));
        });
        Host.Seconds(0.5f);
        Assert.True(bomb.gameObject.activeSelf);
        Host.Seconds(0.6f);
        Assert.False(bomb.gameObject.activeSelf);
        Assert.Equal(1, guard.Health);
        World.NoErrors();
    }

    // C5: spikes hurt for as long as the player stands in them (between invulnerability windows).
    [Fact]
    public void ADamageRegionHurtsWhileThePlayerStaysInside()
    {
        Load(() => { player.Set("health", 10).Set("maxHealth", 10); Scene.DamageZone<DamageRegion>(new Vector3(0f, 1f, 0f), 2f, 2f, 1); });
        int first = player.Health;
        Assert.True(first < 10);
        Host.Seconds(1.2f);
        Assert.True(player.Health <= first - 2);
    }

    // C5: poison ticks its damage over its duration, once per tick, after one entry.
    [Fact]
    public void APoisonCloudTicksItsDamageOverItsDuration()
    {
        DamageRegion_DOT cloud = null;
        Load(() =>
        {
            player.Set("health", 10).Set("maxHealth", 10);
            cloud = Scene.DamageZone<DamageRegion_DOT>(new Vector3(0f, 1f, 0f), 2f, 2f, 3);
            cloud.duration = 2f;
            cloud.numberOfTicks = 3;
        });
        Host.Seconds(1.5f);
        Assert.Equal(8, player.Health);
        Assert.Single(Live("Poison"));
        Input.SetAxis("Horizontal", 1f);
        Host.Seconds(0.5f);
        Input.SetAxis("Horizontal", 0f);
        Host.Seconds(1.5f);
        Assert.Equal(7, player.Health);
        Assert.Empty(Live("Poison"));
        Assert.Empty(cloud.Affected);
    }

    // C6, C8: a rock thrown by its ForceController lands in the kill zone and is gone; a guard there is not.
    [Fact]
    public void AKillZoneDestroysOnlyItsLayers()
    {
        GuardAI guard = null;
        Load(() => { Scene.KillZone(new Vector3(4f, 1f, 0f), 3f, 2f, "PhysicsObject"); guard = Dummy(new Vector3(4f, 1f, 0f)); });
        GameObject rock = new SpawnedPrefab { prefab = Scene.CombatPrefab("Rock") }.spawn(new Vector3(1f, 2f, 0f));
        Host.Frame();
        Assert.Equal(1.5f, rock.GetComponent<Rigidbody2D>().velocity.x, 2);
        Host.Seconds(1.5f);
        Assert.False(rock);
        Assert.True(guard);
    }

    // C7: a shielded guard is immune and a bolt bounces back off the shield; without it he is hurt.
    [Fact]
    public void AMagicShieldDeflectsBoltsAndGuardsItsHost()
    {
        GuardAI guard = null;
        MagicShield shield = null;
        Load(() =>
        {
            Scene.InteractBallista(new Vector3(0f, 1f, 0f), 0f, 0.5f);
            guard = Dummy(new Vector3(7f, 1f, 0f));
            shield = Scene.Shield(guard, 1.5f, 1500f);
        });
        Assert.True(guard.IsInvulnerable);
        Press("Interact");
        GameObject bolt = Live("Bolt").Single();
        Host.Seconds(0.45f);
        Assert.True(bolt.GetComponent<Rigidbody2D>().velocity.x < 0f);
        Assert.Equal(3, guard.Health);
        shield.enabled = false;
        Assert.False(guard.IsInvulnerable);
    }

    // C9: a cinematic takes the player's dagger by an animation event; picking Rahkan's dagger up re-arms.
    [Fact]
    public void ThePlayerLosesAndRegainsHisDagger()
    {
        Animator taker = null;
        IntObj_RahkansDagger dagger = null;
        Load(() => { taker = Scene.DaggerTaker(new Vector3(-3f, 1f, 0f)); dagger = Scene.RahkansDagger(new Vector3(0f, 1f, 0f)); });
        GameObject stand = dagger.destroyOnPickup;
        taker.SetTrigger("TakeDagger");
        Host.Seconds(0.3f);
        Assert.False(Player._Actor.HasWeapon);
        Assert.False(player.CanAttack);
        Press("Interact");
        Assert.True(Player._Actor.HasWeapon);
        Assert.False(stand);
        Assert.False(dagger.enabled);
    }

    static void MouseAt(Vector2 world)
    {
        Camera cam = Camera.main;
        Vector3 c = cam.transform.position;
        Input.mousePosition = new Vector3(((world.x - c.x) / (2f * cam.orthographicSize * cam.aspect) + 0.5f) * Screen.width,
            ((world.y - c.y) / (2f * cam.orthographicSize) + 0.5f) * Screen.height, 0f);
    }

    // C10: the arc preview marks where the shot lands on the floor ahead (where a body thrown at the
    // arc's speed and angle comes down), runs its guide particles along the arc, and while it shows
    // the player cannot attack.
    [Fact]
    public void TheArcPreviewMarksWhereTheShotLands()
    {
        TrajectoryTargeting aim = null;
        Load(() => aim = Scene.ArcAim<TrajectoryTargeting>(player.transform, 6f, 4));
        Host.Frames(2);
        Trajectory2D arc = aim.Trajectory;
        Vector2 impact = arc.LastImpactPoint;
        Assert.True(impact.x > 1f);
        Assert.Equal(0f, impact.y, 1);
        float vx = arc.velocity * Mathf.Cos(arc.angle), vy = arc.velocity * Mathf.Sin(arc.angle);
        float flight = (vy + Mathf.Sqrt(vy * vy + 2f * arc.gravity * (arc.origin.y - impact.y))) / arc.gravity;
        Assert.Equal(arc.origin.x + vx * flight, impact.x, 1);
        Assert.Equal(4, Live("Spark").Length);
        Assert.Equal(impact, (Vector2)Live("Marker").Single().transform.position);
        Assert.False(player.CanAttack);
        Object.Destroy(aim.gameObject);
        Host.Frame();
        Assert.True(player.CanAttack);
        Assert.Empty(Live("Spark"));
        World.NoErrors();
    }

    // C10: with the mouse on the left the arc is aimed at it and lands on that side.
    [Fact]
    public void TheArcLandsAtACursorOnTheLeft()
    {
        TrajectoryTargeting aim = null;
        Load(() => aim = Scene.ArcAim<TrajectoryTargeting>(player.transform, 6f, 4));
        MouseAt(new Vector2(-3f, 0f));
        Host.Seconds(0.3f);
        Assert.InRange(aim.Trajectory.LastImpactPoint.x, -3.3f, -2.7f);
        World.NoErrors();
    }

    // C10: the mouse variant aims the arc at the cursor, faster the farther it is: its marker moves out.
    [Fact]
    public void TheMouseArcReachesFartherForAFartherCursor()
    {
        Load(() => Scene.ArcAim<TrajectoryTargeting_New1>(player.transform, 3f, 4));
        MouseAt(new Vector2(2f, 2f));
        Host.Seconds(0.3f);
        float near = Live("Marker").Single().transform.position.x;
        MouseAt(new Vector2(8f, 2f));
        Host.Seconds(0.3f);
        Assert.True(Live("Marker").Single().transform.position.x > near + 1f);
        World.NoErrors();
    }

    // C10: the mouse arc passes through the aimed point and its marker sits on the floor beyond it.
    [Fact]
    public void TheParabolicPreviewFollowsTheMouse()
    {
        ParabolicTargeting aim = null;
        Load(() => aim = Scene.ParabolicAim(player.actor.transform));
        MouseAt(new Vector2(4f, 3f));
        Host.Frames(2);
        Parabola arc = aim.getTrajectory();
        Vector2 origin = arc.getOrigin();
        Assert.Equal(3f, arc.getPoint(4f / 0.2f).y, 1);
        Vector2 hit = arc.getCollisionPoint(LayerMask.GetMask("Ground"));
        Assert.True(hit.x > 4f);
        Assert.InRange(hit.y, -0.1f, 0.5f);
        Assert.NotEmpty(Live("Dot"));
        World.NoErrors();
    }

    // C1: a stone that has come to rest fades out and is gone (Missile_Decays).
    [Fact]
    public void AStoneAtRestDecaysAway()
    {
        Load(() => { });
        GameObject stone = new SpawnedPrefab { prefab = Scene.CombatPrefab("Stone") }.spawn(new Vector3(3f, 2f, 0f), Quaternion.Euler(0f, 0f, 270f));
        Host.Seconds(0.9f);
        Assert.True(stone);
        Assert.Equal(0.15f, stone.transform.position.y, 1);
        Host.Seconds(1.5f);
        Assert.False(stone);
    }

    // C10: a smoke flask thrown along the aimed arc follows it and bursts into smoke where it lands.
    [Fact]
    public void AThrownFlaskFollowsTheAimedArcAndBurstsWhereItLands()
    {
        TrajectoryTargeting aim = null;
        Load(() => aim = Scene.ArcAim<TrajectoryTargeting>(player.transform, 3f, 4));
        Host.Frames(2);
        Trajectory2D path = aim.Trajectory;
        GameObject flask = new SpawnedPrefab { prefab = Scene.CombatPrefab("SmokeFlask") }.spawn(path.origin);
        flask.GetComponent<SmokeBombMissile>().initializeMovement(path, 2f);
        Host.Seconds(path.LastDist / 4f);
        Assert.InRange(flask.transform.position.y - path.Lerp(0.5f).y, -0.15f, 0.15f);
        Host.Seconds(path.LastDist / 4f + 0.1f);
        Assert.False(flask);
        Assert.InRange(Live("SmokePuff").Single().transform.position.x - path.LastImpactPoint.x, -0.3f, 0.3f);
        World.NoErrors();
    }

    // C10: a flask whose lifetime runs out bursts once and is gone, also one that outlives collisions.
    [Fact]
    public void AFlaskPastItsLifetimeBurstsOnceAndIsGone()
    {
        Load(() => { });
        GameObject flask = new SpawnedPrefab { prefab = Scene.CombatPrefab("SmokeFlask") }.spawn(new Vector3(3f, 3f, 0f));
        flask.GetComponent<SmokeBombMissile>().destroyOnCollision = false;
        flask.GetComponent<SmokeBombMissile>().maxLifetime = new Timer(0.2f);
        Host.Seconds(0.5f);
        Assert.False(flask);
        Assert.Single(Live("SmokePuff"));
        World.NoErrors();
    }

    // C10: a smoke bomb rides the mouse arc; on the floor it bursts and leaves its cloud behind.
    [Fact]
    public void ASmokeBombRidesTheMouseArcAndLeavesItsCloud()
    {
        ParabolicTargeting aim = null;
        Load(() => aim = Scene.ParabolicAim(player.actor.transform));
        MouseAt(new Vector2(3f, 2f));
        Host.Frames(2);
        Parabola arc = aim.getTrajectory();
        GameObject bomb = new SpawnedPrefab { prefab = Scene.SmokeBombPrefab() }.spawn(arc.getOrigin());
        bomb.GetComponent<SmokeBombProjectile>().setValues(arc);
        GameObject cloud = bomb.GetComponent<SmokeBombProjectile>().smokeCloudEffect;
        Host.Seconds(2.5f);
        Assert.False(bomb);
        Assert.True(cloud.activeSelf);
        Assert.Null(cloud.transform.parent);
        Assert.InRange(cloud.transform.position.x, 7f, 9f);
        Assert.Single(Live("SmokePuff"));
        World.NoErrors();
    }
}
