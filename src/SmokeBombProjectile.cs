/*
 * Parabolic projectile that explodes after a fuse or on hitting a listed layer. The explosion it
 * spawns and the smoke cloud child it releases both get a TimedLife of cloudDuration.
 */
using UnityEngine;

public class SmokeBombProjectile : ParabolicMovement {

	public float cloudDuration;
	
	private float maxFuseTime = 3f;
	private float timer;
	
	public float constantSpeed;
	public GameObject explosion;
	public GameObject smokeCloudEffect;
	
	void Start() {
		speed = constantSpeed;
	}
	
	void Update() {
		timer += Time.deltaTime;
		// maxFuseTime is 3, so without a hit the bomb explodes once 3 seconds of frame time have
		// accumulated.
		if (timer >= maxFuseTime) {
			explode();
		}
	}
	
	private void explode() {
		GameObject e = Instantiate(explosion, transform.position, explosion.transform.rotation);
		e.GetComponent<TimedLife>().lifeSpan = cloudDuration;
		// Unparented before the projectile is destroyed, so the cloud outlives it and is removed
		// later by its own TimedLife.
		smokeCloudEffect.transform.parent = null;
		smokeCloudEffect.gameObject.SetActive(true);
		smokeCloudEffect.AddComponent<TimedLife>().lifeSpan = cloudDuration;
		Destroy(gameObject);
	}
	
	public override void OnTriggerEnter2D(Collider2D col) {
		// With an empty collisionLayers list, only the fuse can set it off.
		if (collisionLayers.Count > 0 && collisionLayers.Contains(LayerMask.LayerToName(col.gameObject.layer))) {
			
			explode();
		}
	}
}
