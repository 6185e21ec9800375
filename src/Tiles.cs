/*
 * At Awake, fills the object's sprite area with a grid of child sprite objects and hides the
 * original renderer. It first offsets the position by posLock and applies scaleLock. It then
 * builds a template SpriteRenderer that copies the colour and sorting settings and instantiates
 * one copy per grid cell, each with a random sprite from randomSprites when that list has entries.
 * Last, it destroys the template. A negative x scale or a nonzero z rotation logs an error and
 * skips all of this.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(SpriteRenderer))]
public class Tiles : MonoBehaviour
{
    public List<Sprite> randomSprites;
    public Vector2 posLock;
    public Vector2 scaleLock;

    private float gridX;
    private float gridY;
    private SpriteRenderer spriteRenderer;

    void Awake()
    {
        if (transform.localScale.x < 0)
        {
            Debug.LogError(gameObject.name + " has old tiling script and negative scale!");
            return;
        }

        if (transform.rotation.eulerAngles.z != 0)
        {
            Debug.LogError(gameObject.name + " has old tiling script and nonzero rotation!");
            return;
        }

        transform.Translate(posLock.x, posLock.y, 0);
        lockToScale();

        spriteRenderer = GetComponent<SpriteRenderer>();
        // The sprite's size in unscaled units. Example: bounds 4 wide at lossyScale.x 4 gives 1.
        Vector2 tileSize = new Vector2(spriteRenderer.bounds.size.x / transform.lossyScale.x,
                                       spriteRenderer.bounds.size.y / transform.lossyScale.y);
        Vector3 tileScale = new Vector3(1, 1, 1);

        gridX = gameObject.transform.lossyScale.x;
        gridY = gameObject.transform.lossyScale.y;

        // width uses the same bounds and lossyScale as tileSize.x, so tileScale.x comes out 1. A
        // zero scale skips the axis and avoids dividing by zero.
        if (gridX != 0)
        {
            float width = spriteRenderer.bounds.size.x / gridX;
            tileScale.x = width / tileSize.x;
            tileSize.x = width;
        }

        if (gridY != 0)
        {
            float height = spriteRenderer.bounds.size.y / gridY;
            tileScale.y = height / tileSize.y;
            tileSize.y = height;
        }

        GameObject tilePrefab = new GameObject();
        SpriteRenderer prefabRenderer = tilePrefab.AddComponent<SpriteRenderer>();

        if (randomSprites.Count > 0)
        {
            prefabRenderer.sprite = randomSprites[Random.Range(0, randomSprites.Count)];
        }
        else
        {
            prefabRenderer.sprite = spriteRenderer.sprite;
        }

        tilePrefab.transform.position = transform.position;
        prefabRenderer.color = spriteRenderer.color;
        prefabRenderer.sortingLayerName = spriteRenderer.sortingLayerName;
        prefabRenderer.sortingOrder = spriteRenderer.sortingOrder;

        // The totals are whole world units. With a total width of 4 and a tile width of 1, x runs
        // from 0 to 3, giving four columns.
        int totalWidth = (int)Mathf.Round(spriteRenderer.bounds.size.x);
        int totalHeight = (int)Mathf.Round(spriteRenderer.bounds.size.y);

        GameObject tile;
        for (int y = 0; y * tileSize.y < totalHeight; y++)
        {
            for (int x = 0; x * tileSize.x < totalWidth; x++)
            {
                tile = Instantiate<GameObject>(tilePrefab);

                if (randomSprites.Count > 0)
                {
                    tile.GetComponent<SpriteRenderer>().sprite = randomSprites[Random.Range(0, randomSprites.Count)];
                }

                // Offsets are subtracted, so the grid grows toward negative x and y from the
                // object's position.
                tile.transform.position = transform.position - new Vector3(tileSize.x * x, tileSize.y * y, 0);
                tile.transform.localScale = tileScale;
                // Assigning parent keeps the world position that was just set.
                tile.transform.parent = transform;
            }
        }

        // The template only serves as the source for the copies.
        Destroy(tilePrefab);
        spriteRenderer.enabled = false;
    }

    private void lockToScale()
    {
        // A zero lock component keeps the current local scale on that axis.
        float scaleX = scaleLock.x != 0 ? scaleLock.x : transform.localScale.x;
        float scaleY = scaleLock.y != 0 ? scaleLock.y : transform.localScale.y;
        Vector3 scale = new Vector3(scaleX, scaleY, 1);

        // GetComponentsInParent includes this transform, which is skipped: only the parents' scales
        // divide the locked axis.
        foreach (Transform parent in transform.GetComponentsInParent<Transform>())
        {
            if (parent == transform)
            {
                continue;
            }

            // Dividing by each ancestor's scale makes the locked value the world scale. Example:
            // scaleLock.x 2 under a parent scaled 4 gives a local scale of 0.5.
            if (scaleLock.x != 0)
            {
                scale.x /= parent.localScale.x;
            }

            if (scaleLock.y != 0)
            {
                scale.y /= parent.localScale.y;
            }
        }

        transform.localScale = scale;
    }
}
