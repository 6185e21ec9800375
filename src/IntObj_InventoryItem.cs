/*
 * A pickup that, when used, shows floating text, adds its item to the player's inventory, adds one
 * to the objective keyed by objectiveKey if the objectives UI exists, then destroys the target
 * object after destroyDelay and removes this component at once.
 */
using UnityEngine;

public class IntObj_InventoryItem : InteractableObject_SingleState
{
    public InventoryItem itemAdded;
    public float destroyDelay;
    [Tooltip("The object that is destroyed when this item is acquired by the player.If left empty, will default to this behaviour's gameObject.")]
    public GameObject destroyed;

    public FloatingTextSettings floatingText;

    [Tooltip("References an optional objective to add progress to when collected.")]
    public string objectiveKey = string.Empty;

    public override void OnInteract()
    {
        base.OnInteract();
        FloatingText.createAt(transform.position, floatingText);

        // The item takes the saved object's unique ID and the SaveableGameObject is removed, both
        // before the item is added.
        SaveableGameObject saved = GetComponent<SaveableGameObject>();
        if (saved != null)
        {
            itemAdded.UID = saved.UniqueID;
            Destroy(saved);
        }
        PlayerInventory.master.addItem(itemAdded);

        if (UI_Objectives.Instance != null)
        {
            UI_Objectives.Instance.addProgress(objectiveKey, 1);
        }

        if(destroyed == null) { destroyed = gameObject; }
        Destroy(destroyed, destroyDelay);

        Destroy(this);
    }
}
