/*
 * Base class for aimed missile abilities. OnStart swaps the cursor and sets the aim animation
 * flag. launchMissile spawns the missile with the given Euler rotation, stops it from colliding
 * with the player and plays the launch animation. endUse clears the aim flag and restores the
 * default cursor.
 */
using UnityEngine;


public abstract class PlayerAbility_TargetedMissile : PlayerAbility_Active {

	public string aimAnimationName;
	public string launchAnimationName;
	public SpawnedPrefab missileType;
	public Texture2D cursor;

  public override void OnStart() {
    base.OnStart();

		// The hotspot puts the click point 16 pixels in from the cursor image's top-left corner.
		Cursor.SetCursor(cursor, new Vector2(16f, 16f), CursorMode.Auto);

		Player._Actor.setAnimatorBool(aimAnimationName, true);
	}

	public virtual GameObject launchMissile(Vector3 origin, Vector3 rotation) {
		//launch the missile along the targeting path
		GameObject missile = missileType.spawn(origin, Quaternion.Euler(rotation));
		Collider2D missileCollider = missile.GetComponent<Collider2D>();
    if(missileCollider != null) {
      PhysicsBody.ignoreCollision(missileCollider, Player._PhysicsBody, true);
    }

    //trigger the launch animation
		Player._Actor.setAnimatorTrigger(launchAnimationName);
    //revert back to the non-targeting animation
    Player._Actor.setAnimatorBool(aimAnimationName, false);

    return missile;

	}

	public virtual void endUse() {

		Player._Actor.setAnimatorBool(aimAnimationName, false);
		Cursor.SetCursor(null, new Vector2(0f, 0f), CursorMode.Auto);
		
	}
}
