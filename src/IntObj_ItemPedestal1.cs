/*
 * A pedestal that holds one item. Using it in state 0 takes the required item from the player and
 * shows a copy at holdPosition, and the next use gives it back by spawning it at the pedestal.
 * State 0 needs the item in the inventory and state 1 needs an item held. Refusals in state 0 show
 * text and the denial effect at most every two seconds, and both items are saved with the state.
 */
using UnityEngine;

public class IntObj_ItemPedestal1 : IntObj_Controller
{
    public InventoryItem requiredItem;
    public SpawnedPrefab denialEffect;
    public Transform holdPosition;
    public FloatingTextSettings floatingText;
    private GameObject floatingItem; //Floating around above the pedestal.
    private InventoryItem containedItem;
    private Timer floatingTextInterval = new Timer(2f);

    public override bool interactionConditions()
    {
        if (requiredItem.isEmpty())
        {
            return false;
        }
        if (currentStateNum == 0 && !PlayerInventory.master.hasItem(requiredItem))
        {
            if (!floatingTextInterval.isActive())
            {
                floatingTextInterval.startTimer();
                FloatingText.createAt(transform.position, floatingText);
                if (denialEffect != null)
                {
                    denialEffect.spawn(transform.position);
                }
            }
            return false;
        }

        if (currentStateNum == 1 && containedItem == null)
        {
            return false;
        }

        return base.interactionConditions();
    }

    public override void OnInteract()
    {
        base.OnInteract();
        // Checked after base has moved the state, so state 1 here means the item was just placed.
        if (currentStateNum == 1)
        {
            containedItem = PlayerInventory.master.getItem(requiredItem);
            floatingItem = PlayerInventory.master.spawn(containedItem, holdPosition.position);
            floatingItem.transform.parent = holdPosition;
            // Pickup and Animator components are removed from the shown copy so it can't be
            // collected and no animator runs on it.
            foreach (Component c in floatingItem.GetComponentsInChildren<Component>())
            {
                if (c is IntObj_InventoryItem || c is Animator)
                {
                    Destroy(c);
                }
            }
            // The item is taken from the inventory only after the copy has been spawned from it.
            PlayerInventory.master.payItems(requiredItem, 1);
        }
        else
        {
            // Leaving state 1 destroys the shown copy and drops the held item as a new object at
            // the pedestal.
            Destroy(floatingItem);
            PlayerInventory.master.spawn(containedItem, transform.position);
            containedItem = null;
        }
    }

    public override PackagedComponent save()
    {
        return new PackagedItemContainer(this, enabled, currentStateNum, requiredItem, containedItem);
    }

    public override bool load(PackagedComponent p)
    {
        if (!(p is PackagedItemContainer)) { return false; }
        PackagedItemContainer package = (PackagedItemContainer)p;
        requiredItem = package.requiredItem;
        containedItem = package.containedItem;
        currentStateNum = package.state;
        playAnimation(currentStateNum);
        enabled = package.isEnabled;
        return true;
    }
}

/// <summary>
/// Adds the required and held items to the enabled flag and state of an interactable package.
/// </summary>
[System.Serializable]
public class PackagedItemContainer : PackagedInteractableObject
{
    public InventoryItem requiredItem;
    public InventoryItem containedItem;

    public PackagedItemContainer(SaveableComponent c, bool e, int s, InventoryItem ir, InventoryItem ci)
        : base(c, e, s)
    {
        requiredItem = ir;
        containedItem = ci;
    }
}
