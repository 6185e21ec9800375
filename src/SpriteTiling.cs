/*
 * Turns one scaled sprite into a grid of unscaled tiles at Awake. It first applies the scale locks
 * and the position offset, then sizes the grid from the resulting world scale. It copies the
 * renderer's sprite, color and sorting into a template object and instantiates one tile per cell.
 * Each tile gets a corner, border or fill sprite chosen at random from the matching array. Empty
 * arrays fall back from corners to sides or to the top or bottom row, then to fill, then to the
 * original sprite. Finally the template is destroyed and the original renderer is hidden.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteTiling : MonoBehaviour {
	public Sprite[] fill;
	public Sprite[] topBorder;
	public Sprite[] bottomBorder;
	public Sprite[] leftBorder;
	public Sprite[] rightBorder;
	public Sprite[] topLeftCorner;
	public Sprite[] topRightCorner;
	public Sprite[] bottomLeftCorner;
	public Sprite[] bottomRightCorner;
	public bool prioritizeSides;
	public Vector2 positionLocks;
	public Vector2 scaleLocks;
	private SpriteRenderer original;
    private Vector2 gridUnits;

    // Use this for initialization
    void Awake () {
		original = GetComponent<SpriteRenderer> ();
		// This must run before the grid is sized, because the grid reads the locked world scale.
		lockToScale ();
		transform.Translate (positionLocks.x, positionLocks.y, 0);
        // Grid size follows world scale, rounded up to whole tiles; a scale of 3.4 gives 4 columns.
        gridUnits = new Vector2(Mathf.Ceil(Mathf.Abs(transform.lossyScale.x)), Mathf.Ceil(Mathf.Abs(transform.lossyScale.y)));
        // Without a sprite, no tiles are made and the original renderer stays visible.
        if (original.sprite == null) {
			return;
		}
		Vector2 spriteSize = original.sprite.bounds.size;
        GameObject model = createModel();
        GameObject tile;

		for (int y = 0; y < gridUnits.y; y++) {
			for (int x = 0; x < gridUnits.x; x++) {
				tile = Instantiate(model);
				tile.GetComponent<SpriteRenderer>().sprite = getSprite(x,y);
				// Cells step left and down from this object's position by one sprite size, flipped
				// by facing. Cell (0,0) is therefore the top-right tile, which is why getSprite
				// maps x = 0 to right-hand sprites.
				tile.transform.position = transform.position - new Vector3(spriteSize.x*x*Extensions.lossyFacing(transform).x, spriteSize.y*y*Extensions.lossyFacing(transform).y, 0);
				tile.transform.localScale = new Vector3(Extensions.lossyFacing(transform).x, Extensions.lossyFacing(transform).y, 1);
				// Setting parent keeps the world transform, so each tile keeps its one-sprite size
				// whatever this object's scale is; position and scale are set in world terms
				// before this.
				tile.transform.parent = transform;
                tile.isStatic = gameObject.isStatic;
			}
		}
        Destroy(model);
        original.enabled = false;
	}
    private GameObject createModel() {
        GameObject model = new GameObject();
        SpriteRenderer renderer = model.AddComponent<SpriteRenderer>();
        renderer.sprite = original.sprite;
        model.transform.position = transform.position;
        renderer.color = original.color;
        renderer.sortingLayerName = original.sortingLayerName;
        renderer.sortingOrder = original.sortingOrder;
        return model;
    }

    private Sprite getSprite(float x,float y){
		// A 1 by 1 grid takes fill. In a 4 by 3 grid, cells (0,0), (3,0), (0,2) and (3,2) take the
		// top-right, top-left, bottom-right and bottom-left corners.
		if (gridUnits.x <= 1 && gridUnits.y <= 1) {
			return getFill();
		}
		if (x == 0 && y == 0) {
			return getTopRightCorner();
		}
		if (x == gridUnits.x-1 && y == 0) {
			return getTopLeftCorner();
		}
		if (x == 0 && y == gridUnits.y-1) {
			return getBottomRightCorner();
		}
		if (x == gridUnits.x-1 && y == gridUnits.y-1) {
			return getBottomLeftCorner();
		}
		if (prioritizeSides) {
			if (x == 0) {
				return getRight();
			}
			if (x == gridUnits.x-1) {
				return getLeft();
			}
			if (y == 0) {
				return getTop();
			}
			if (y == gridUnits.y-1) {
				return getBot();
			}
		} else {
			if (y == 0) {
				return getTop();
			}
			if (y == gridUnits.y-1) {
				return getBot();
			}
			if (x == 0) {
				return getRight();
			}
			if (x == gridUnits.x-1) {
				return getLeft();
			}
		}
		return getFill ();
	}

	private Sprite getFill (){
		if (fill.Length < 1) {
			return original.sprite;
		}
		return fill [Random.Range (0, fill.Length)];
	}
	private Sprite getTop (){
		if (topBorder.Length < 1) {
			return getFill();
		}
		return topBorder[Random.Range (0, topBorder.Length)];
	}
	private Sprite getBot (){
		if (bottomBorder.Length < 1) {
			return getFill();
		}
		return bottomBorder[Random.Range (0, bottomBorder.Length)];
	}
	private Sprite getLeft (){
		if (leftBorder.Length < 1) {
			return getFill();
		}
		return leftBorder[Random.Range (0, leftBorder.Length)];
	}
	private Sprite getRight (){
		if (rightBorder.Length < 1) {
			return getFill();
		}
		return rightBorder[Random.Range (0, rightBorder.Length)];
	}
	private Sprite getTopRightCorner (){
		if (topRightCorner.Length < 1) {
			// A missing corner borrows a side sprite when prioritizeSides is set, and a top or
			// bottom sprite otherwise.
			return prioritizeSides ? getRight () : getTop ();
		}
		return topRightCorner[Random.Range (0, topRightCorner.Length)];
	}
	private Sprite getTopLeftCorner (){
		if (topLeftCorner.Length < 1) {
			return prioritizeSides ? getLeft () : getTop ();
		}
		return topLeftCorner[Random.Range (0, topLeftCorner.Length)];
	}
	private Sprite getBottomRightCorner (){
		if (bottomRightCorner.Length < 1) {
			return prioritizeSides ? getRight () : getBot ();
		}
		return bottomRightCorner[Random.Range (0, bottomRightCorner.Length)];
	}
	private Sprite getBottomLeftCorner (){
		if (bottomLeftCorner.Length < 1) {
			return prioritizeSides ? getLeft () : getBot ();
		}
		return bottomLeftCorner[Random.Range (0, bottomLeftCorner.Length)];
	}

	/// <summary>
	/// Non-zero locks set a world scale by dividing through every ancestor's scale; zero keeps the
	/// local scale.
	/// </summary>
	private void lockToScale(){
		float x = (scaleLocks.x != 0)?scaleLocks.x: transform.localScale.x ;
		float y = (scaleLocks.y != 0)?scaleLocks.y: transform.localScale.y ;
		Vector3 newScale = new Vector3(x, y, 1);
		foreach (Transform parent in GetComponentsInParent<Transform>()) {
			if(parent == transform) continue;
			// For example, a lock of 4 under a single parent scaled 2 sets the local scale to 2,
			// which gives a world scale of 4.
			if(scaleLocks.x != 0){
				newScale.x /= parent.localScale.x;
			}
			if(scaleLocks.y != 0){
				newScale.y /= parent.localScale.y;
			}
		}
		transform.localScale = newScale;
	}
}
