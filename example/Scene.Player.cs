// The player area's scene pieces: ledges to hang from, floors with a floor type, interactables the
// player can use, and loot a character drops when it dies. Built as a scene would hold them.
using UnityEngine;

public static partial class Scene
{
    /// <summary>A solid block whose top corners can be grabbed: a Ledge on a thin trigger along its top.</summary>
    public static Ledge LedgeBlock(Vector3 at, float w, float h)
    {
        GameObject go = Make("LedgeBlock", at, null, "Ground");
        Box(go, w, h);
        GameObject ledge = Make("Ledge", Vector3.zero, go.transform);
        Box(ledge, w, 0.2f, true, 0f, h / 2f - 0.1f);
        Ledge l = ledge.AddComponent<Ledge>();
        go.SetActive(true);
        return l;
    }

    /// <summary>A floor whose footsteps sound by its type.</summary>
    public static FloorEffects Floor(Vector3 at, float w, float h, FloorEffects.FloorType type)
    {
        GameObject go = Make("Floor_" + type, at, null, "Ground");
        Box(go, w, h);
        FloorEffects floor = go.AddComponent<FloorEffects>();
        floor.floorType = type;
        go.SetActive(true);
        return floor;
    }

    /// <summary>A one-shot interactable (a chest, a switch) on layer Interactables with its trigger.</summary>
    public static InteractableObject_SingleState Chest(Vector3 at, params GameObject[] loot)
    {
        return Interactable<InteractableObject_SingleState>("Chest", at, chest =>
        {
            chest.animationTriggerName = "Open";
            if (loot.Length > 0)
                Make("Loot", Vector3.zero, chest.transform).AddComponent<SpawnItems>().spawnedItems = loot;
        }, 0.8f, 0.8f);
    }
}
