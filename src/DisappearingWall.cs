/*
 * Wall that vanishes once, set off by anything entering its trigger, by either control signal or
 * by a monitored death. With sprites and a positive disappearTime, it fades its tiles in groups,
 * nearest to the triggering transform first. Each group takes fadeTime and the next starts after
 * it. Otherwise the wall destroys itself at once. collisionEnabled guards against starting twice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DisappearingWall : MonoBehaviour, Controllable, DMonitor {
    const float MIN_FADE_TIME = .125f;
    
    public float disappearTime;
    public GameObject poofEffect;
    public AudioSource soundEffect;

    bool collisionEnabled = true;

    void OnTriggerEnter2D(Collider2D incoming) {
        if (!collisionEnabled) {
            return;
        }

        beginDisappearance(incoming.transform);
    }

    void beginDisappearance(Transform fromTransform) {
        if (!collisionEnabled) {
            return;
        }
        collisionEnabled = false;
        SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>(false);
        if (sprites.Length > 0 && disappearTime > 0f) {
            StartCoroutine(disappearAll(fromTransform, sprites));
        } else {
            Destroy(gameObject);
        }
    }

    IEnumerator disappearAll(Transform fromTransform, SpriteRenderer[] sprites) {
        List<SpriteRenderer> tiles = new List<SpriteRenderer>(sprites);
        int numTiles = tiles.Count;
        // time to fade based on number of tiles
        float fadeTime = Mathf.Max(MIN_FADE_TIME, MIN_FADE_TIME * disappearTime / MIN_FADE_TIME / numTiles);
        // fadeTime reduces to max(0.125, disappearTime/numTiles). For 32 tiles over 2 s, 0.0625
        // rises to 0.125, and 32/(2/0.125) gives 2 tiles per group, so 16 groups of 0.125 s fill
        // the 2 s.
        int numTilesAtOnce = Mathf.Max((int)(numTiles / (disappearTime / fadeTime)), 1);

        if (soundEffect != null) {
            soundEffect.Play();
        }

        for (int totalDisappeared = 0; totalDisappeared < numTiles; totalDisappeared += numTilesAtOnce) {
            // The last group can be smaller than numTilesAtOnce when tiles run out.
            numTilesAtOnce = Mathf.Min(numTilesAtOnce, tiles.Count);
            List<SpriteRenderer> nearestTiles = new List<SpriteRenderer>(numTilesAtOnce);
            for (int i = 0; i < numTilesAtOnce; i ++) {
                int nearestIndex = getNearestTileIndex(fromTransform.position, tiles);
                if (tiles[nearestIndex] != null) {
                    nearestTiles.Add(tiles[nearestIndex]);
                    tiles.RemoveAt(nearestIndex);
                }
            }
            yield return StartCoroutine(disappearGroup(nearestTiles, fadeTime));
        }
        // Stops any fades still running before the wall is destroyed.
        StopAllCoroutines();
        Destroy(gameObject); // ensure that when we are required to exit, we quickly do so
    }

    IEnumerator disappearGroup(List<SpriteRenderer> tiles, float fadeTime) {
        Debug.Log(fadeTime);
        foreach (SpriteRenderer tile in tiles) {
            // Tiles within a group fade in parallel, and the wait below makes the groups run one
            // after another.
            StartCoroutine(disappearOne(tile, fadeTime));
        }
        yield return new WaitForSeconds(fadeTime);
    }

    // must be using base gameObject mono to call phaser
    IEnumerator disappearOne(SpriteRenderer tile, float fadeTime) {
        if (tile != null) {
            Instantiate(poofEffect, tile.bounds.center, Quaternion.identity);
            // Destroying only after fadeTime lets the colour phase finish first.
            Destroy(tile.gameObject, fadeTime);
            yield return Phaser.phase<Color>(this, new Phaser.SpriteColorPhaser(tile), tile.color, tile.color.transparent(), fadeTime);
        }
    }

    /// <summary>
    /// Skips destroyed tiles, which compare equal to null in Unity, and returns 0 if none remain.
    /// </summary>
    int getNearestTileIndex(Vector2 point, List<SpriteRenderer> tiles) {
        int nearestIndex = 0;
        float dist = float.PositiveInfinity;
        for (int i = 0; i < tiles.Count; i ++) {
            if(tiles[i] != null) {
                float newDist = Vector2.Distance(point, tiles[i].transform.position);
                if (newDist < dist) {
                    dist = newDist;
                    nearestIndex = i;
                }
            }
        }
        return nearestIndex;
    }

    public void controlOn() {
        beginDisappearance(Player._Transform);
    }

    /// <summary>
    /// Both control signals start the disappearance, and the guard makes any repeat do nothing.
    /// </summary>
    public void controlOff() {
        controlOn();
    }

    public void notifyOfDeath(GameObject dying) {
        beginDisappearance(Player._Transform);
    }
}
