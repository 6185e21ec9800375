using UnityEngine;

/// <summary>
/// Requires the player to hold requiredAmount of itemName. Paying takes amountConsumed, which can
/// differ from the required amount.
/// </summary>
[System.Serializable]
public class ItemRequirement
{
    public  string  itemName        = string.Empty;
    public  int     requiredAmount  = 0;                // How many of this item do I need to have?
    public  int     amountConsumed  = 0;                // How many have I consumed?
    
    /// <summary>
    /// A null source leaves the empty defaults.
    /// </summary>
    public ItemRequirement(ItemRequirement other)
    {
        if (other != null)
        {
            itemName = other.itemName;
            requiredAmount = other.requiredAmount;
            amountConsumed = other.amountConsumed;
        }
    }

    private string  lastRequiredItemName;                   // What's my last required item?
    private int     lastRequiredAmt;

    private int     lastConsumed = 0;


    /// <summary>
    /// Snapshots the current values for reset().
    /// </summary>
    public void initialize()
    {
        lastRequiredItemName = itemName;
        lastRequiredAmt = requiredAmount;
        lastConsumed = amountConsumed;
    }

    /// <summary>
    /// Returns True if this object is responsible for an item
    /// </summary>
    /// <returns></returns>
    public bool exists()
    {
        // An empty name or a non-positive amount means there is no requirement.
        return itemName != string.Empty
                && requiredAmount > 0;
    }

    public bool playerHasItem()
    {
        // For example, required 3 while holding 2 returns false.
        return PlayerInventory.master.hasItem(itemName)
                && PlayerInventory.master.countItem(itemName) >= requiredAmount;
    }


    /// <summary>
    /// Consume the required items and stop requiring them
    /// </summary>
    public void consume()
    {
        if (exists() && playerHasItem())
        {
            // Pays amountConsumed, not requiredAmount. For example, with 5 required and 2
            // consumed, 2 are taken.
            PlayerInventory.master.payItems(itemName, amountConsumed);
            clear();
        }
    }

    /// <summary>
    /// Like consume, but also snapshots the values first, so reset() can restore this requirement.
    /// </summary>
    public void consumeAndRemember()
    {
        // Checks
        if (!exists() || !playerHasItem())
            return;

        // remember the values for later usage
        lastRequiredItemName = this.itemName;
        lastRequiredAmt = this.requiredAmount;
        lastConsumed = this.amountConsumed;

        // pay
        PlayerInventory.master.payItems(itemName, amountConsumed);
        
        // Remove requirement
        this.clear();
    }

    /// <summary>
    /// Fill the item requirement with the last values we saved
    /// </summary>
    public void reset()
    {
            // Restores the last snapshot from initialize() or consumeAndRemember(). consume() does
            // not update it.
            itemName = lastRequiredItemName;
            requiredAmount = lastRequiredAmt;
            amountConsumed = lastConsumed;
    }

    /// <summary>
    /// Removes this requirement
    /// </summary>
    public void clear()
    {
        itemName        = string.Empty;
        requiredAmount  = 0;
        amountConsumed  = 0;
    }
}
