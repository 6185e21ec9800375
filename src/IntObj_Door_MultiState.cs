/*
 * A door that changes state when used and is blocked while sealed, or while a required item exists
 * that the player lacks. Refusals show floating text only in state 0 and at most once per 1.5
 * seconds. Each state change shifts the door sprite's sorting order, and the item requirement,
 * state and enabled flag are saved together.
 */
using UnityEngine;

public class IntObj_Door_MultiState : InteractableObject_MultiState
{
    public GameObject doorComponent;
    public ItemRequirement itemRequirement;
    public bool isSealed;
    public string unlockSound;

    public FloatingTextSettings floatingText_requiresItem;
    public FloatingTextSettings floatingText_sealed;

    public int layerOffset;
    private SpriteRenderer sprite_renderer;
    private Timer floatingTextInterval = new Timer(1.5f);

    private void Awake()
    {
        // Read in Awake, so doorComponent has to be assigned before the object wakes.
        sprite_renderer = doorComponent.GetComponent<SpriteRenderer>();
    }

    public override bool interactionConditions()
    {
        if (doorComponent == null) { return false; }
        if (isSealed)
        {
            if (!floatingTextInterval.isActive() && getState() == 0)
            {
                FloatingText.createAt(transform.position, floatingText_sealed);
                floatingTextInterval.startTimer();
            }
            return false;
        }
        if (itemRequirement.exists() && !itemRequirement.playerHasItem())
        {
            if (!floatingTextInterval.isActive() && getState() == 0)
            {
                string fText = "Requires " + itemRequirement.itemName;
                // The suffix uses the full required amount, not the amount still missing.
                if (itemRequirement.requiredAmount > 1) { fText += " x" + itemRequirement.requiredAmount; }
                FloatingText.createAt(transform.position, floatingText_requiresItem).setText(fText);
                floatingTextInterval.startTimer();
            }
            return false;
        }
        return base.interactionConditions();
    }

    public override void OnInteract()
    {
        base.OnInteract();
        if (itemRequirement.exists()) { itemRequirement.consume(); playUnlockSound(); }
        // Uses the state that base has just moved to.
        setLayerOrder(currentStateNum);
    }

    public override void OnInteract(int stateNum)
    {
        base.OnInteract(stateNum);
        setLayerOrder(stateNum);
    }

    private void setLayerOrder(int state)
    {
        if (sprite_renderer != null)
        {
            // (-1)^state flips the sign at each state: with layerOffset 5, entering state 1
            // subtracts 5 and entering state 2 adds it back, so odd states sit 5 lower.
            sprite_renderer.sortingOrder += (int)Mathf.Pow(-1, state)*layerOffset;
        }
    }

    private void playUnlockSound()
    {
        SoundKit kit = GetComponent<SoundKit>();
        // An empty sound name skips playback.
        if (kit != null && unlockSound != string.Empty)
        {
            kit.Play(unlockSound);
        }
    }

    public override PackagedComponent save()
    {
        return new PackagedItemRequirable(this, enabled, currentStateNum, itemRequirement);
    }

    public override bool load(PackagedComponent p)
    {
        if (!(p is PackagedItemRequirable)) { return false; }
        PackagedItemRequirable package = (PackagedItemRequirable)p;
        itemRequirement = new ItemRequirement(package.itemReq);
        // Animation and sorting order are applied again only when the saved state differs from the
        // current one, so loading the current state does not shift the order a second time.
        if (currentStateNum != package.state)
        {
            currentStateNum = package.state;
            playAnimation(currentStateNum);
            setLayerOrder(currentStateNum);
        }
        enabled = package.isEnabled;
        return true;
    }
}

/// <summary>
/// Carries the item requirement along with the enabled flag and state of an interactable package.
/// </summary>
[System.Serializable]
public class PackagedItemRequirable : PackagedInteractableObject
{
    public ItemRequirement itemReq;

    public PackagedItemRequirable(SaveableComponent c, bool e, int s, ItemRequirement ir)
        : base(c, e, s)
    {
        itemReq = ir;
    }
}
