/*
 * Spawns copies of SpawnedPrefab entries at this object's position. This happens on Awake when
 * spawnOnAwake and isEnabled are both set, and again each time controlOn is called. All mode
 * spawns every entry once, while RandomFromRange spawns a random count of randomly picked entries,
 * repeats allowed. Each copy then gets optional random scale, rotation, color and sorting order,
 * and the spawner may destroy its own object afterwards.
 */
using UnityEngine;
using System;

public class Spawner : MonoBehaviour, Controllable {

	[Serializable]
	public class SpawnOptions{
		public bool changeScale;
		public Vector2 scaleMin = new Vector2 (1, 1);
		public Vector2 scaleMax = new Vector2 (1, 1);

		public bool changeRotation;
		public float rotationMin = 0;
		public float rotationMax = 360;

		public bool changeColor;
		public Color colorRangeA = Color.white;
		public Color colorRangeB = Color.white;

		public int orderStutter = 0;
		
		public void setScale(GameObject p){
			if (!changeScale) {
				return;
			}
			p.transform.localScale = new Vector2 (UnityEngine.Random.Range (scaleMin.x, scaleMax.x), UnityEngine.Random.Range (scaleMin.y, scaleMax.y));
		}
		public void setRotation(GameObject p){
			if (!changeRotation) {
				return;
			}
			float x = p.transform.rotation.eulerAngles.x;
			float y = p.transform.rotation.eulerAngles.y;
			p.transform.rotation = Quaternion.Euler (x, y, UnityEngine.Random.Range (rotationMin, rotationMax));
		}
		public void setColor(GameObject p){
			SpriteRenderer rend = p.GetComponent<SpriteRenderer> ();
			if (!changeColor || rend == null) {
				return;
			}
			// A random blend factor places every color on the straight line between the two range
			// colors.
			rend.color = Color.Lerp (colorRangeA, colorRangeB, UnityEngine.Random.Range (0.0f, 1.0f));
		}
		public void setOrder(GameObject p){
			SpriteRenderer rend = p.GetComponent<SpriteRenderer> ();
			if (rend == null) {
				return;
			}
			// Integer Random.Range excludes its upper bound, so the factor is -1, 0 or 1; an
			// orderStutter of 2 shifts the order by -2, 0 or +2.
			rend.sortingOrder += orderStutter * UnityEngine.Random.Range (-1, 2);
		}
	}

	public enum SpawnMode {All, RandomFromRange};
	public SpawnedPrefab[] spawnedPrefabs;
	public SpawnMode spawnMode;
	public SpawnOptions options;
	public int randomRangeMin = 1;
	public int randomRangeMax = 1;
	public bool spawnOnAwake = true;
	public bool selfDestruct;
	public bool isEnabled = true;

	void Awake(){
		if (spawnOnAwake && isEnabled) {
			spawn();
		}
	}

	public void spawn(){
		GameObject spawned = null;
		switch(spawnMode){
		case SpawnMode.All:
			foreach(SpawnedPrefab prefab in spawnedPrefabs){
				spawned = prefab.spawn(transform.position);
				options.setScale(spawned);
				options.setRotation(spawned);
				options.setColor(spawned);
				options.setOrder(spawned);
			}
			break;
		case SpawnMode.RandomFromRange:
			// The +1 makes randomRangeMax inclusive: a min of 1 and a max of 3 give 1, 2 or 3
			// spawns.
			for (int i = UnityEngine.Random.Range(randomRangeMin,randomRangeMax+1);i>0;i--){
				spawned = spawnedPrefabs[UnityEngine.Random.Range(0,spawnedPrefabs.Length)].spawn(transform.position);
				options.setScale(spawned);
				options.setRotation(spawned);
				options.setColor(spawned);
				options.setOrder(spawned);
			}
			break;
		}
		if (selfDestruct) {
			Destroy (this.gameObject);
		}
	}

	public virtual void controlOn(){
		isEnabled = true;
		spawn ();
	}

	public virtual void controlOff(){
		isEnabled = false;
	}
}
