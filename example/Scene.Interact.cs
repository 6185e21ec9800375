// The example host's interactables: what a scene would place for levers, doors, chests, items and
// props, built in code on the engine stand-in. Fields a scene would fill are set through Scene.Set.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scene
{
    /// <summary>The player's inventory: a singleton on its own object that survives scene loads.</summary>
    public static PlayerInventory Inventory()
    {
        GameObject go = Make("PlayerInventory", Vector3.zero);
        PlayerInventory inventory = go.AddComponent<PlayerInventory>();
        go.SetActive(true);
        return inventory;
    }

    /// <summary>An interactable on layer Interactables with the trigger the player stands in, kept in the save
    /// under saveID if given; setup fills it, then it wakes.</summary>
    public static T Interactable<T>(string name, Vector3 at, Action<T> setup = null, float w = 1f, float h = 1.6f, string saveID = null) where T : InteractableObject
    {
        GameObject go = Make(name, at, null, "Interactables");
        Box(go, w, h, true);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        if (saveID != null) Saveable(go, saveID, true, true);
        T obj = go.AddComponent<T>();
        if (setup != null) setup(obj);
        go.SetActive(true);
        return obj;
    }

    /// <summary>A prefab from Resources ("Items/Stairwell Key", "Coins/Coin_Gold") placed in the level.</summary>
    public static GameObject Place(string prefab, Vector3 at)
    {
        return UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefab), at, Quaternion.identity);
    }

    /// <summary>A chest: opened once ("Open"), it throws out its loot.</summary>
    public static InteractableObject_SingleState LootChest(Vector3 at, params string[] loot)
    {
        return Interactable<InteractableObject_SingleState>("Chest", at, c =>
        {
            c.animationTriggerName = "Open";
            Loot(c.gameObject, loot);
        });
    }

    static void Loot(GameObject go, string[] loot)
    {
        var prefabs = new GameObject[loot.Length];
        for (int i = 0; i < loot.Length; i++) prefabs[i] = Resources.Load<GameObject>(loot[i]);
        go.AddComponent<SpawnItems>().spawnedItems = prefabs;
    }

    static InteractableObject_MultiState.InteractableObjectState[] States(int count, float cooldown)
    {
        var states = new InteractableObject_MultiState.InteractableObjectState[count];
        for (int i = 0; i < count; i++) states[i] = new InteractableObject_MultiState.InteractableObjectState { animationTriggerName = "State" + i, interactCooldown = cooldown };
        return states;
    }

    /// <summary>A switch that steps through count states, each held for cooldown seconds.</summary>
    public static InteractableObject_MultiState Switch(Vector3 at, int count, float cooldown)
    {
        return Interactable<InteractableObject_MultiState>("Switch", at, s => s.states = States(count, cooldown));
    }

    /// <summary>A seat the player uses: control is off until it is used again, then the cooldown runs.</summary>
    public static InteractableObject_UseState Seat(Vector3 at, float cooldown)
    {
        return Interactable<InteractableObject_UseState>("Seat", at, s => s.cooldown = new Timer(cooldown));
    }

    static Gradient BarColor()
    {
        var gradient = new Gradient();
        gradient.SetKeys(new[] { new GradientColorKey(Color.red, 0f), new GradientColorKey(new Color(0f, 1f, 0f), 1f) }, new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
        return gradient;
    }

    static void HoldBar(InteractableObject_InteractTime obj, float time)
    {
        obj.timeToActivate = time;
        obj.UIBarOffset = new Vector2(0f, 1.2f);
        obj.UIBarScale = new Vector2(1f, 1f);
        obj.UIBarColor = BarColor();
    }

    /// <summary>A stash opened by holding Interact for time seconds; it spawns its loot.</summary>
    public static InteractableObject_InteractTime_SingleState Stash(Vector3 at, float time, params string[] loot)
    {
        return Interactable<InteractableObject_InteractTime_SingleState>("Stash", at, s =>
        {
            HoldBar(s, time);
            s.progressAnimationTrigger = "Progress";
            s.cancelAnimationTrigger = "Cancel";
            s.completedAnimationTrigger = "Open";
            Loot(s.gameObject, loot);
        });
    }

    /// <summary>A door's solid leaf, on layer Doors until it opens.</summary>
    static GameObject Leaf(Transform door)
    {
        GameObject leaf = Make("Leaf", Vector3.zero, door, "Doors");
        Box(leaf, 0.4f, 2f);
        leaf.AddComponent<SpriteRenderer>();
        return leaf;
    }

    /// <summary>A door: its solid leaf moves to Doodads when it opens; it may be sealed or need count of item.</summary>
    public static IntObj_Door_SingleState ItemDoor(Vector3 at, string item = "", int count = 1, bool isSealed = false)
    {
        return Interactable<IntObj_Door_SingleState>("Door", at, d =>
        {
            d.doorComponent = Leaf(d.transform);
            d.isSealed = isSealed;
            d.itemRequirement.itemName = item;
            d.itemRequirement.requiredAmount = item == "" ? 0 : count;
            d.itemRequirement.amountConsumed = item == "" ? 0 : count;
            d.unlockSound = "unlock";
        }, 1.5f, 2f);
    }

    /// <summary>A gate door that swings between two states, its leaf drawn layerOffset in front then back; it may need count of item.</summary>
    public static IntObj_Door_MultiState Gate(Vector3 at, string item, int count, int layerOffset)
    {
        return Interactable<IntObj_Door_MultiState>("Gate", at, d =>
        {
            d.doorComponent = Leaf(d.transform);
            d.layerOffset = layerOffset;
            d.states = States(2, 0.5f);
            d.itemRequirement.itemName = item;
            d.itemRequirement.requiredAmount = count;
            d.itemRequirement.amountConsumed = count;
        }, 1.5f, 2f);
    }

    static ControlledObject[] Targets(GameObject[] targets)
    {
        var controlled = new ControlledObject[targets.Length];
        for (int i = 0; i < targets.Length; i++) controlled[i] = new ControlledObject { controlledObject = targets[i] };
        return controlled;
    }

    /// <summary>A two-state lever that signals controlOn to each target.</summary>
    public static IntObj_Controller SignalLever(Vector3 at, params GameObject[] targets)
    {
        return Interactable<IntObj_Controller>("Lever", at, l => { l.states = States(2, 0.5f); l.controlledObjects = Targets(targets); });
    }

    /// <summary>A winch: hold Interact for time seconds to signal its targets.</summary>
    public static IntObj_Controller_InteractTime Winch(Vector3 at, float time, params GameObject[] targets)
    {
        return Interactable<IntObj_Controller_InteractTime>("Winch", at, w =>
        {
            HoldBar(w, time);
            w.states = new[] { new InteractableObject_InteractTime_MultiState.InteractableObjectState { interactCooldown = 0.5f },
                new InteractableObject_InteractTime_MultiState.InteractableObjectState { interactCooldown = 0.5f } };
            w.controlledObjects = Targets(targets);
        });
    }

    /// <summary>A relay that fires its targets once required on-signals have come in.</summary>
    public static IntObj_Controller_MultiSource Relay(Vector3 at, int required, params GameObject[] targets)
    {
        return Interactable<IntObj_Controller_MultiSource>("Relay", at, r => { r.onSignalsRequired = required; r.states = States(2, 0f); r.controlledObjects = Targets(targets); });
    }

    /// <summary>An enabler: used or signalled, it sets each object active as its control says.</summary>
    public static IntObj_Enabler Enabler(Vector3 at, EnableObjects.ControlType control, params GameObject[] affected)
    {
        return Interactable<IntObj_Enabler>("Enabler", at, e =>
        {
            e.controlledObjects = new EnableObjects[affected.Length];
            for (int i = 0; i < affected.Length; i++) e.controlledObjects[i] = new EnableObjects { affectedObject = affected[i], control = control };
        });
    }

    /// <summary>An elevator car between its start and the given stops; it stops at each and waits for a call.</summary>
    public static MovingPlatform_Elevator Elevator(Vector3 at, float speed, bool startsOn, params Vector3[] stops)
    {
        GameObject go = Make("Elevator", at, null, "Platforms");
        Box(go, 3f, 0.5f);
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        MovingPlatform_Elevator elevator = go.AddComponent<MovingPlatform_Elevator>();
        elevator.speed = speed;
        elevator.startsOn = startsOn;
        elevator.pauseTime = new Timer(0f);
        elevator.travelPoints = new List<Transform>();
        foreach (Vector3 stop in stops)
        {
            Transform point = Make("Stop", stop).transform;
            point.gameObject.SetActive(true);
            elevator.travelPoints.Add(point);
        }
        go.SetActive(true);
        return elevator;
    }

    /// <summary>A call button that sends the elevator to travel point index.</summary>
    public static IntObj_ElevatorCall CallButton(Vector3 at, MovingPlatform elevator, int index)
    {
        return Interactable<IntObj_ElevatorCall>("CallButton", at, b =>
        {
            b.states = States(1, 0.5f);
            b.controlledPlatforms = new[] { new IntObj_ElevatorCall.ControlledPlatform { platform = elevator, setTravelIndex = index } };
        });
    }

    /// <summary>A switch that opens a new stop for a platform, inserted at index.</summary>
    public static IntObj_AddTravelPoint NewStop(Vector3 at, MovingPlatform platform, Vector3 stop, int index)
    {
        Transform point = Make("NewStop", stop).transform;
        point.gameObject.SetActive(true);
        return Interactable<IntObj_AddTravelPoint>("AddTravelPoint", at, a =>
            a.controlledPlatforms = new[] { new IntObj_AddTravelPoint.ControlledPlatform { platform = platform, newTravelPoint = point, newTravelPointIndex = index } });
    }

    /// <summary>A gem switched by hits: dark, lit; each hit signals its targets.</summary>
    public static IntObj_TriggerGem Gem(Vector3 at, params GameObject[] targets)
    {
        return Interactable<IntObj_TriggerGem>("Gem", at, g =>
        {
            g.gem = g.GetComponent<SpriteRenderer>();
            g.glow = Make("Glow", Vector3.zero, g.transform).AddComponent<SpriteRenderer>();
            Make("Sparks", Vector3.zero, g.transform).AddComponent<ParticleSystem>();
            g.gemColors = new[] { new Color(0.5f, 0.5f, 0.5f), new Color(0f, 1f, 1f) };
            g.glowColors = new[] { new Color(0f, 0f, 0f, 0f), Color.white };
            g.states = States(2, 0.2f);
            g.controlledObjects = Targets(targets);
        }, 0.6f, 0.6f);
    }

    /// <summary>A gem lit by a hit for lit seconds; it goes dark by itself, signalling its targets each time.</summary>
    public static IntObj_TriggerGem_Timed TimedGem(Vector3 at, float lit, params GameObject[] targets)
    {
        return Interactable<IntObj_TriggerGem_Timed>("TimedGem", at, g =>
        {
            g.gem = g.GetComponent<SpriteRenderer>();
            g.glow = Make("Glow", Vector3.zero, g.transform).AddComponent<SpriteRenderer>();
            Make("Sparks", Vector3.zero, g.transform).AddComponent<ParticleSystem>();
            g.gemColors = new[] { new Color(0.5f, 0.5f, 0.5f), new Color(1f, 0.5f, 0f) };
            g.glowColors = new[] { new Color(0f, 0f, 0f, 0f), Color.white };
            g.states = States(2, 0.2f);
            g.stateChangeTimer = new[] { new Timer(0f), new Timer(lit) };
            g.controlledObjects = Targets(targets);
        }, 0.6f, 0.6f);
    }

    /// <summary>A gate that takes count of item once; paid, it enables the other interactables on its object (a chest).</summary>
    public static IntObj_ItemRequirement ItemGate(Vector3 at, string item, int count, params string[] loot)
    {
        return Interactable<IntObj_ItemRequirement>("ItemGate", at, g =>
        {
            g.requiredItem = item;
            g.requiredCount = count;
            InteractableObject_SingleState chest = g.gameObject.AddComponent<InteractableObject_SingleState>();
            chest.animationTriggerName = "Open";
            chest.enabled = false;
            Loot(g.gameObject, loot);
        });
    }

    /// <summary>A crafting station: holding Interact for time seconds with the items spends nothing and makes its product.</summary>
    public static IntObj_CraftingStation CraftingStation(Vector3 at, float time, string item, int count, params string[] product)
    {
        return Interactable<IntObj_CraftingStation>("CraftingStation", at, c =>
        {
            HoldBar(c, time);
            c.itemsRequired = new[] { new ItemRequirement(null) { itemName = item, requiredAmount = count, amountConsumed = count } };
            Loot(c.gameObject, product);
        });
    }

    /// <summary>A pedestal that takes the item and signals its targets.</summary>
    public static IntObj_ItemPedestal Pedestal(Vector3 at, string item, params GameObject[] targets)
    {
        return Interactable<IntObj_ItemPedestal>("Pedestal", at, p =>
        {
            p.requiredItem = new ItemRequirement(null) { itemName = item, requiredAmount = 1, amountConsumed = 1 };
            p.states = States(2, 0.5f);
            p.controlledObjects = Targets(targets);
        });
    }

    /// <summary>A pedestal that shows the placed item above it and gives it back as a pickup.</summary>
    public static IntObj_ItemPedestal1 Showcase(Vector3 at, string item, params GameObject[] targets)
    {
        return Interactable<IntObj_ItemPedestal1>("Showcase", at, p =>
        {
            p.requiredItem = new InventoryItem(item);
            p.holdPosition = Make("Hold", new Vector3(0f, 1.2f, 0f), p.transform).transform;
            p.states = States(2, 0.5f);
            p.controlledObjects = Targets(targets);
        });
    }

    static GameObject Piece(string name, Vector3 at, Transform parent, bool colliderOn)
    {
        GameObject piece = Make(name, at, parent, "Doodads");
        piece.AddComponent<SpriteRenderer>();
        var rb = piece.AddComponent<Rigidbody2D>();
        rb.isKinematic = true;
        Box(piece, 0.5f, 0.5f).enabled = colliderOn;
        return piece;
    }

    /// <summary>A shelf that falls apart into pieces that drop onto newLayer and fade once at rest.</summary>
    public static IntObj_FallApart Shelf(Vector3 at, int pieces)
    {
        return Interactable<IntObj_FallApart>("Shelf", at, s =>
        {
            for (int i = 0; i < pieces; i++) Piece("Piece" + i, new Vector3(-0.5f + i * 0.5f, 0.5f, 0f), s.transform, false);
            s.newLayer = "PhysicsObject";
            s.breakInterval = new Limits(0.05f, 0.1f);
            GameObject dust = Make("Dust", Vector3.zero, s.transform);
            dust.AddComponent<SpriteRenderer>();
            s.decayedObjects = new[] { dust };
        }, 2f, 1.6f);
    }

    /// <summary>A painting hung by two hinges beside the spot; used, it drops, comes to rest and fades.</summary>
    public static IntObj_Painting Painting(Vector3 at)
    {
        return Interactable<IntObj_Painting>("PaintingSpot", at, p =>
        {
            GameObject frame = Make("Painting", new Vector3(1.5f, 0.8f, 0f), p.transform, "Doodads");
            frame.AddComponent<SpriteRenderer>();
            frame.AddComponent<Rigidbody2D>();
            Box(frame, 1f, 0.8f).enabled = false;
            foreach (float x in new[] { -0.4f, 0.4f })
            {
                GameObject nail = Make("Nail", new Vector3(1.5f + x, 1.2f, 0f), p.transform);
                var nailBody = nail.AddComponent<Rigidbody2D>();
                nailBody.isKinematic = true;
                var hinge = frame.AddComponent<HingeJoint2D>();
                hinge.anchor = new Vector2(x, 0.4f);
                hinge.connectedBody = nailBody;
            }
            p.painting = frame;
        });
    }

    /// <summary>A vase the player knocks over (force mirrored by facing); it can be knocked again after the cooldown.</summary>
    public static IntObj_PhysicsToy Vase(Vector3 at, Vector2 force)
    {
        return Interactable<IntObj_PhysicsToy>("VaseSpot", at, t =>
        {
            GameObject vase = Piece("Vase", new Vector3(0f, 0f, 0f), t.transform, false);
            t.affected = vase.GetComponent<Rigidbody2D>();
            t.enabledCollider = vase.GetComponent<Collider2D>();
            t.newLayer = "PhysicsObject";
            t.force = force;
            t.torqueRange = new Limits(-5f, 5f);
            t.cooldown = new Timer(1f);
        });
    }
}
