/*
 * Drops a bomb that carries the player's horizontal speed and falls at dropSpeed, plays an
 * animation trigger, and starts the cooldown at once.
 */
using UnityEngine;

public class PlayerAbility_Flashbang : PlayerAbility_Active {

  public SpawnedPrefab missile;
  public float dropSpeed;

  public string animationTriggerName;

  public override void OnStart(){
    Player._Actor.setAnimatorTrigger(animationTriggerName);

    GameObject bomb = missile.spawn(Player._Position);
		bomb.GetComponent<Rigidbody2D>().velocity = new Vector2(Player._Rigidbody.velocity.x, -dropSpeed);

    startCooldown();
  }

  void Start () {

	}
}
