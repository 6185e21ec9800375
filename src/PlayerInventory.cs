/*
 * Keeps the player's carried items and gold in one persistent component that other code reaches
 * through master. Items are matched by name, and every add or remove is mirrored in the inventory
 * bar so the list and the icons stay in step. Dropping spawns the item's prefab, found by name in
 * a table that Awake loads from Resources, at the player's position, and carries the item's flags
 * and saved id over to the new world object.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerInventory : MonoBehaviour {

    const string resourcesPath = "Items";

    /// <summary>
    /// Set by the first instance to wake; any later instance destroys its own GameObject.
    /// </summary>
    public static PlayerInventory master;

    public List<InventoryItem> inventory;
    int gold;
    static Dictionary<string, GameObject> itemPrefabs;
   
    public int Gold { get { return gold; } set { setGold(value); } }


    void Awake() {
        if (master == null)
        {
            master = this;
        }
        else if (master != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
        // The static table is rebuilt on each Awake; Dictionary.Add throws if two prefabs in the
        // Items folder share a name.
        itemPrefabs = new Dictionary<string, GameObject>();
        GameObject[] prefabs = Resources.LoadAll<GameObject>(resourcesPath); //curse you, path dependant loading!
        foreach (GameObject go in prefabs) {
            itemPrefabs.Add(go.name, go);
        }
    }

    #region inventory controls

    public InventoryItem getItem(InventoryItem item)
    {
        foreach (InventoryItem i in inventory)
        {
            if (i.sameTypeAs(item))
            {
                return i;
            }
        }
        return null;
    }
    public InventoryItem getItem(string itemName) {
        return getItem(new InventoryItem(itemName));
    }
    public InventoryItem[] getItems(string itemName) {
        var items = new List<InventoryItem>();
        foreach (InventoryItem i in inventory) {
            if (i.name == itemName) {
                items.Add(i);
            }
        }
        return items.ToArray();
    }
    public bool hasItem(string itemName) {
        return hasItem(new InventoryItem(itemName));
    }

    public bool hasItem(InventoryItem item)
    {
        foreach (InventoryItem i in inventory)
        {
            if (i.sameTypeAs(item))
            {
                return true;
            }
        }
        return false;
    }

    public void setGold(int amount)
    {
        // Negative amounts clamp to zero, e.g. setting -5 stores 0, and the clamped value is what
        // the loot counter and the gold objective receive.
        gold = Mathf.Max(amount, 0);

        UI_LootCounter.Set(gold);
        if (UI_Objectives.Instance != null) {
            UI_Objectives.Instance.setProgress("gold", gold);
        }
    }

    public void addItem(InventoryItem item)
    {
        if (item.isHeld) // if the item is held and you already are holding something we need to drop it before we can hold a new thing
        {
            dropAllHeldItems();
        }

        // Dropping runs before the add, so only the earlier held items leave and the new one
        // becomes the sole held item.
        inventory.Add(item);

        UI_Icon invIcon = new UI_Icon(item.name, Resources.Load<Sprite>(item.iconPath));

        UI_InventoryBar.main.addIcon(invIcon, item);
    }
    public int countItem(InventoryItem item) {
        return countItem(item.name);
    }
    public int countItem(string itemName) {
        int count = 0;
        foreach (InventoryItem i in inventory) {
            if (i.name == itemName) {
                count++;
            }
        }
        return count;
    }
    public void removeItem(InventoryItem i)
    {
        UI_InventoryBar.main.removeIcon(i);
        inventory.Remove(i);
    }
    /// <summary>
    /// Removes first instance of item, returns false if item not in list
    /// </summary>
    public bool removeItem(string itemName)
    {
        InventoryItem i = getItem(itemName);
        if (i != null)
        {
            removeItem(i);
            return true;
        }
        return false;
    }
    public void dropItem(InventoryItem i) {
        // Needs a prefab with a matching name that carries IntObj_InventoryItem; the spawned
        // object's item takes over the persistent, held and icon settings before the original
        // leaves the inventory.
        InventoryItem invItem = spawn(i, Player._Position).GetComponent<IntObj_InventoryItem>().itemAdded;
        invItem.persistent = i.persistent;
        invItem.isHeld = i.isHeld;
        invItem.iconPath = i.iconPath;
        removeItem(i);
    }
    /// <summary>
    /// Drops first instance of item, returns false if item not in list
    /// </summary>
    public bool dropItem(string itemName) {
        InventoryItem i = getItem(itemName);
        if (i != null)
        {
            InventoryItem invItem = spawn(i, Player._Position).GetComponent<IntObj_InventoryItem>().itemAdded;
            invItem.persistent = i.persistent;
            invItem.isHeld = i.isHeld;
            invItem.iconPath = i.iconPath;
            removeItem(i);
            return true;
        }
        return false;
    }
    public void loadInventory(InventoryItem[] newInventory) {
        UI_InventoryBar.main.clearIcons();
        // Each loaded item goes through addItem so its icon is rebuilt; if several are held, all
        // but the last are dropped at the player.
        inventory = new List<InventoryItem>();
        foreach (InventoryItem i in newInventory) {
            addItem(i);
        }
    }
    
    public void dropAllHeldItems()
    {
        // Walks backward because dropItem removes the entry; a forward walk would skip the entry
        // that slides into the freed slot.
        for (int i = inventory.Count - 1; i >= 0; i--)
        {
            if (inventory[i].isHeld)
            {
                dropItem(inventory[i]);
            }
        }
    }

    public bool payItems(InventoryItem item, int amount = 1)
    {
        return payItems(item.name, amount);
    }
    public bool payItems(string itemName, int amount = 1) {
        int count = 0;
        // Counting first means nothing is removed unless enough copies exist. Removal runs from
        // the end, so the newest copies go first; e.g. five arrows paying two removes the last two
        // arrow entries and returns true.
        if(countItem(itemName) >= amount) {
            for(int i = inventory.Count - 1; i >= 0 ; i--) {
                if(count >= amount) { //if we've removed enough then just get outta here
                    return true;
                }
                if(inventory[i].name == itemName) {
                    removeItem(inventory[i]);
                    count++;
                }
            }
            return count >= amount;
        }
        return false;
    }
    public GameObject spawn(InventoryItem item, Vector3 position) {
        if (itemPrefabs.ContainsKey(item.name)) {
            GameObject g = Instantiate(itemPrefabs[item.name],position,Quaternion.identity);
            // Items with an id replace the spawned object's saveable id with their own, removing
            // the old key from AllInScene first so no stale entry remains; Add throws if the
            // item's id is already registered.
            if (!string.IsNullOrEmpty(item.UID)) {
                SaveableGameObject s = g.GetOrAddComponent<SaveableGameObject>();
                if (!string.IsNullOrEmpty(s.UniqueID)) {
                    SaveableGameObject.AllInScene.Remove(s.UniqueID);
                }
                s.UniqueID = item.UID;
                s.loadExistence = true;
                s.loadTransform = true;
                SaveableGameObject.AllInScene.Add(s.UniqueID, s);
            }
            return g;
        }
        return null;
    }
    #endregion
}
