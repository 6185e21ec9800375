using UnityEngine;

/// <summary>
/// An item lying in the world that the player collects by touching it. SpawnItems watches the
/// object holding this component, so collecting it (its object is destroyed) empties its slot.
/// </summary>
public class WorldItem_Base : MonoBehaviour {

	private bool collected = false;

	void OnCollisionEnter2D(Collision2D col) {
		touch(col.collider);
	}

	void OnTriggerEnter2D(Collider2D col) {
		touch(col);
	}

	/// <summary>
	/// Any collider of the player counts, children included; a dead player collects nothing.
	/// </summary>
	private void touch(Collider2D col) {
		// Several contacts can arrive before the deferred Destroy, so an item is collected once.
		if (collected) {
			return;
		}
		Player player = col.GetComponentInParent<Player>();
		if (player == null || player.IsDead) {
			return;
		}
		collected = true;
		OnPickup(player);
		Destroy(gameObject);
	}

	/// <summary>
	/// What collecting this item gives the player.
	/// </summary>
	protected virtual void OnPickup(Player player) {
	}
}
