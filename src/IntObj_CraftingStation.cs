/*
 * A timed-interaction station that can be used only when the player holds every listed item, or
 * when no listed requirement exists. A refused attempt shows floating text about what is missing,
 * at most once every two seconds.
 */
using UnityEngine;

public class IntObj_CraftingStation : InteractableObject_InteractTime_SingleState
{
    public Vector2 floatingTextOffset;
    public ItemRequirement[] itemsRequired;
    public FloatingTextSettings floatingText;
    private Timer floatingTextInterval = new Timer(2f);

    public override bool interactionConditions()
    {
        // requiresItems is true if even one entry exists, and requirementsMet then checks every
        // entry, so an empty array means no requirement.
        if (requiresItems() && !requirementsMet())
        {
            if (!floatingTextInterval.isActive())
            {
                FloatingText.createAt(transform.position, floatingText).setText(getRequirementMessage());
                floatingTextInterval.startTimer();
            }
            return false;
        }
        return base.interactionConditions();
    }

    private bool requiresItems()
    {
        foreach (ItemRequirement i in itemsRequired)
        {
            if (i.exists())
            {
                return true;
            }
        }
        return false;
    }

    private bool requirementsMet()
    {
        foreach (ItemRequirement i in itemsRequired)
        {
            if (!i.playerHasItem())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// One missing entry gives "Requires" plus its name. A second missing entry makes it return the
    /// generic "Items required" at once.
    /// </summary>
    private string getRequirementMessage()
    {
        string requirementText = string.Empty;
        foreach (ItemRequirement i in itemsRequired)
        {
            if (!i.playerHasItem())
            {
                if (requirementText == string.Empty)
                {
                    requirementText = "Requires " + i.itemName;
                    // The suffix shows the shortfall: requiredAmount 3 with 1 held gives " x2",
                    // and a shortfall of 1 leaves the suffix off.
                    int requiredItems = i.requiredAmount - PlayerInventory.master.countItem(i.itemName);
                    if (requiredItems > 1)
                    {
                        requirementText += " x" + requiredItems;
                    }
                }
                else
                {
                    return "Items required";
                }
            }
        }
        return requirementText;
    }
}
