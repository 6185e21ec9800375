/*
 * Serializable record for one inventory entry: a name that doubles as its type, an icon resource
 * path, persistence and held flags, and an optional unique id.
 */
using System;
using UnityEngine;

[Serializable]
public class InventoryItem
{
    public const string ICON_FOLDER_PATH = "UI/InventoryIcons";

    public bool persistent = false;
    public bool isHeld = false;
    public string name = string.Empty;
    public string iconPath = ICON_FOLDER_PATH;
    string uid = string.Empty;
    public InventoryItem(string itemName)
    {
        name = itemName;
    }

    public InventoryItem(string itemName, string path)
    {
        name = itemName;
        iconPath = path;
    }

    public void setName(string itemName)
    {
        name = itemName;
    }

    public bool isEmpty()
    {
        return string.IsNullOrEmpty(name);
    }

    /// <summary>
    /// Two items count as the same type exactly when their names match, so differing icons, flags
    /// or ids are ignored.
    /// </summary>
    public bool sameTypeAs(InventoryItem other)
    {
        return name == other.name;
    }
    public string UID {
        get { return uid; }
        set { uid = value; }
    }
}
