/*
 * Drives the player through the game's own input path. Each test builds a level through Load or
 * HangFromLedge, sets buttons, axes or keys on Input, lets frames or seconds of play run through
 * Host, then asserts on the player, its actor and animator flags, UI singletons or saved stats.
 * The shared player field is only set inside Load's callback, so every test loads before touching
 * it, and a test that loads again gets a new player. Press, Heard and Tint are the shared helpers
 * for a single button press, waiting for a sound and reading the sprite colour. Most tests finish
 * with World.NoErrors after their asserts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The player jobs P2, P5, P6, P7, P8, driven by input through the game's classes.</summary>
public class PlayerJobsTests
{
    /// <summary>
    /// Assigned inside the World.Load callback, so it is null until the first Load. The death tests
    /// keep their own reference because a reload replaces the player.
    /// </summary>
    Player player;

    /// <summary>
    /// Builds a level and spawns the player at (0, 1), then runs the optional extra setup. more is
    /// called after player is assigned so it can refer to it, and the 0.3 s of play that follows
    /// gives the new player time to settle before a test acts.
    /// </summary>
    void Load(Action more = null)
    {
        World.Load(() => { World.Level(); player = Scene.Player(new Vector3(0f, 1f, 0f)); if (more != null) more(); });
        Host.Seconds(0.3f);
    }

    /// <summary>
    /// Holds the button for two frames and releases it for one, so each call makes its own down
    /// edge. Two calls back to back therefore count as two separate jumps, which the wall-slide
    /// test relies on.
    /// </summary>
    static void Press(string button)
    {
        Input.SetButton(button, true);
        Host.Frames(2);
        Input.SetButton(button, false);
        Host.Frames(1);
    }

    /// <summary>Runs frames until the actor plays a sound whose name starts so (its name), for at most the given time.</summary>
    static string Heard(Actor actor, string sound, float seconds)
    {
        // The loop scans before each Host.Frame, checking every AudioSource on the actor and its
        // children. The first playing clip whose name starts with sound is returned in full; for
        // example, asking for "footstep" on a wood floor returns "footstep_wood". Time.time is
        // read again on each pass, so the window is measured in play time, not in frames.
        for (float end = Time.time + seconds; Time.time < end; Host.Frame())
            foreach (AudioSource s in actor.GetComponentsInChildren<AudioSource>())
                if (s.clip.name.StartsWith(sound) && s.isPlaying) return s.clip.name;
        // Null when the window passes with no match, which the footstep test expects for
        // FloorType.None.
        return null;
    }

    /// <summary>
    /// Colours are compared in Unity's rounded text form, so a tint matches when it agrees to the
    /// printed decimals rather than exactly.
    /// </summary>
    static string Tint(Actor actor) { return actor.GetComponent<SpriteRenderer>().color.ToString(); }

    /// <summary>Runs to the ledge block's wall and jumps: the ledge trigger catches the player on the way up.</summary>
    void HangFromLedge()
    {
        // With the block centred at (3.5, 1.5), the grab test expects the hanging player at x 1.7
        // and y 1.4, that is 0.3 short of x 2 and 1.6 below y 3.
        Load(() => Scene.LedgeBlock(new Vector3(3.5f, 1.5f, 0f), 3f, 3f));
        Input.SetAxis("Horizontal", 1f);
        // Half a second of running right brings the player to the block's wall first. The jump
        // must come after that, since the grab happens on the way up.
        Host.Seconds(0.5f);
        Press("Jump");
        // Horizontal is left at 1 on return, so callers start with the player still pushing toward
        // the block.
        Host.Seconds(0.5f);
    }

    [Fact]
    public void ALedgeGrabPinsThePlayerByItsHingeAndJumpClimbsOff()
    {
        HangFromLedge();
        var hinge = player.GetComponent<HingeJoint2D>();
        Assert.True(player.IsHanging);
        Assert.True(hinge.enabled);
        Assert.True(player.actor.animator.GetBool("isHanging"));
        // Recorded after the grab and compared again 0.5 s later to three decimals: the hinge must
        // hold the body still against gravity.
        Vector3 held = player.transform.position;
        Assert.Equal(2f, held.x + 0.3f, 2);
        Assert.Equal(3f, held.y + 1.6f, 2);
        Host.Seconds(0.5f);
        Assert.Equal(held.y, player.transform.position.y, 3);
        // A hanging player keeps a jump, which the next Press spends to climb off.
        Assert.True(player.CanJump);

        Press("Jump");
        Assert.False(player.IsHanging);
        Assert.False(hinge.enabled);
        Assert.True(player.rigid_body.velocity.y > 3f);
        Host.Seconds(0.6f);
        // Horizontal is still held at 1 from HangFromLedge, carrying the player over the top.
        // Releasing it lets the player stop on the block, past x 2.3 and at a height of about 3.
        Input.SetAxis("Horizontal", 0f);
        Host.Seconds(0.6f);
        Assert.True(player.IsGrounded);
        Assert.True(player.transform.position.x > 2.3f);
        Assert.Equal(3f, player.transform.position.y, 1);
        World.NoErrors();
    }

    [Fact]
    public void HoldingDownLetsGoOfTheLedge()
    {
        HangFromLedge();
        Assert.True(player.IsHanging);
        // Holding down lets go within two frames. The axis is then reset so the player simply
        // drops to the floor at y 0.
        Input.SetAxis("Vertical", -1f);
        Host.Frames(2);
        Assert.False(player.IsHanging);
        Assert.False(player.actor.animator.GetBool("isHanging"));
        Input.SetAxis("Vertical", 0f);
        Host.Seconds(1f);
        Assert.False(player.IsHanging);
        Assert.True(player.IsGrounded);
        Assert.Equal(0f, player.transform.position.y, 1);
        World.NoErrors();
    }

    [Fact]
    public void SlidingOnAWallHoldsOneJumpAndAWallJumpPushesAway()
    {
        // Running right for 0.5 s puts the player against the wall. The axis is released before
        // jumping, so the two jumps are spent without pressing into the wall, which leaves no jump
        // and no wall contact.
        Load(() => Scene.Solid("Wall", new Vector3(2.5f, 3f, 0f), 1f, 6f));
        Input.SetAxis("Horizontal", 1f);
        Host.Seconds(0.5f);
        Input.SetAxis("Horizontal", 0f);
        Press("Jump");
        Press("Jump");
        Assert.False(player.CanJump);
        Assert.False(player.actor.animator.GetBool("isWallAdjacent"));

        // Pushing back toward the wall in the air sets isWallAdjacent within three frames and
        // grants one jump again. After 0.3 s of sliding, the slide effect, keyed by the actor's
        // instance ID, is live.
        Input.SetAxis("Horizontal", 1f);
        Host.Frames(3);
        Assert.True(player.actor.animator.GetBool("isWallAdjacent"));
        Assert.True(player.CanJump);
        Host.Seconds(0.3f);
        Assert.True(player.actor.effectExists(player.actor.GetInstanceID() + "vfx_wallslide"));

        // The wall jump pushes away from the wall, so x velocity turns negative, and it uses up
        // the jump the slide gave.
        Press("Jump");
        Host.Seconds(0.1f);
        Assert.True(player.rigid_body.velocity.x < 0f);
        Assert.False(player.CanJump);
        World.NoErrors();
    }

    [Fact]
    public void InteractUsesEveryInteractableUnderTheBody()
    {
        // "far" is within the actor's reach trigger in front, but not under the body.
        InteractableObject_SingleState a = null, b = null, far = null, otherLayer = null;
        Load(() =>
        {
            // a sits on the player's spawn point and b overlaps the body. otherLayer shares a's
            // spot but is moved to the Default layer, so it stays unused because of its layer, not
            // its distance.
            a = Scene.Chest(new Vector3(0f, 1f, 0f));
            b = Scene.Chest(new Vector3(0.3f, 0.4f, 0f));
            far = Scene.Chest(new Vector3(1.2f, 1f, 0f));
            otherLayer = Scene.Chest(new Vector3(0f, 1f, 0f));
            otherLayer.gameObject.layer = LayerMask.NameToLayer("Default");
        });
        // An interactable that has been used reports enabled as false, and this one press must use
        // a and b together.
        Press("Interact");
        Assert.False(a.enabled);
        Assert.False(b.enabled);
        Assert.True(far.enabled);
        Assert.True(otherLayer.enabled);
        World.NoErrors();
    }

    [Fact]
    public void DamageStunsAndKnocksTheBodyAway()
    {
        Load();
        // Running left first gives the player leftward speed, so a positive x velocity after the
        // hit shows the knockback overriding the run.
        Input.SetAxis("Horizontal", -1f);
        Host.Seconds(0.3f);
        // The hit comes from 1 unit left of the player, so the knockback should push right. With
        // hitStun at 0.3 the stun has ended by the 0.5 s check, and the left input, still held,
        // turns the velocity negative again.
        var hit = new Damage(1, 600f, (Vector2)player.transform.position + new Vector2(-1f, 0f)) { hitStun = 0.3f };
        player.takeDamage(hit, null);
        Host.Frames(3);
        // Health starts at 3, as the death tests show, so one point of damage leaves 2.
        Assert.Equal(2, player.Health);
        Assert.True(player.IsStunned);
        Assert.True(player.actor.animator.GetBool("isStunned"));
        Assert.True(player.rigid_body.velocity.x > 0f);
        Host.Seconds(0.5f);
        Assert.False(player.IsStunned);
        Assert.True(player.rigid_body.velocity.x < 0f);
        World.NoErrors();
    }

    [Fact]
    public void DeathExplodesTheBodyCountsItHidesTheHudAndReloadsThroughThePanel()
    {
        Load();
        // Deaths for the active scene are read first, so the check is a relative +1 whatever
        // earlier runs counted.
        int deaths = DataManager.MetaGameStats[SceneManager.GetActiveScene()].deaths;
        // Kept because the reload replaces the player. Unity's overloaded == makes this reference
        // compare equal to null once its object is destroyed.
        Player dead = player;
        // Three points of damage use up the full health of 3.
        player.takeDamage(new Damage(3), null);
        Host.Frames(2);
        Assert.True(player.IsDead);
        // On death, every sprite part of the body becomes a loose physics object: it is moved to
        // the PhysicsObject layer and has its own Rigidbody2D.
        foreach (SpriteRenderer part in player.actor.GetComponentsInChildren<SpriteRenderer>())
        {
            Assert.Equal(LayerMask.NameToLayer("PhysicsObject"), part.gameObject.layer);
            Assert.NotNull(part.GetComponent<Rigidbody2D>());
        }
        Assert.Equal(deaths + 1, DataManager.MetaGameStats[SceneManager.GetActiveScene()].deaths);
        Assert.False(UI_HealthBar_Player.playerBar.gameObject.activeSelf);
        Assert.False(UI_LootCounter.main.gameObject.activeSelf);
        Assert.False(UI_Objectives.Instance.gameObject.activeSelf);
        // The panel is read by field name through Get. It stays hidden right after death and shows
        // within 1.2 s, by which time at least one part has flown more than 2 units from the body.
        GameObject panel = UI_DeathPanel.Instance.Get<GameObject>("panel");
        Assert.False(panel.activeSelf);
        Host.Seconds(1.2f);
        Assert.True(panel.activeSelf);
        Assert.Contains(dead.actor.GetComponentsInChildren<SpriteRenderer>(), p => (p.transform.position - dead.transform.position).magnitude > 2f);
        // Four more seconds cover the reload. The old player is destroyed, and the new Player.main
        // is alive at full health with the health bar shown again.
        Host.Seconds(4f);
        Assert.True(dead == null);
        Assert.False(Player.main.IsDead);
        Assert.Equal(3, Player.main.Health);
        Assert.True(UI_HealthBar_Player.playerBar.gameObject.activeInHierarchy);
        World.NoErrors();
    }

    [Fact]
    public void WithoutADeathPanelTheLevelReloadsAfterFiveSeconds()
    {
        // The death panel is destroyed during setup, so this death has no panel to go through. The
        // checks at 4.5 s (player still there) and at 6.5 s (gone) bracket the five-second reload.
        Load(() => UnityEngine.Object.Destroy(UI_DeathPanel.Instance.gameObject));
        Player dead = player;
        // Five points is more than the health of 3.
        player.takeDamage(new Damage(5), null);
        Host.Seconds(4.5f);
        Assert.False(dead == null);
        Host.Seconds(2f);
        Assert.True(dead == null);
        Assert.False(Player.main.IsDead);
        World.NoErrors();
    }

    [Fact]
    public void ADyingCharacterSpawnsItsItems()
    {
        GuardAI guard = null;
        SpawnItems_Character drops = null;
        // The guard is given the same point for both positions, and Scene.Purse is passed the
        // guard and 31. The guard's death must then produce exactly three spawned objects.
        Load(() => { guard = Scene.Guard(new Vector3(5f, 1f, 0f), new Vector3(5f, 1f, 0f)); drops = Scene.Purse(guard, 31); });
        guard.takeDamage(new Damage(5), player.gameObject);
        Host.Seconds(0.5f);
        Assert.True(guard.IsDead);
        // spawned is read by name through Get, and its keys are the objects the drop created.
        var spawned = drops.Get<Dictionary<GameObject, int>>("spawned");
        Assert.Equal(3, spawned.Count);
        // After 9 s the guard itself is destroyed while every spawned object still exists, so the
        // drops outlive the body that made them.
        Host.Seconds(9f);
        Assert.True(guard == null);
        foreach (GameObject coin in spawned.Keys) Assert.False(coin == null);
        World.NoErrors();
    }

    [Fact]
    public void ActorFlagsEffectsAndColourLayersFollowThePlayer()
    {
        Load();
        Animator anim = player.actor.animator;
        Input.SetAxis("Horizontal", 1f);
        Host.Seconds(0.5f);
        Assert.True(anim.GetBool("isRunning"));
        Input.SetAxis("Horizontal", 0f);
        Host.Frames(3);
        Assert.False(anim.GetBool("isRunning"));

        // Shadow Walk is held rather than pressed. A sound named exactly "stealth" must start
        // within 0.1 s, and by 0.4 s the flag, the tint (0.2, 0.2, 0.4, 0.6) and the stealth
        // effect must all be in place.
        Input.SetButton("Shadow Walk", true);
        Assert.Equal("stealth", Heard(player.actor, "stealth", 0.1f));
        Host.Seconds(0.4f);
        Assert.True(anim.GetBool("isStealthed"));
        Assert.Equal(new Color(0.2f, 0.2f, 0.4f, 0.6f).ToString(), Tint(player.actor));
        Assert.True(player.actor.effectExists(player.GetInstanceID() + "vfx_stealth"));
        // Releasing it for 0.5 s fades the tint back to white and removes the effect.
        Input.SetButton("Shadow Walk", false);
        Host.Seconds(0.5f);
        Assert.False(anim.GetBool("isStealthed"));
        Assert.Equal(Color.white.ToString(), Tint(player.actor));
        Assert.False(player.actor.effectExists(player.GetInstanceID() + "vfx_stealth"));

        // A red flash lowers the green channel below 0.9 within two frames and is gone by 0.5 s,
        // which is past the 0.4 passed in.
        player.actor.flashColor(Color.red, 0.4f, 2);
        Host.Frames(2);
        Assert.True(player.actor.GetComponent<SpriteRenderer>().color.g < 0.9f);
        Host.Seconds(0.5f);
        Assert.Equal(Color.white.ToString(), Tint(player.actor));

        bool ended = false;
        // applyGradient returns a Coroutine. Yielding it inside another coroutine resumes only
        // after that fade finishes, so ended turns true only once the 0.2 s fade has run, and it
        // is checked after 0.4 s.
        IEnumerator Wait(Coroutine fade) { yield return fade; ended = true; }
        player.StartCoroutine(Wait(player.actor.applyGradient(new Gradient(), 0.2f)));
        Host.Seconds(0.4f);
        Assert.True(ended);
        // Asking for an effect name that does not exist gives null.
        Assert.Null(player.actor.playEffectSaved("dust", "no such effect", player.transform, Vector3.zero));
        World.NoErrors();
    }

    [Fact]
    public void FootstepsOnLandingSoundByTheFloorType()
    {
        // None maps to null because Heard returns null when no footstep plays, so a floor with no
        // type must stay silent.
        var steps = new Dictionary<FloorEffects.FloorType, string>
        {
            { FloorEffects.FloorType.Wood, "footstep_wood" }, { FloorEffects.FloorType.Stone, "footstep_stone" },
            { FloorEffects.FloorType.Creaky, "footstep_creaky" }, { FloorEffects.FloorType.None, null }
        };
        foreach (var step in steps)
        {
            // Each entry reloads the world with a thin floor of that type just under the spawn. In
            // C# the foreach variable is a new one on each pass, so each lambda sees its own step.
            Load(() => Scene.Floor(new Vector3(0f, 0.05f, 0f), 4f, 0.1f, step.Key));
            // The jump and its landing within 1.5 s are what must play the floor's footstep.
            Press("Jump");
            Assert.Equal(step.Value, Heard(player.actor, "footstep", 1.5f));
            Assert.True(player.IsGrounded);
        }
        World.NoErrors();
    }

    [Fact]
    public void GamepadTriggersActAsTheStealthButtonAndStartPauses()
    {
        // The test changes Application.platform, so the original is kept and restored in finally
        // even when an assert throws.
        RuntimePlatform platform = Application.platform;
        try
        {
            // Each tuple holds the platform, the suffix of its trigger axis names and the joystick
            // button that acts as Start on that platform.
            foreach (var os in new[] { (RuntimePlatform.WindowsPlayer, "Win", KeyCode.Joystick1Button7), (RuntimePlatform.OSXPlayer, "Mac", KeyCode.Joystick1Button9) })
            {
                Load();
                Application.platform = os.Item1;
                // The left trigger alone turns stealth on. Handing over to the right trigger at
                // 0.5 keeps it on, and only releasing both triggers ends it.
                Input.SetAxis("Left Trigger " + os.Item2, 1f);
                Host.Frames(2);
                Assert.True(player.IsStealthed);
                Input.SetAxis("Right Trigger " + os.Item2, 0.5f);
                Input.SetAxis("Left Trigger " + os.Item2, 0f);
                Host.Frames(2);
                Assert.True(player.IsStealthed);
                Input.SetAxis("Right Trigger " + os.Item2, 0f);
                Host.Frames(2);
                Assert.False(player.IsStealthed);

                // pauseMenu is read from the menu manager by field name.
                GameObject pause = UI_MenuManager.Instance.Get<GameObject>("pauseMenu");
                Input.SetKey(os.Item3, true);
                Host.Frames(2);
                Assert.True(pause.activeSelf);
                Assert.True(PauseGame.Paused);
                Input.SetKey(os.Item3, false);
                Host.Frame();
                // Escape closes the pause menu again, so the next platform in the loop starts
                // unpaused.
                Input.SetKey(KeyCode.Escape, true);
                Host.Frames(2);
                Assert.False(pause.activeSelf);
            }
        }
        finally { Application.platform = platform; }
    }

    [Fact]
    public void TheRightStickAimsOnAPadAndItsEdgesActAsTheAbilityButton()
    {
        RuntimePlatform platform = Application.platform;
        try
        {
            // No ability to use: only the mapping is read here.
            Load(() => UnityEngine.Object.Destroy(AbilityController.main.gameObject));
            // Windows is set after Load, matching the Win suffix on the right-stick axis names
            // used below.
            Application.platform = RuntimePlatform.WindowsPlayer;
            // The aim axis and the stick point different ways, so the result shows which source
            // GetAiming uses. With no pad named, it returns the aim axes, (-1, 0).
            Input.SetAxis("Aim Horizontal", -1f);
            Input.SetAxis("Right Stick X Win", 0.6f);
            Input.SetAxis("Right Stick Y Win", 0.8f);
            Host.Frame();
            Assert.Equal(new Vector2(-1f, 0f), InputManager.GetAiming());
            // Moving the stick off centre acts as the ability button: AbilityDown is true on the
            // first frame only, Ability while the stick stays out, and AbilityUp only on the first
            // frame back at centre.
            Assert.True(InputManager.AbilityDown());
            Host.Frame();
            Assert.False(InputManager.AbilityDown());
            Assert.True(InputManager.Ability());
            // A non-empty joystick name switches GetAiming to the right stick, (0.6, 0.8), with no
            // frame needed in between.
            Input.JoystickNames = new[] { "Pad" };
            Assert.Equal(new Vector2(0.6f, 0.8f), InputManager.GetAiming());
            // An unplugged pad leaves an empty name: aiming is back on the aim axes.
            Input.JoystickNames = new[] { "" };
            Assert.Equal(new Vector2(-1f, 0f), InputManager.GetAiming());
            Input.SetAxis("Right Stick X Win", 0f);
            Input.SetAxis("Right Stick Y Win", 0f);
            Host.Frame();
            Assert.True(InputManager.AbilityUp());
            Host.Frame();
            Assert.False(InputManager.AbilityUp());
            World.NoErrors();
        }
        finally { Application.platform = platform; }
    }

    [Fact]
    public void AFullHorizontalPressIsATapOnItsFirstFrameOnly()
    {
        // A tap is reported only on the first frame at full deflection, and not again while the
        // axis is held.
        Load();
        Input.SetAxis("Horizontal", 1f);
        Host.Frame();
        Assert.True(InputManager.DirectionalTapRight());
        Host.Frame();
        Assert.False(InputManager.DirectionalTapRight());
        // Half deflection comes first, then full. The left tap is still reported on the frame the
        // axis reaches -1, and no right tap is reported.
        Input.SetAxis("Horizontal", -0.5f);
        Host.Frame();
        Input.SetAxis("Horizontal", -1f);
        Host.Frame();
        Assert.True(InputManager.DirectionalTapLeft());
        Assert.False(InputManager.DirectionalTapRight());
    }

}
