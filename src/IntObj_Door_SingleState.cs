/*
 * A one-use door that is blocked while sealed, or while a required item exists that the player
 * lacks, with refusal text at most every two seconds. Opening moves the door to the Doodads layer
 * and shifts the sorting order of every child sprite, inactive ones included, by
 * sortingOrderOffset. It then uses up any required item and runs the base logic. Save and load
 * keep the enabled flag and the item requirement.
 */
using UnityEngine;

public class IntObj_Door_SingleState : InteractableObject_SingleState
{
    public GameObject doorComponent;
    public string unlockSound;

    public ItemRequirement itemRequirement;
    public bool isSealed;

    public FloatingTextSettings floatingText_requiresItem;
    public FloatingTextSettings floatingText_sealed;
    /// <summary>
    /// Added to each sprite's order, so the default pushes every sprite 20 places back.
    /// </summary>
    public int sortingOrderOffset = -20;
    private const string doorLayer_Open = "Doodads";
    private Timer floatingTextInterval = new Timer(2f);

    public override bool interactionConditions()
    {
        if (doorComponent == null) { return false; }
        if (isSealed)
        {
            if (!floatingTextInterval.isActive())
            {
                FloatingText.createAt(transform.position, floatingText_sealed);
                floatingTextInterval.startTimer();
            }
            return false;
        }
        if (itemRequirement.exists() && !itemRequirement.playerHasItem())
        {
            if (!floatingTextInterval.isActive())
            {
                // This message names the item only, with no amount.
                FloatingText.createAt(transform.position, floatingText_requiresItem).setText("Requires " + itemRequirement.itemName);
                floatingTextInterval.startTimer();
            }
            return false;
        }
        return base.interactionConditions();
    }

    public override void OnInteract()
    {
        doorComponent.layer = LayerMask.NameToLayer(doorLayer_Open);
        SpriteRenderer[] doodads = doorComponent.GetComponentsInChildren<SpriteRenderer>(true);
        for (int i = 0; i < doodads.Length; i++)
        {
            doodads[i].sortingOrder += sortingOrderOffset;
        }

        if (itemRequirement.exists()) { itemRequirement.consume(); playUnlockSound(); }
        // Base runs last, after the door is already on the open layer and re-sorted.
        base.OnInteract();
    }

    private void playUnlockSound()
    {
        SoundKit kit = GetComponent<SoundKit>();
        if (kit != null && unlockSound != string.Empty)
        {
            kit.Play(unlockSound);
        }
    }

    public override PackagedComponent save()
    {
        // The state slot holds countSpawnedItems(), and load checks it against zero.
        return new PackagedItemRequirable(this, enabled, countSpawnedItems(), itemRequirement);
    }

    public override bool load(PackagedComponent p)
    {
        if (!(p is PackagedItemRequirable)) { return false; }
        PackagedItemRequirable package = (PackagedItemRequirable)p;
        // A new ItemRequirement is built from the saved one instead of using the saved object
        // directly.
        itemRequirement = new ItemRequirement(package.itemReq);
        enabled = package.isEnabled;
        // The open layer and sorting offset are applied again only for a door saved as used, to
        // every sprite as when it opened.
        if (!enabled && package.state <= 0)
        {
            playAnimation();
            doorComponent.layer = LayerMask.NameToLayer(doorLayer_Open);
            SpriteRenderer[] doodads = doorComponent.GetComponentsInChildren<SpriteRenderer>(true);
            for (int i = 0; i < doodads.Length; i++) { doodads[i].sortingOrder += sortingOrderOffset; }
        }
        return true;
    }
}
