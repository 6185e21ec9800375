/*
 * Bursts temporary sprite physics particles out from this object each time it is enabled. Each
 * particle is a new GameObject placed at a random point around the origin with random scale and z
 * rotation. It gets a renderer, a collider on the named layer, an ExpirationTimer, a Rigidbody2D
 * and, optionally, a child copy of attachedPrefab. Once all are built, each one is pushed straight
 * away from the origin with a random force.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Spritesplosion : MonoBehaviour {

	[Serializable]
	public class SpritesplosionRenderer{
		public Sprite[] particleSprites;
		public Color color;
		public string sortingLayer;
		public int sortingOrder;

		public void applySettings(GameObject particle){
			SpriteRenderer renderer = particle.AddComponent<SpriteRenderer>();
			renderer.sprite = getRandomSprite();
			renderer.color = color;
			renderer.sortingLayerName = sortingLayer;
			renderer.sortingOrder = sortingOrder;
		}

		Sprite getRandomSprite(){
			// An empty sprite list leaves the particle's renderer without a sprite.
			if(particleSprites.Length <= 0){
				return null;
			}
			return particleSprites[UnityEngine.Random.Range(0,particleSprites.Length)];
		}
	}

	[Serializable]
	public class SpritesplosionCollision{
		public enum ColliderType {Box2D, Circle2D, Polygon2D};
		public string collisionLayer;
		public ColliderType colliderType;
		public float colliderScale;
		public PhysicsMaterial2D material;

		public void applySettings(GameObject particle){
			// The renderer already exists at this point, so Unity fits a new box or circle
			// collider to the sprite, and setScale then multiplies that fitted size.
			Collider2D col = addCollider(particle);
			// An unknown layer name gives -1, which Unity rejects, so the particle stays on Default.
			particle.layer = Mathf.Max(0, LayerMask.NameToLayer(collisionLayer));
			setScale(col);
			col.sharedMaterial = material;
		}

		Collider2D addCollider(GameObject particle){
			switch(colliderType){
				case ColliderType.Circle2D:
					return particle.AddComponent<CircleCollider2D>();
				case ColliderType.Polygon2D:
					return particle.AddComponent<PolygonCollider2D>();
				case ColliderType.Box2D:
				default:
					return particle.AddComponent<BoxCollider2D>();
			}
		}

		void setScale(Collider2D col){
			// A negative scale is stored back as 0; polygon colliders keep their fitted shape,
			// since only box size and circle radius are scaled.
			colliderScale = Mathf.Max (colliderScale, 0);
			BoxCollider2D box = col.gameObject.GetComponent<BoxCollider2D>();
			if(box != null){
				box.size = new Vector2(box.size.x * colliderScale, box.size.y * colliderScale);
			}
			CircleCollider2D circle = col.gameObject.GetComponent<CircleCollider2D>();
			if(circle != null){
				circle.radius = circle.radius * colliderScale;
			}
		}
	}

	public int numberOfParticles;
	public SpritesplosionRenderer particleRenderer;
	public SpritesplosionCollision collision;
	public Limits lifespan;
	public Limits explosionForce;
	public Limits particleScale;
	public Limits spawnRadius;
	public float mass = 1;
	public float gravityScale = 1;
	public float linearDrag;
	public GameObject attachedPrefab;

	void OnEnable(){
		// This runs on every enable, so re-enabling the object fires another burst.
		List<Rigidbody2D> particles = spawnParticles ();
		attachPrefabs (particles);
		applyForce (particles);
	}

	List<Rigidbody2D> spawnParticles(){
		List<Rigidbody2D> particles = new List<Rigidbody2D> ();
		for (int i = 0; i < numberOfParticles; i++) {
			GameObject part = new GameObject();
			part.transform.position = getRandomPoint (this.transform.position, spawnRadius);
			part.transform.localScale = getRandomScale();
			part.transform.rotation = getRandomRotation();

			particleRenderer.applySettings(part);
			collision.applySettings(part);
			ExpirationTimer timer = part.AddComponent<ExpirationTimer>();
			timer.lifespan = lifespan.getRandom();
			
			Rigidbody2D body = part.AddComponent<Rigidbody2D>();
			body.mass = mass;
			body.gravityScale = gravityScale;
			body.drag = linearDrag;
			particles.Add(body);
		}
		return particles;
	}

	void applyForce(List<Rigidbody2D> particles){
		foreach (Rigidbody2D p in particles) {
			p.AddForceAtPosition(getForceVector(this.transform.position, p.transform.position), this.transform.position);
		}
	}

	void attachPrefabs(List<Rigidbody2D> particles){
		if (attachedPrefab == null) {
			return;
		}
		foreach (Rigidbody2D p in particles) {
			GameObject attached = Instantiate (attachedPrefab, p.transform.position, attachedPrefab.transform.rotation);
			attached.transform.parent = p.transform;
		}
	}

	Vector2 getForceVector (Vector2 origin, Vector2 target){
		float force = UnityEngine.Random.Range (explosionForce.min, explosionForce.max);
		// The direction runs from the origin through the particle, so a particle at (1, 1)
		// relative to the origin is pushed at 45 degrees. A particle exactly on the origin gets
		// Atan2(0, 0) = 0 and is pushed along +x.
		float angle = Mathf.Atan2 (target.y - origin.y, target.x - origin.x);
		return new Vector2 (Mathf.Cos (angle) * force, Mathf.Sin (angle) * force);
	}
	Vector3 getRandomScale(){
		float scale = particleScale.getRandom();
		return new Vector3(scale, scale, scale);
	}

	static Quaternion getRandomRotation(){
		return Quaternion.Euler (0, 0, UnityEngine.Random.Range (0f, 359f));
	}
	static Vector2 getRandomPoint(Vector2 origin, Limits radius){
		float angle = UnityEngine.Random.Range (0f, 360f) * Mathf.Deg2Rad;
		// The angle is uniform over the whole circle, and the distance from the origin is drawn
		// from spawnRadius.
		float r = radius.getRandom ();
		return new Vector2 (origin.x + r * Mathf.Cos(angle), origin.y + r * Mathf.Sin(angle));
	}
}
