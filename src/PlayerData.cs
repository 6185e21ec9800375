/*
 * A serializable record of gold, per-ability unlock flags and inventory items.
 */
using System;
using UnityEngine;

[Serializable]
public struct PlayerData
{
    public int gold;
    public bool[] abilitiesUnlocked;
    public InventoryItem[] inventory;
}
