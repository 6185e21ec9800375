using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AbilityTests
{
    Player player;
    AbilityController abilities;
    GuardAI guard;
    GameObject hud;

    /// <summary>A level with the full ability set, the player at the origin and guards posted where given.</summary>
    void Load(params Vector3[] guards)
    {
        World.Load(() =>
        {
            Scene.MainCamera();
            Scene.Managers();
            hud = Scene.Hud();
            abilities = Scene.AllAbilities();
            Scene.Make("Inventory", Vector3.zero).AddComponent<PlayerInventory>().gameObject.SetActive(true);
            Scene.Solid("Floor", new Vector3(0f, -0.5f, 0f), 60f, 1f);
            player = Scene.Player(new Vector3(0f, 1f, 0f));
            foreach (Vector3 at in guards) guard = Scene.Guard(at, at);
        });
        Host.Seconds(0.3f);
    }

    T Ability<T>() where T : PlayerAbility { return abilities.GetComponentInChildren<T>(true); }

    static void Press(string button)
    {
        Input.SetButton(button, true);
        Host.Frames(2);
        Input.SetButton(button, false);
        Host.Frame();
    }

    static void Key(KeyCode key)
    {
        Input.SetKey(key, true);
        Host.Frame();
        Input.SetKey(key, false);
        Host.Frame();
    }

    static Transform Find(Transform t, string name)
    {
        foreach (Transform c in t.GetComponentsInChildren<Transform>(true)) if (c.name == name) return c;
        return null;
    }

    /// <summary>Holds the ability button to aim, presses attack to throw, lets go.</summary>
    Missile_DaggerThrow Throw()
    {
        Input.SetButton("Use Ability", true);
        Host.Frames(3);
        Press("Attack");
        Input.SetButton("Use Ability", false);
        Host.Frame();
        return PlayerAbility_DaggerThrow.main.Get<Missile_DaggerThrow>("missile");
    }

    void Unlock<T>() where T : PlayerAbility
    {
        Ability<T>().enabled = true;
        abilities.buildBar();
    }

    // A1: hotkeys select, the bar marks the selection, use starts the cooldown shown on the cooldown bar.
    [Fact]
    public void AHotkeySelectsAnAbilityWhoseUseStartsItsCooldown()
    {
        Load();
        Unlock<PlayerAbility_Flashbang>();
        Key(KeyCode.Alpha3);
        var flash = Ability<PlayerAbility_Flashbang>();
        Assert.Same(flash, abilities.Selected);
        Transform bar = UI_AbilitySelectionBar.main.transform;
        Assert.Equal(1f, Find(bar, "Flashbang").GetComponent<Image>().color.a);
        Assert.True(Find(bar, "Dagger Throw").GetComponent<Image>().color.a < 1f);

        Press("Use Ability");
        Assert.True(flash.cooldown.isActive());
        Assert.NotNull(Find(UI_CooldownBar.main.transform, "Flashbang"));
        Host.Seconds(3f);
        Assert.False(flash.cooldown.isActive());
        Assert.Null(Find(UI_CooldownBar.main.transform, "Flashbang"));
        World.NoErrors();
    }

    // A1: isSelected answers for the active ability selected (it read the list of all abilities).
    [Fact]
    public void ScrollingSkipsLockedAbilitiesWrapsAndIsSelectedFollows()
    {
        Load();
        Unlock<PlayerAbility_Flashbang>();
        var dagger = Ability<PlayerAbility_DaggerThrow>();
        var flash = Ability<PlayerAbility_Flashbang>();
        Assert.True(abilities.isSelected(dagger));

        Input.SetAxis("Mouse ScrollWheel", 1f);
        Host.Frame();
        Input.SetAxis("Mouse ScrollWheel", 0f);
        Assert.Same(flash, abilities.Selected);
        Assert.True(abilities.isSelected(flash));
        Assert.False(abilities.isSelected(dagger));

        Press("Select Up");
        Assert.Same(dagger, abilities.Selected);
        Press("Select Down");
        Assert.Same(flash, abilities.Selected);
        Key(KeyCode.Alpha2);
        Assert.Same(flash, abilities.Selected);
    }

    // A1: in a scene without a selection bar, scrolling and hotkeys still select (they threw).
    [Fact]
    public void SelectingWorksInASceneWithoutASelectionBar()
    {
        World.Load(() =>
        {
            Scene.MainCamera();
            Scene.Managers();
            abilities = Scene.AllAbilities();
            Scene.Solid("Floor", new Vector3(0f, -0.5f, 0f), 60f, 1f);
            player = Scene.Player(new Vector3(0f, 1f, 0f));
        });
        UI_AbilitySelectionBar.main = null; // as after a launch: no bar has been built
        Host.Seconds(0.3f);
        Ability<PlayerAbility_Flashbang>().enabled = true;
        Key(KeyCode.Alpha3);
        Assert.Same(Ability<PlayerAbility_Flashbang>(), abilities.Selected);
        Press("Select Up");
        Assert.Same(Ability<PlayerAbility_DaggerThrow>(), abilities.Selected);
        World.NoErrors();
    }

    // A1: the unlocks are in the saved game; loading it brings them back and rebuilds the bar.
    [Fact]
    public void UnlocksAreKeptInTheSavedGame()
    {
        Load();
        Unlock<PlayerAbility_SmokeBomb>();
        Key(KeyCode.F3);
        Ability<PlayerAbility_SmokeBomb>().enabled = false;
        Ability<PlayerAbility_Passive_Dash>().enabled = false;
        Key(KeyCode.F4);
        Assert.True(Ability<PlayerAbility_SmokeBomb>().enabled);
        Assert.True(Ability<PlayerAbility_Passive_Dash>().enabled);
        Assert.False(Ability<PlayerAbility_Passive_SpinAttack>().enabled);
        Assert.NotNull(Find(UI_AbilitySelectionBar.main.transform, "Smoke Bomb"));
        World.NoErrors();
    }

    // A2: the aim line runs the full line length (it was half) and letting go after the snap time
    // ends the aim; a throw sticks in a guard and stuns it; holding the button until the bar fills
    // recalls the dagger.
    [Fact]
    public void TheDaggerStunsAGuardAndHoldingRecallsIt()
    {
        Load(new Vector3(5f, 1f, 0f));
        Input.SetButton("Use Ability", true);
        Host.Frames(3);
        LinearTargeting aim = player.GetComponent<LinearTargeting>();
        Assert.Equal(6f, aim.Line.getDist(), 2);
        Host.Seconds(0.2f);
        Input.SetButton("Use Ability", false);
        Host.Frame();
        Assert.True(aim == null);
        Assert.True(player.CanAttack);

        Missile_DaggerThrow dagger = Throw();
        Assert.False(Player._Actor.HasWeapon);
        Host.Seconds(0.7f);
        Assert.True(guard.IsStunned);
        Assert.Equal(2, guard.Health);

        Input.SetButton("Use Ability", true);
        Host.Seconds(0.5f);
        Assert.True(player.IsChanneling);
        Host.Seconds(0.8f);
        Input.SetButton("Use Ability", false);
        Host.Frame();
        Assert.True(Player._Actor.HasWeapon);
        Assert.False(player.IsChanneling);
        Assert.True(player.IsControllable);
        Assert.True(dagger == null);
        World.NoErrors();
    }

    // A2: a recall without a stun ends the cooldown, one after a stun keeps it; while the dagger
    // is out no second one is thrown.
    [Fact]
    public void OnlyARecallWithoutAStunEndsTheCooldownAndOneDaggerFlies()
    {
        Load(new Vector3(3f, 1f, 0f));
        var ability = Ability<PlayerAbility_DaggerThrow>();
        Throw();
        Host.Seconds(1f);
        Input.SetButton("Use Ability", true);
        Host.Seconds(1.1f);
        Input.SetButton("Use Ability", false);
        Assert.True(Player._Actor.HasWeapon);
        Assert.True(ability.cooldown.isActive());

        Load();
        ability = Ability<PlayerAbility_DaggerThrow>();
        Input.SetAxis("Aim Vertical", -1f);
        Throw();
        Host.Seconds(0.3f);
        Press("Interact");
        Assert.True(Player._Actor.HasWeapon);
        Assert.False(ability.cooldown.isActive());
        Missile_DaggerThrow first = Throw();
        Host.Seconds(4.1f);
        Assert.Same(first, Throw());
    }

    // A2: letting go mid-recall drops the bar, so the next hold starts from zero.
    [Fact]
    public void LettingGoMidRecallStartsItOver()
    {
        Load();
        Throw();
        Host.Seconds(1.1f);
        Input.SetButton("Use Ability", true);
        Host.Seconds(0.7f);
        Input.SetButton("Use Ability", false);
        Host.Frame();
        Assert.False(player.IsChanneling);
        Input.SetButton("Use Ability", true);
        Host.Seconds(0.7f);
        Assert.False(Player._Actor.HasWeapon);
        Host.Seconds(0.4f);
        Assert.True(Player._Actor.HasWeapon);
    }

    // A2: a dagger that drops off one stunned guard onto another stuns that one too (its recall
    // helper was destroyed at the first stun's end and then used again).
    [Fact]
    public void ADaggerDroppingOffOneGuardStunsTheNext()
    {
        GuardAI other = null;
        World.Load(() =>
        {
            Scene.MainCamera();
            Scene.Managers();
            Scene.Hud();
            abilities = Scene.AllAbilities();
            Scene.Solid("Floor", new Vector3(0f, -0.5f, 0f), 60f, 1f);
            player = Scene.Player(new Vector3(0f, 1f, 0f));
            guard = Scene.Guard(new Vector3(5f, 1f, 0f), new Vector3(5f, 1f, 0f));
            other = Scene.Guard(new Vector3(9f, 1f, 0f), new Vector3(9f, 1f, 0f), new Vector3(1f, 1f, 0f));
        });
        Host.Seconds(0.3f);
        Throw();
        Host.Seconds(0.5f);
        Assert.True(guard.IsStunned);
        Assert.False(other.IsStunned);
        Host.Seconds(2.2f);
        Assert.True(other.IsStunned);
        World.NoErrors();
    }

    // A3: the smoke bomb flies along the aim line and its cloud hides the player from the guard.
    [Fact]
    public void TheSmokeBombsCloudBlocksAGuardsView()
    {
        Load(new Vector3(6f, 1f, 0f));
        Unlock<PlayerAbility_SmokeBomb>();
        Key(KeyCode.Alpha2);
        Assert.True(guard.isVisible(player));
        Input.SetAxis("Aim Horizontal", 1f);
        Input.SetAxis("Aim Vertical", -0.3f);
        Throw();
        Input.SetAxis("Aim Horizontal", 0f);
        Input.SetAxis("Aim Vertical", 0f);
        Host.Seconds(1f);
        Assert.False(guard.isVisible(player));
        Assert.True(Ability<PlayerAbility_SmokeBomb>().cooldown.isActive());
        Host.Seconds(4f);
        Assert.True(guard.isVisible(player));
        World.NoErrors();
    }

    // A4: the flashbang keeps the player's run speed, drops at dropSpeed and flashes where it lands.
    [Fact]
    public void TheFlashbangDropsWithThePlayersSpeedAndFlashes()
    {
        Load();
        Unlock<PlayerAbility_Flashbang>();
        Key(KeyCode.Alpha3);
        Input.SetAxis("Horizontal", 1f);
        Host.Seconds(0.5f);
        Press("Jump");
        Host.Seconds(0.1f);
        Input.SetButton("Use Ability", true);
        Host.Frame();
        Input.SetButton("Use Ability", false);
        Vector2 at = player.transform.position;
        RaycastHit2D hit = Physics2D.Linecast(at, at + new Vector2(0f, -3f), LayerMask.GetMask("Missile"));
        Assert.NotNull(hit.collider);
        Vector2 v = hit.collider.GetComponent<Rigidbody2D>().velocity;
        Assert.Equal(player.rigid_body.velocity.x, v.x, 1);
        Assert.Equal(-4f, v.y, 0);
        Image overlay = Find(hud.transform, "ColorOverlay").GetComponent<Image>();
        Host.Seconds(0.6f);
        Assert.True(overlay.color.a > 0f);
        World.NoErrors();
    }

    // A5: the Shadowstep button dashes at speed with gravity off and guards passable, then gives
    // control back and cools down.
    [Fact]
    public void ShadowstepDashesThroughAGuardAndCoolsDown()
    {
        Load(new Vector3(2f, 1f, 0f));
        var dash = Ability<PlayerAbility_Passive_Dash>();
        Press("Shadowstep");
        Assert.False(player.IsControllable);
        Assert.True(player.rigid_body.velocity.x > 9f);
        Host.Seconds(0.4f);
        Assert.True(player.transform.position.x > guard.transform.position.x);
        Assert.True(player.IsControllable);
        Assert.True(dash.cooldown.isActive());
        Press("Shadowstep");
        Assert.True(player.IsControllable);
        World.NoErrors();
    }

    // A5: two taps the same way inside the window dash; a tap each way does not.
    [Fact]
    public void ADoubleTapDashesButTapsBothWaysDoNot()
    {
        Load();
        foreach (float second in new[] { -1f, 1f })
        {
            Input.SetAxis("Horizontal", 1f);
            Host.Frame();
            Input.SetAxis("Horizontal", 0f);
            Host.Frame();
            Input.SetAxis("Horizontal", second);
            Host.Frames(2);
            Assert.Equal(second > 0f, !player.IsControllable);
            Input.SetAxis("Horizontal", 0f);
            Host.Seconds(0.5f);
        }
    }

    // A6: using the shop offers the skill; buying with too little gold changes nothing, with enough
    // it unlocks the skill, takes the gold and puts it on the bar.
    [Fact]
    public void TheSkillShopSellsASkillOnlyForEnoughGold()
    {
        Load();
        Scene.SkillShop(new Vector3(0f, 1f, 0f), 3, 50);
        Host.Frame();
        PlayerInventory.master.Gold = 49;
        Text message = Find(hud.transform, "Message").GetComponent<Text>();

        Press("Interact");
        Assert.Contains("Smoke Bomb", message.text);
        ((Button)Selectable.Selected).Click();
        Host.Frame();
        Assert.Equal("Not enough gold!", message.text);
        Assert.Equal(49, PlayerInventory.master.Gold);
        Assert.False(Ability<PlayerAbility_SmokeBomb>().enabled);

        PlayerInventory.master.Gold = 50;
        Host.Seconds(0.6f);
        Press("Interact");
        ((Button)Selectable.Selected).Click();
        Host.Frame();
        Assert.Contains("You purchased", message.text);
        Assert.Equal(0, PlayerInventory.master.Gold);
        Assert.True(Ability<PlayerAbility_SmokeBomb>().enabled);
        Assert.NotNull(Find(UI_AbilitySelectionBar.main.transform, "Smoke Bomb"));
        World.NoErrors();
    }
}
