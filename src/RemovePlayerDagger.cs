/*
 * Clears the player actor's HasWeapon flag when hidePlayerWeapon runs.
 */
using UnityEngine;

public class RemovePlayerDagger : MonoBehaviour {
    void hidePlayerWeapon() {
        Player._Actor.HasWeapon = false;
    }
}
