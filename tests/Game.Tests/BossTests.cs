/*
 * These tests build a boss room and drive it frame by frame through Host, checking the boss's
 * active brain state, health, shield and invulnerability, the camera, the time scale and cinematic
 * mode. Room, or a test's own World.Load callback, fills the shared fields, so each test calls it
 * before anything else. Tests then advance simulated time with Host.Seconds, Host.Frames or
 * RunUntil before they assert. Most tests end with World.NoErrors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using AIBehaviours;

/// <summary>The boss room: Nicodemus's stages and spells, the shadow gems behind his shield, his
/// death, and a lever's camera shot.</summary>
public class BossTests
{
    /// <summary>
    /// These four fields are assigned only inside the World.Load callback, so they are null until
    /// Room has run.
    /// </summary>
    Player player;
    NekodemusAI boss;
    List<GameObject> gems;
    Cinematic cinematic;

    /// <summary>The player spawns at the level's spawn point (x 0); the boss and his gems stand to the right.</summary>
    void Room(bool withGems = true, params Vector3[] spots)
    {
        // These three default summon spots are used only when no spots are passed; the Stage2 test
        // passes a single spot to limit where gems can appear.
        if (spots.Length == 0) spots = new[] { new Vector3(8f, 4f, 0f), new Vector3(10f, 3f, 0f), new Vector3(12f, 1.5f, 0f) };
        World.Load(() =>
        {
            World.Level();
            player = Scene.Player(new Vector3(0f, 1f, 0f));
            player.Set("health", 50).Set("maxHealth", 50);
            cinematic = Scene.DeathCinematic();
            // The last array holds x 5 and x 9, and G8 expects the boss at x 5 after his teleport.
            boss = Scene.Boss(new Vector3(6f, 1f, 0f), cinematic, spots, new[] { new Vector3(5f, 1f, 0f), new Vector3(9f, 1f, 0f) });
            // Room(false) still builds the shield, just with no gems behind it.
            gems = withGems ? Scene.BossShield(boss, new Vector3(9f, 4.5f, 0f), new Vector3(12f, 2f, 0f)) : Scene.BossShield(boss);
        });
    }

    /// <summary>Runs frames until the boss's top state is T (or the time runs out); true if it got there.</summary>
    bool RunUntil<T>(float seconds)
    {
        // The frame step sits in the loop's increment, so the state is checked before any frame
        // runs and a boss already in T returns true at once.
        for (float end = Time.time + seconds; Time.time < end; Host.Frame())
            if (boss.Brain.ActiveState is T) return true;
        return false;
    }

    static int Count<T>() where T : Component
    {
        // An entity counts once if T is on it or on any child, and destroyed entries (null) are
        // skipped.
        return Entity.allEntities.Count(e => e != null && e.GetComponentInChildren<T>() != null);
    }

    [Fact]
    public void G8_BossTeleportsCastsAndEntersStageTwoAtHalfHealth()
    {
        Room();
        Assert.True(RunUntil<AIBehaviour_TeleportSpell>(3f));
        Host.Seconds(0.6f);
        // A precision of 0 compares the values rounded to whole numbers, so any x that rounds to 5
        // passes.
        Assert.Equal(5f, boss.transform.position.x, 0);
        Assert.True(RunUntil<AIBehaviour_SpellProjectile>(3f));
        int health = player.Health;
        Host.Seconds(1.5f);
        Assert.True(player.Health < health);

        // Shield down, then half health: a Multiple hands over to stage 2 with a spike under the player.
        foreach (GameObject gem in gems) gem.GetComponent<StateBasedAI>().takeDamage(new Damage(5), player.gameObject);
        // This waits at most 2 seconds for invulnerability to clear once the gems are dead, and
        // runs no frame if it is already clear.
        for (float end = Time.time + 2f; boss.IsInvulnerable && Time.time < end; ) Host.Frame();
        boss.takeDamage(new Damage(4), player.gameObject);
        // The boss's full health is 8 (see G9), so 8 - 4 = 4 is exactly half, the point where
        // stage 2 begins.
        Assert.Equal(4, boss.Health);
        Assert.True(RunUntil<AIBehaviour_SummonSpell_Underneath>(3f));
        Host.Seconds(0.55f);
        // The ray starts at y 3 above the player and runs 3 units down on layer mask 1 (layer 0),
        // looking for the spike's DamageRegion collider.
        Assert.Contains(Physics2D.RaycastAll(new Vector2(player.transform.position.x, 3f), new Vector2(0f, -1f), 3f, 1), h => h.collider.GetComponent<DamageRegion>() != null);
        Assert.True(RunUntil<NicoBehaviour_Stage2>(1f));
        Assert.True(RunUntil<AIBehaviour_Charge>(12f));
        World.NoErrors();
    }

    [Fact]
    public void G9_ShadowGemsHoldTheShieldUntilTheLastDies()
    {
        Room();
        GameObject magicShield = boss.GetComponentInChildren<MagicShield>(true).gameObject;
        Host.Seconds(0.5f);
        Assert.True(magicShield.activeSelf);
        boss.takeDamage(new Damage(3), player.gameObject);
        // The 3 damage is absorbed while the shield is up, so health stays at its full 8.
        Assert.Equal(8, boss.Health);

        gems[0].GetComponent<StateBasedAI>().takeDamage(new Damage(5), player.gameObject);
        Host.Seconds(1f);
        // One gem is still alive, so a second later the shield is still up.
        Assert.True(magicShield.activeSelf);
        gems[1].GetComponent<StateBasedAI>().takeDamage(new Damage(5), player.gameObject);
        // The loop exits as soon as the shield goes down, or after 1 second.
        for (float end = Time.time + 1f; magicShield.activeSelf && Time.time < end; ) Host.Frame();
        Assert.False(magicShield.activeSelf);
        Assert.False(boss.IsInvulnerable);

        // With the shield down the boss summons a gem, which powers the shield again.
        Assert.True(RunUntil<AIBehaviour_SummonSpell_RandomLocation>(3f));
        Host.Seconds(0.7f);
        // Both original gems are dead, so the single gem counted is the one just summoned.
        Assert.Equal(1, Count<AIBehaviour_ShadowGem>());
        Assert.True(magicShield.activeSelf);
        Assert.True(boss.IsInvulnerable);
        World.NoErrors();
    }

    [Fact]
    public void G10_BossDeathSlowsTimeZoomsTheCameraThenPlaysItsCinematic()
    {
        Room(false);
        Host.Seconds(0.2f);
        boss.takeDamage(new Damage(8), player.gameObject);
        Assert.True(boss.IsDead);
        // Ten frames after death, time runs below half speed.
        Host.Frames(10);
        Assert.True(Time.timeScale < 0.5f);
        Host.Frames(30);
        Assert.InRange(Camera.main.orthographicSize, 5.5f, 6f);
        // The camera has zoomed to a size between 5.5 and 6 and sits within 0.6 units to the left
        // of the boss.
        Assert.InRange(Camera.main.transform.position.x, boss.transform.position.x - 0.6f, boss.transform.position.x);
        bool played = false, frozen = false;
        // Polls for up to 600 frames, sampling the freeze on the same frame that cinematic mode is
        // first seen.
        for (int i = 0; i < 600 && !played; i++)
        {
            Host.Frame();
            played = Cinematic.CinematicMode;
            frozen = player.IsFrozen;
        }
        Assert.True(played);
        Assert.True(frozen);
        // While the cinematic plays, the time scale is back to normal.
        Assert.Equal(1f, Time.timeScale);
        Host.Frames(5);
        // Five frames later cinematic mode and the player's freeze have both ended, and the boss
        // stays dead.
        Assert.False(Cinematic.CinematicMode);
        Assert.False(player.IsFrozen);
        Assert.True(boss.IsDead);
        World.NoErrors();
    }

    [Fact]
    public void G10_TheDeathCinematicPlaysWhenNoMusicIsPlaying()
    {
        Room(false);
        // A music controller that wakes with no track playing (its tracks start on cue).
        Scene.Music();
        Assert.Null(MusicController.Playing);
        boss.takeDamage(new Damage(8), player.gameObject);
        for (int i = 0; i < 600 && !Cinematic.CinematicMode; i++) Host.Frame();
        Assert.True(Cinematic.CinematicMode);
        World.NoErrors();
    }

    [Fact]
    public void G14_LeverPlaysACameraShotWithEveryoneFrozen()
    {
        GameObject gate = null;
        GuardAI walker = null;
        World.Load(() =>
        {
            World.Level();
            player = Scene.Player(new Vector3(0f, 1f, 0f));
            walker = Scene.Guard(new Vector3(-6f, 1f, 0f), new Vector3(-20f, 1f, 0f));
            gate = Scene.Solid("Gate", new Vector3(12f, 1.5f, 0f), 1f, 3f);
            Scene.CameraShot(new Vector3(0f, 1f, 0f), new Vector3(12f, 2f, -10f), gate);
        });
        Host.Seconds(0.3f);
        Input.SetButton("Interact", true);
        Host.Frame();
        Input.SetButton("Interact", false);
        // The walker's x is recorded after the press, so the check at the end shows the guard did
        // not move during the shot.
        float walkerAt = walker.transform.position.x;
        Host.Seconds(0.55f);
        Assert.True(player.IsFrozen);
        // The camera pans to the shot's x 12 and zooms to size 4, both checked to one decimal.
        Assert.Equal(12f, Camera.main.transform.position.x, 1);
        Assert.Equal(4f, Camera.main.orthographicSize, 1);
        Assert.True(gate.activeSelf);
        Host.Seconds(0.6f);
        Assert.False(gate.activeSelf);
        Assert.Equal(walkerAt, walker.transform.position.x, 1);
        Host.Seconds(1.2f);
        Assert.False(player.IsFrozen);
        // After the shot ends the camera is back over the player.
        Assert.Equal(player.transform.position.x, Camera.main.transform.position.x, 1);
        World.NoErrors();
    }

    [Fact]
    public void G14_ACameraShotStartedAgainMidwayThawsEveryoneAtItsEnd()
    {
        Controller_Cinematic shot = null;
        World.Load(() =>
        {
            World.Level();
            player = Scene.Player(new Vector3(0f, 1f, 0f));
            shot = Scene.CameraShot(new Vector3(-8f, 1f, 0f), new Vector3(12f, 2f, -10f), Scene.Solid("Gate", new Vector3(12f, 1.5f, 0f), 1f, 3f));
        });
        shot.controlOn();
        Host.Seconds(0.3f);
        // The shot is started a second time 0.3 seconds into the first run.
        shot.controlOn();
        Assert.True(player.IsFrozen);
        Host.Seconds(2.5f);
        // The player is free again by the end of the restarted shot.
        Assert.False(player.IsFrozen);
        World.NoErrors();
    }

    [Fact]
    public void Stage2AsksForMoreGemsThanFreeSpotsAndSummonsOnlyWhereOneIsFree()
    {
        Room(false, new Vector3(10f, 3f, 0f));
        boss.Health = 1;
        Assert.True(RunUntil<NicoBehaviour_Stage2>(3f));
        // At 1/8 health stage 2 wants two gems; the one spot takes the first.
        Assert.True(RunUntil<AIBehaviour_SummonSpell_RandomLocation>(3f));
        Host.Seconds(1.5f);
        Assert.Equal(1, Count<AIBehaviour_ShadowGem>());
        // The one summoned gem powers the shield, so the boss is invulnerable again.
        Assert.True(boss.IsInvulnerable);
        Assert.True(RunUntil<NicoBehaviour_Stage2>(1f));
        World.NoErrors();
    }

    [Fact]
    public void SpellsWithoutATargetOrFloor()
    {
        Room(false);
        Host.Frame();
        // A projectile spell pushed without a target fires its volley straight ahead.
        boss.Brain.addState(boss.actor.GetComponent<AIBehaviour_SpellProjectile>());
        Host.Seconds(0.7f);
        // A box 8 by 4 around the boss is cast a negligible distance to collect everything on the
        // Missile layer; 1 << layer turns the layer index into a mask.
        RaycastHit2D[] missiles = Physics2D.BoxCastAll(new Vector2(6f, 1f), new Vector2(8f, 4f), 0f, new Vector2(1f, 0f), 0.01f, 1 << LayerMask.NameToLayer("Missile"));
        Assert.Equal(3, missiles.Length);
        // Every missile moves to the right, straight ahead of the boss.
        Assert.All(missiles, m => Assert.True(m.rigidbody.velocity.x > 0f));

        // A spike with no floor within reach under its target removes itself, even as the only state.
        var spike = boss.actor.GetComponent<AIBehaviour_SummonSpell_Underneath>();
        // A reach of 0.1 leaves no floor within range under the target.
        spike.maxDist = 0.1f;
        // Clearing first makes the spike the brain's only state, so removing itself leaves the
        // brain empty.
        boss.Brain.clear();
        boss.Brain.addState(spike);
        Host.Seconds(0.7f);
        Assert.True(boss.Brain.IsEmpty);

        // A walk attack pushed without a target removes itself, even when a physics step comes first.
        boss.Brain.addState(boss.gameObject.AddComponent<AIBehaviour_WalkAttack>());
        Host.Frame();
        Assert.True(boss.Brain.IsEmpty);
        World.NoErrors();
    }
}
