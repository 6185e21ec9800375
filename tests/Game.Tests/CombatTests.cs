/*
 * These tests put the player behind a guard that faces away and swing the weapon by holding Attack
 * for two frames. With health reset to 10, they check the damage an unguarded and an en garde
 * guard take, and they probe the attack cooldown through attackSwing's return value.
 */
using UnityEngine;
using Xunit;

public class CombatTests
{
    Player player;
    GuardAI guard;

    /// <summary>The player stands behind a guard that faces away, within the weapon's reach.</summary>
    void Load()
    {
        World.Load(() =>
        {
            World.Level();
            player = Scene.Player(new Vector3(0f, 1f, 0f));
            guard = Scene.Guard(new Vector3(1f, 1f, 0f), new Vector3(1f, 1f, 0f));
            guard.Set("maxHealth", 10);
        });
        // Health is set after loading so every test starts at the new maximum of 10.
        guard.Health = 10;
        Host.Seconds(0.3f);
    }

    void Swing()
    {
        Input.SetButton("Attack", true);
        Host.Frames(2);
        Input.SetButton("Attack", false);
        Host.Seconds(0.4f);
    }

    [Fact]
    public void AGuardThatIsNotEnGardeTakesFiveTimesTheDamage()
    {
        Load();
        Swing();
        // En garde the hit costs 1, so an unguarded guard takes 5 and is left with 10 - 5 = 5.
        Assert.Equal(5, guard.Health);
        World.NoErrors();
    }

    [Fact]
    public void AGuardEnGardeTakesTheAttacksDamage()
    {
        Load();
        guard.Set("enGarde", true);
        Swing();
        Assert.Equal(9, guard.Health);
    }

    [Fact]
    public void TheCooldownBlocksASecondSwing()
    {
        Load();
        guard.Set("enGarde", true);
        Input.SetButton("Attack", true);
        Host.Frames(2);
        Input.SetButton("Attack", false);
        Host.Frames(2);
        // Two frames after the swing the cooldown is still running, so attackSwing reports false;
        // 0.6 seconds later it succeeds.
        Assert.False(player.attackSwing(0, null));
        Host.Seconds(0.6f);
        Assert.True(player.attackSwing(0, null));
    }
}
