using UnityEngine;

/// <summary>
/// A coin worth value gold. SpawnCoins loads these from Resources "Coins" and pays out a gold
/// amount in them, largest coins first.
/// </summary>
public class WorldItem_Coin : WorldItem_Base {

	public int value;

	/// <summary>
	/// Setting Gold also updates the loot counter; the level's goldFound counts toward the
	/// level-complete statistics.
	/// </summary>
	protected override void OnPickup(Player player) {
		PlayerInventory.master.Gold += value;
		if (LevelManager.current != null) {
			LevelManager.current.goldFound += value;
		}
	}
}
