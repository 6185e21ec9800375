/*
 * Checks the player's basic movement. Each test loads a level with the player at (0, 1), drives
 * Input, lets play run through Host, then reads the rigidbody, facing, ground and jump state,
 * gravity scale or health. Load assigns the shared player after 0.3 s of settling, and the slope
 * test builds its own level the same way with an added solid. HoldingDownInTheAirFallsFaster loads
 * twice through its local Fall and compares the two runs.
 */
using UnityEngine;
using Xunit;

public class PlayerTests
{
    Player player;

    void Load() { World.Load(() => { World.Level(); player = Scene.Player(new Vector3(0f, 1f, 0f)); }); Host.Seconds(0.3f); }

    [Fact]
    public void RunEasesTowardRunSpeedAndFacesTheWayItMoves()
    {
        Load();
        Input.SetAxis("Horizontal", -1f);
        Host.Frames(3);
        // Three frames in, the speed must be between 0.01 and 5.9, so the run ramps up rather than
        // starting at full speed. After 1 s it must be 6 to two decimals.
        float early = -player.rigid_body.velocity.x;
        Host.Seconds(1f);
        Assert.InRange(early, 0.01f, 5.9f);
        Assert.Equal(6f, -player.rigid_body.velocity.x, 2);
        Assert.Equal(-1f, player.Facing);
        World.NoErrors();
    }

    [Fact]
    public void RunningUpASlopeFollowsItsAngle()
    {
        World.Load(() =>
        {
            World.Level();
            player = Scene.Player(new Vector3(0f, 1f, 0f));
            // The solid is turned 30 degrees. On it, the run speed of 6 splits into 6 × cos 30° ≈
            // 5.2 along x and 6 × sin 30° = 3 along y, the two values checked below.
            Scene.Solid("Slope", new Vector3(5f, 0f, 0f), 6f, 1f).transform.rotation = Quaternion.Euler(0f, 0f, 30f);
        });
        Host.Seconds(0.3f);
        Input.SetAxis("Horizontal", 1f);
        // Capped at 300 frames, so a player that never reaches x 4.8 fails the asserts instead of
        // hanging the test.
        for (int i = 0; i < 300 && player.transform.position.x < 4.8f; i++) Host.Frame();
        Assert.Equal(6f * Mathf.Cos(30f * Mathf.Deg2Rad), player.rigid_body.velocity.x, 1);
        Assert.Equal(3f, player.rigid_body.velocity.y, 1);
        // A second of running left brings the player back down onto the level at y 0.
        Input.SetAxis("Horizontal", -1f);
        Host.Seconds(1f);
        Assert.True(player.IsGrounded && player.transform.position.x < 3f);
        Assert.Equal(0f, player.transform.position.y, 1);
        World.NoErrors();
    }

    [Fact]
    public void JumpsAreCountedAndResetOnLanding()
    {
        Load();
        // The first press lifts off and the second is spent in the air, after which no jump is
        // left. A third press follows anyway, and landing within 2 s makes CanJump true again.
        Input.SetButton("Jump", true);
        Host.Frames(2);
        Input.SetButton("Jump", false);
        Host.Frames(2);
        Assert.False(player.IsGrounded);
        Input.SetButton("Jump", true);
        Host.Frames(2);
        Input.SetButton("Jump", false);
        Host.Frames(2);
        Assert.False(player.CanJump);
        Input.SetButton("Jump", true);
        Host.Frames(2);
        Input.SetButton("Jump", false);
        Host.Seconds(2f);
        Assert.True(player.IsGrounded);
        Assert.True(player.CanJump);
        World.NoErrors();
    }

    [Fact]
    public void HoldingDownInTheAirFallsFaster()
    {
        float Fall(float down)
        {
            Load();
            Input.SetButton("Jump", true);
            Host.Frames(2);
            Input.SetButton("Jump", false);
            Input.SetAxis("Vertical", down);
            Host.Seconds(0.4f);
            return player.rigid_body.velocity.y;
        }
        // Each Fall reloads the level, so both runs start alike. Holding down must end 0.4 s later
        // moving down at least 1 unit per second faster.
        Assert.True(Fall(-1f) < Fall(0f) - 1f);
    }

    [Fact]
    public void StealthLowersGravityAndFadesTheOverlayIn()
    {
        Load();
        float gravity = player.rigid_body.gravityScale;
        Input.SetButton("Shadow Walk", true);
        Host.Seconds(0.5f);
        Assert.True(player.IsStealthed);
        // Stealth halves the gravity scale and release restores it, both checked to three
        // decimals. The overlay's alpha passes 0.4 within 0.5 s.
        Assert.Equal(gravity * 0.5f, player.rigid_body.gravityScale, 3);
        Assert.True(UIStealthOverlay.current.GetComponent<UnityEngine.UI.Image>().color.a > 0.4f);
        Input.SetButton("Shadow Walk", false);
        Host.Seconds(0.5f);
        Assert.False(player.IsStealthed);
        Assert.Equal(gravity, player.rigid_body.gravityScale, 3);
        World.NoErrors();
    }

    [Fact]
    public void DamageStartsHalfASecondOfInvulnerability()
    {
        Load();
        // Two hits in the same frame cost only one health point. After 0.6 s, past the half-second
        // window, a third hit lands.
        player.takeDamage(new Damage(1), null);
        player.takeDamage(new Damage(1), null);
        Assert.Equal(2, player.Health);
        Host.Seconds(0.6f);
        player.takeDamage(new Damage(1), null);
        Assert.Equal(1, player.Health);
    }
}
