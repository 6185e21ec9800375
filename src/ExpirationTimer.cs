/*
 * Counts lifespan down each fixed step; at zero, fades the child sprite to transparent over
 * fadeTime and destroys the object after that same delay.
 */
using UnityEngine;

public class ExpirationTimer : MonoBehaviour {

    public float lifespan;
    SpriteRenderer sprite;
    public float fadeTime = 1;
    bool exists = true;

    public void initialize(float l, float ft) {
        lifespan = l;
        fadeTime = ft;
    }

	void Awake() {
        sprite = GetComponentInChildren<SpriteRenderer>();
	}

	void FixedUpdate () {
        lifespan -= Time.deltaTime;
        if (exists && lifespan <= 0) {
            // Cleared first so decay starts only once while lifespan keeps going negative.
            exists = false;
            decay(fadeTime);
        }
	}

    private void decay(float fadeTime) {
        if (sprite != null) Phaser.phase(this, new Phaser.SpriteColorPhaser(sprite), sprite.color, sprite.color.transparent(), fadeTime);
        Destroy(gameObject, fadeTime);
    }
}
