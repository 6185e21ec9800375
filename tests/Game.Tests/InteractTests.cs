/*
 * Exercises the player's interactions with chests, switches, seats, timed holds, doors and gates,
 * signal chains, winches, elevators, gems, pickups, item requirements, crafting, pedestals and
 * physics props. Load builds a level with the player at (0, 1, 0), captures the inventory
 * singleton and lets 0.3 s pass; most props are placed at here, just under the player, so one
 * Press reaches them. Press taps a button, Hold keeps Interact down for a set time, and WalkTo
 * steers the player horizontally. Tests then read component state, the inventory and the UI.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class InteractTests
{
    Player player;
    /// <summary>
    /// Taken from PlayerInventory.master during Load, so Give and the checks act on the inventory
    /// the game uses.
    /// </summary>
    PlayerInventory inventory;
    /// <summary>
    /// Just below the player's spawn at (0, 1, 0), within reach without walking.
    /// </summary>
    static readonly Vector3 here = new Vector3(0f, 0.8f, 0f);

    void Load(Action build = null)
    {
        World.Load(() => { World.Level(); inventory = PlayerInventory.master; player = Scene.Player(new Vector3(0f, 1f, 0f)); if (build != null) build(); });
        Host.Seconds(0.3f);
    }

    static void Press(string button = "Interact")
    {
        Input.SetButton(button, true);
        Host.Frames(2);
        Input.SetButton(button, false);
        Host.Frames(2);
    }

    static void Hold(float seconds)
    {
        Input.SetButton("Interact", true);
        Host.Seconds(seconds);
        Input.SetButton("Interact", false);
        Host.Frames(2);
    }

    void WalkTo(float x)
    {
        // Direction comes from the sign of the distance; the loop stops within 0.2 of x or after
        // 300 frames, then 0.5 s lets the player stop.
        Input.SetAxis("Horizontal", Mathf.Sign(x - player.transform.position.x));
        for (int i = 0; i < 300 && Mathf.Abs(player.transform.position.x - x) > 0.2f; i++) Host.Frame();
        Input.SetAxis("Horizontal", 0f);
        Host.Seconds(0.5f);
    }

    void Give(string item, int count)
    {
        // Adds count separate items, each with an icon path built from the item name.
        for (int i = 0; i < count; i++) inventory.addItem(new InventoryItem(item, "UI/InventoryIcons/" + item));
    }

    /// <summary>A hidden bridge and the enabler that shows (or toggles) it when signalled.</summary>
    static GameObject Shows(out GameObject bridge, EnableObjects.ControlType control = EnableObjects.ControlType.Enable)
    {
        // The bridge starts inactive, as the tests assert before any signal.
        bridge = Scene.Make("Bridge", new Vector3(5f, 0f, 0f));
        // The enabler's GameObject is returned so a lever, relay, winch, gem or pedestal can
        // target it.
        return Scene.Enabler(new Vector3(10f, 0.8f, 0f), control, bridge).gameObject;
    }

    // I1
    [Fact]
    public void PressingInteractOpensTheChestOnceAndPicksUpWhatFellOut()
    {
        InteractableObject_SingleState chest = null;
        Load(() => chest = Scene.LootChest(here, "Items/Shadow Scroll"));
        // Opening only spills the scroll as a pickup; the second press, after 0.5 s, takes it into
        // the inventory.
        Press();
        Assert.False(chest.enabled);
        Assert.False(inventory.hasItem("Shadow Scroll"));
        Host.Seconds(0.5f);
        Press();
        Assert.True(inventory.hasItem("Shadow Scroll"));
        World.NoErrors();
    }

    [Fact]
    public void SwitchStepsThroughItsStatesAfterEachCooldownAndWraps()
    {
        InteractableObject_MultiState s = null;
        // Two states with a 0.5 s cooldown: the second press inside the cooldown leaves the state
        // at 1, and the press after it wraps 1 to 0.
        Load(() => s = Scene.Switch(here, 2, 0.5f));
        Press();
        Assert.Equal(1, s.getState());
        Press();
        Assert.Equal(1, s.getState());
        Host.Seconds(0.5f);
        Press();
        Assert.Equal(0, s.getState());
        World.NoErrors();
    }

    [Fact]
    public void UsingASeatTakesControlUntilUsedAgainThenCoolsDown()
    {
        InteractableObject_UseState seat = null;
        Load(() => seat = Scene.Seat(here, 1f));
        Press();
        Assert.False(player.IsControllable);
        // Releasing the seat directly gives control back; the press right after is ignored during
        // the 1 s cooldown.
        seat.setUsedState(false);
        Assert.True(player.IsControllable);
        Press();
        Assert.True(player.IsControllable);
        Host.Seconds(1f);
        Press();
        Assert.False(player.IsControllable);
        World.NoErrors();
    }

    // I2
    [Fact]
    public void HoldingInteractFillsTheBarThenOpensTheStash()
    {
        InteractableObject_InteractTime_SingleState stash = null;
        Load(() => stash = Scene.Stash(here, 1f, "Items/Shadow Scroll"));
        Input.SetButton("Interact", true);
        Host.Seconds(0.5f);
        // Reads the private bar field while the hold is under way.
        UI_WorldProgressBar bar = stash.Get<UI_WorldProgressBar>("bar");
        Assert.NotNull(bar);
        // Halfway through the 1 s hold, the fill is about 0.5 / 1 = 0.5.
        Assert.InRange(bar.GetComponent<Image>().fillAmount, 0.4f, 0.6f);
        Assert.True(stash.enabled);
        Host.Seconds(0.6f);
        Input.SetButton("Interact", false);
        Host.Frames(2);
        Assert.False(stash.enabled);
        // The bar is destroyed once the stash opens; Unity's overloaded == reports it as null.
        Assert.True(bar == null);
        World.NoErrors();
    }

    [Fact]
    public void LettingGoEarlyOrWalkingAwayCancelsTheHold()
    {
        InteractableObject_InteractTime_SingleState stash = null;
        Load(() => stash = Scene.Stash(here, 1f));
        Hold(0.5f);
        // Releasing after 0.5 s clears the bar.
        Assert.Null(stash.Get<UI_WorldProgressBar>("bar"));
        // A second hold of 0.6 s is not added to the first 0.5 s, so the stash stays shut.
        Hold(0.6f);
        Assert.True(stash.enabled);
        Input.SetButton("Interact", true);
        // Holding while walking right for 1.5 s moves the player out of range, so even a hold
        // longer than 1 s does not open it.
        Input.SetAxis("Horizontal", 1f);
        Host.Seconds(1.5f);
        Assert.True(stash.enabled);
        World.NoErrors();
    }

    // I3
    [Fact]
    public void LockedDoorOpensOnlyWithItsKeyAndUsesItUp()
    {
        IntObj_Door_SingleState door = null;
        Load(() => door = Scene.ItemDoor(here, "Stairwell Key"));
        Press();
        Assert.True(door.enabled);
        Give("Stairwell Key", 1);
        Press();
        Assert.False(door.enabled);
        // An opened door moves its leaf to the Doodads layer and sorting order -20.
        Assert.Equal(LayerMask.NameToLayer("Doodads"), door.doorComponent.layer);
        Assert.Equal(-20, door.doorComponent.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.False(inventory.hasItem("Stairwell Key"));
        World.NoErrors();
    }

    [Fact]
    public void SealedDoorNeverOpensAndKeepsTheKey()
    {
        IntObj_Door_SingleState door = null;
        // The trailing arguments make this door stay shut even with the right key in the
        // inventory.
        Load(() => door = Scene.ItemDoor(here, "Stairwell Key", 1, true));
        Give("Stairwell Key", 1);
        Press();
        Assert.True(door.enabled);
        Assert.True(inventory.hasItem("Stairwell Key"));
        World.NoErrors();
    }

    [Fact]
    public void GateNeedsAllItsKeysPaysOnceAndSwingsBackAndForth()
    {
        IntObj_Door_MultiState gate = null;
        // The gate needs 2 keys; the 5 matches the -5 sorting order the open leaf takes.
        Load(() => gate = Scene.Gate(here, "Stairwell Key", 2, 5));
        Give("Stairwell Key", 1);
        Press();
        Assert.Equal(0, gate.getState());
        // Three keys in all: opening pays 2 and leaves 1.
        Give("Stairwell Key", 2);
        Press();
        Assert.Equal(1, gate.getState());
        Assert.Equal(1, inventory.countItem("Stairwell Key"));
        SpriteRenderer leaf = gate.doorComponent.GetComponent<SpriteRenderer>();
        Assert.Equal(-5, leaf.sortingOrder);
        Host.Seconds(0.5f);
        Press();
        // Closing after 0.5 s restores sorting order 0 and takes no more keys.
        Assert.Equal(0, gate.getState());
        Assert.Equal(0, leaf.sortingOrder);
        Assert.Equal(1, inventory.countItem("Stairwell Key"));
        World.NoErrors();
    }

    // I4
    [Fact]
    public void LeverSignalsAnEnablerThatShowsAHiddenBridge()
    {
        GameObject bridge = null;
        Load(() => Scene.SignalLever(here, Shows(out bridge)));
        Assert.False(bridge.activeSelf);
        Press();
        Assert.True(bridge.activeSelf);
        World.NoErrors();
    }

    [Fact]
    public void RelayFiresOnlyOnceEnoughOnSignalsCameIn()
    {
        GameObject light = null;
        // The relay needs 2 signals before it signals a toggling enabler, so the first lever press
        // leaves the light hidden.
        Load(() => Scene.SignalLever(here, Scene.Relay(new Vector3(12f, 0.8f, 0f), 2, Shows(out light, EnableObjects.ControlType.Toggle)).gameObject));
        Press();
        Assert.False(light.activeSelf);
        Host.Seconds(0.5f);
        Press();
        Assert.True(light.activeSelf);
        World.NoErrors();
    }

    [Fact]
    public void WinchHeldToTheEndSignalsItsTargetsPastOneWithNothingToControl()
    {
        GameObject bridge = null;
        IntObj_Controller_InteractTime winch = null;
        Load(() =>
        {
            GameObject rope = Scene.Make("Rope", new Vector3(3f, 0f, 0f));
            // The rope is set active so the winch has one target already shown besides the hidden
            // bridge.
            rope.SetActive(true);
            winch = Scene.Winch(here, 0.5f, rope, Shows(out bridge));
        });
        // Held 0.7 s, past the 0.5 s needed, the winch moves to state 1 and shows the bridge.
        Hold(0.7f);
        Assert.Equal(1, winch.getState());
        Assert.True(bridge.activeSelf);
        World.NoErrors();
    }

    [Fact]
    public void WinchSavedDuringItsCooldownCanBeUsedAgainAfterALoad()
    {
        IntObj_Controller_InteractTime winch = null;
        Load(() => winch = Scene.Winch(here, 0.5f));
        Hold(0.7f);
        Assert.False(winch.enabled);
        // Saved while the winch is disabled after use; the state is loaded into a fresh winch in a
        // newly built level.
        PackagedComponent saved = winch.save();
        Load(() => winch = Scene.Winch(here, 0.5f));
        winch.load(saved);
        Host.Seconds(1f);
        // After 1 s the loaded winch is enabled again rather than staying disabled.
        Assert.True(winch.enabled);
        World.NoErrors();
    }

    // I5
    [Fact]
    public void CallButtonBringsTheElevatorAndANewStopExtendsItsRun()
    {
        MovingPlatform_Elevator elevator = null;
        Load(() =>
        {
            // The elevator at (5, 0) starts off with one stop at y = 4.
            elevator = Scene.Elevator(new Vector3(5f, 0f, 0f), 4f, false, new Vector3(5f, 4f, 0f));
            Scene.CallButton(here, elevator, 2);
            Scene.NewStop(new Vector3(-3f, 0.8f, 0f), elevator, new Vector3(5f, 8f, 0f), 2);
        });
        Host.Seconds(1f);
        // With no call, it has not moved after 1 s.
        Assert.Equal(0f, elevator.transform.position.y, 3);
        Press();
        Host.Seconds(2f);
        Assert.Equal(4f, elevator.transform.position.y, 3);
        // The NewStop button at x = -3 adds a stop at y = 8; walking back and pressing the call
        // button sends the elevator to it.
        WalkTo(-3f);
        Press();
        WalkTo(0f);
        Press();
        Host.Seconds(2f);
        Assert.Equal(8f, elevator.transform.position.y, 3);
        World.NoErrors();
    }

    [Fact]
    public void ElevatorThatStartsOnStillAnswersACall()
    {
        MovingPlatform_Elevator elevator = null;
        Load(() =>
        {
            // Started on, it reaches its stop at y = 4 on its own, and a call brings it back to y
            // = 0.
            elevator = Scene.Elevator(new Vector3(5f, 0f, 0f), 4f, true, new Vector3(5f, 4f, 0f));
            Scene.CallButton(here, elevator, 0);
        });
        Host.Seconds(2f);
        Assert.Equal(4f, elevator.transform.position.y, 3);
        Press();
        Host.Seconds(2f);
        Assert.Equal(0f, elevator.transform.position.y, 3);
        World.NoErrors();
    }

    // I6
    [Fact]
    public void StrikingAGemLightsItAndSignalsButInteractDoesNot()
    {
        IntObj_TriggerGem gem = null;
        GameObject bridge = null;
        // At x = 0.7 the gem is within both the interact reach and the swing.
        Load(() => gem = Scene.Gem(new Vector3(0.7f, 0.8f, 0f), Shows(out bridge)));
        Press();
        Assert.Equal(0, gem.getState());
        Press("Attack");
        Host.Seconds(0.5f);
        Assert.Equal(1, gem.getState());
        Assert.True(bridge.activeSelf);
        // A lit gem turns cyan, (0, 1, 1).
        Assert.Equal(new Color(0f, 1f, 1f), gem.gem.color);
        World.NoErrors();
    }

    [Fact]
    public void TimedGemStaysLitForItsTimerThenGoesDarkByItself()
    {
        IntObj_TriggerGem_Timed gem = null;
        GameObject light = null;
        // A 2 s timer driving a toggling enabler, so going dark hides the light again.
        Load(() => gem = Scene.TimedGem(new Vector3(0.7f, 0.8f, 0f), 2f, Shows(out light, EnableObjects.ControlType.Toggle)));
        Press("Attack");
        Host.Seconds(0.6f);
        Assert.Equal(1, gem.getState());
        Assert.True(light.activeSelf);
        Press("Attack");
        Host.Seconds(0.3f);
        Assert.Equal(1, gem.getState());
        // About 2.4 s after the first strike, the gem is dark and the light is toggled off again.
        Host.Seconds(1.5f);
        Assert.Equal(0, gem.getState());
        Assert.False(light.activeSelf);
        World.NoErrors();
    }

    [Fact]
    public void GemsStruckIntoAStatePastTheirLastColourRaiseNoError()
    {
        IntObj_TriggerGem gem = null;
        IntObj_TriggerGem_Timed timed = null;
        // Both gems share one position, so each swing can strike both.
        Load(() => { gem = Scene.Gem(new Vector3(0.7f, 0.8f, 0f)); timed = Scene.TimedGem(new Vector3(0.7f, 0.8f, 0f), 0.5f); });
        // Repeating entry 1 adds a third state, index 2, with no colour beyond the last one.
        gem.states = new[] { gem.states[0], gem.states[1], gem.states[1] };
        timed.states = new[] { timed.states[0], timed.states[1], timed.states[1] };
        Press("Attack");
        Host.Seconds(1f);
        Assert.Equal(2, timed.getState());
        Press("Attack");
        Host.Seconds(0.5f);
        Assert.Equal(2, gem.getState());
        World.NoErrors();
    }

    // I7
    [Fact]
    public void PickingUpAKeyFillsTheInventoryBarAndACoinRaisesGold()
    {
        GameObject key = null;
        Load(() => { key = Scene.Place("Items/Stairwell Key", here); Scene.Place("Coins/Coin_Gold", new Vector3(3f, 0.2f, 0f)); });
        Press();
        Assert.True(inventory.hasItem("Stairwell Key"));
        // The first child of the inventory bar is named after the picked-up item.
        Assert.Equal("Stairwell Key", UI_InventoryBar.main.transform.GetChild(0).name);
        Assert.True(key == null);
        // Walking onto the coin at x = 3 collects it with no press and adds 25 to gold, the
        // counter text and the level's total.
        WalkTo(3f);
        Assert.Equal(25, inventory.Gold);
        Assert.Equal("25", UI_LootCounter.main.GetComponent<Text>().text);
        Assert.Equal(25, LevelManager.current.goldFound);
        World.NoErrors();
    }

    [Fact]
    public void TheInventoryKeepsGoldAndItemsAcrossALevelReload()
    {
        Load();
        inventory.Gold = 40;
        Give("Stairwell Key", 1);
        PlayerInventory kept = inventory;
        // Reloading scene 0 keeps the same master inventory object along with its gold and items,
        // and the counter shows 40.
        SceneManager.LoadScene(0);
        Host.Frames(2);
        Assert.True(kept == PlayerInventory.master);
        Assert.Equal(40, PlayerInventory.master.Gold);
        Assert.True(PlayerInventory.master.hasItem("Stairwell Key"));
        Assert.Equal("40", UI_LootCounter.main.GetComponent<Text>().text);
        World.NoErrors();
    }

    // I8
    [Fact]
    public void ItemGateTakesItsPriceOnceThenOpensTheChest()
    {
        IntObj_ItemRequirement gate = null;
        Load(() => gate = Scene.ItemGate(here, "Shadow Scroll", 2, "Coins/Coin_Gold"));
        // GetComponents also returns the gate, which the c != gate test excludes, so only the
        // other single-state component is kept as the chest.
        InteractableObject_SingleState chest = Array.Find(gate.GetComponents<InteractableObject_SingleState>(), c => c != gate);
        Give("Shadow Scroll", 1);
        Press();
        Assert.False(chest.enabled);
        Give("Shadow Scroll", 2);
        // With three scrolls, the gate takes its price of 2 once, leaving 1.
        Press();
        Assert.False(gate.enabled);
        Assert.False(chest.enabled);
        Assert.Equal(1, inventory.countItem("Shadow Scroll"));
        Host.Seconds(2f);
        // Within 2 s, gold rises to 25 from the coin given out.
        Assert.Equal(25, inventory.Gold);
        World.NoErrors();
    }

    [Fact]
    public void CraftingStationNeedsItsItemsBeforeTheHoldStartsThenMakesItsProduct()
    {
        IntObj_CraftingStation station = null;
        Load(() => station = Scene.CraftingStation(here, 0.5f, "Shadow Scroll", 2, "Items/Stairwell Key"));
        Give("Shadow Scroll", 1);
        // With one of the two scrolls, a 0.8 s hold over the 0.5 s time does not complete.
        Hold(0.8f);
        Assert.True(station.enabled);
        Give("Shadow Scroll", 1);
        Hold(0.8f);
        Assert.False(station.enabled);
        // The product appears as a pickup; 0.3 s later a press collects it.
        Host.Seconds(0.3f);
        Press();
        Assert.True(inventory.hasItem("Stairwell Key"));
        World.NoErrors();
    }

    [Fact]
    public void PedestalTakesTheItemAndSignals()
    {
        GameObject bridge = null;
        // The pedestal signals the enabler only when it receives the scroll.
        Load(() => Scene.Pedestal(here, "Shadow Scroll", Shows(out bridge)));
        Press();
        Assert.False(bridge.activeSelf);
        Give("Shadow Scroll", 1);
        Press();
        Assert.True(bridge.activeSelf);
        Assert.False(inventory.hasItem("Shadow Scroll"));
        World.NoErrors();
    }

    [Fact]
    public void ShowcaseHoldsThePlacedItemAndGivesItBackAsAPickup()
    {
        IntObj_ItemPedestal1 showcase = null;
        Load(() => showcase = Scene.Showcase(here, "Shadow Scroll"));
        Give("Shadow Scroll", 1);
        Press();
        Assert.Equal(1, showcase.getState());
        Assert.False(inventory.hasItem("Shadow Scroll"));
        Transform hold = showcase.holdPosition;
        Assert.Equal(1, hold.childCount);
        // The held child has no pickup component, so the showcase holds a display copy while it is
        // full.
        Assert.Null(hold.GetChild(0).GetComponent<IntObj_InventoryItem>());
        Host.Seconds(0.5f);
        Press();
        Assert.Equal(0, showcase.getState());
        Assert.Equal(0, hold.childCount);
        // A zero-distance BoxCastAll over a 1×1 box on the Interactables layer finds what overlaps
        // the showcase, including the returned pickup.
        RaycastHit2D[] dropped = Physics2D.BoxCastAll(showcase.transform.position, new Vector2(1f, 1f), 0f, Vector2.zero, 0f, LayerMask.GetMask("Interactables"));
        Assert.Contains(dropped, h => h.collider.GetComponent<IntObj_InventoryItem>() != null);
        World.NoErrors();
    }

    // I9
    [Fact]
    public void ShelfFallsApartIntoPiecesThatFadeOnceAtRest()
    {
        IntObj_FallApart shelf = null;
        Load(() => shelf = Scene.Shelf(here, 3));
        // The first child piece is kept; after the press it is no longer parented to the shelf.
        Transform piece = shelf.transform.GetChild(0);
        Rigidbody2D body = piece.GetComponent<Rigidbody2D>();
        Press();
        Host.Seconds(0.5f);
        Assert.Null(piece.parent);
        Assert.False(body.isKinematic);
        Assert.Equal(LayerMask.NameToLayer("PhysicsObject"), piece.gameObject.layer);
        Host.Seconds(1f);
        // After another second the piece has come to rest near y = 0.25, and 6 s later it has
        // faded and been destroyed.
        Assert.Equal(0.25f, piece.position.y, 1);
        Host.Seconds(6f);
        Assert.True(piece == null);
        World.NoErrors();
    }

    [Fact]
    public void PaintingDropsFromItsHingesThenFades()
    {
        IntObj_Painting painting = null;
        Load(() => painting = Scene.Painting(here));
        GameObject frame = painting.painting;
        Press();
        Host.Seconds(4f);
        // The frame lands near y = 0.4 and moves to the PhysicsObject layer before it fades.
        Assert.Equal(0.4f, frame.transform.position.y, 1);
        Assert.Equal(LayerMask.NameToLayer("PhysicsObject"), frame.layer);
        Host.Seconds(6f);
        Assert.True(frame == null);
        World.NoErrors();
    }

    [Fact]
    public void VaseIsKnockedTheWayThePlayerFacesAndAgainAfterTheCooldown()
    {
        IntObj_PhysicsToy toy = null;
        // The force (200, 50) is mirrored by the player's facing, so the first knock sends the
        // vase right.
        Load(() => toy = Scene.Vase(here, new Vector2(200f, 50f)));
        Press();
        Host.Seconds(0.3f);
        Assert.True(toy.affected.velocity.x > 0f);
        Assert.True(toy.enabledCollider.enabled);
        Assert.Equal(LayerMask.NameToLayer("PhysicsObject"), toy.affected.gameObject.layer);
        Host.Seconds(1f);
        // The vase is moved back to the player and stopped, so the second knock starts from rest.
        toy.affected.position = player.transform.position;
        toy.affected.velocity = Vector2.zero;
        // Two frames of left input turn the player around before the press, and the knock then
        // goes left.
        Input.SetAxis("Horizontal", -1f);
        Host.Frames(2);
        Input.SetAxis("Horizontal", 0f);
        Press();
        Host.Seconds(0.1f);
        Assert.True(toy.affected.velocity.x < 0f);
        World.NoErrors();
    }
}
