/*
 * Releases a fixed list of item prefabs once, one by one, at a spawn point, and tracks which of
 * them are still alive for saving. spawnAll runs the OnSpawnAll hook, switches the spawner off and
 * starts a coroutine that instantiates each non-empty slot, pushes it with a random force and
 * registers it. Registering maps the spawned item object to its slot index and gives it a
 * DeathSentinel pointing back here. notifyOfDeath empties that slot, and save and load carry one
 * existence flag per slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SpawnItems : MonoBehaviour, DMonitor, SaveableComponent{
	public GameObject[] spawnedItems;
	private Dictionary<GameObject,int> spawned;
	public Limits birthEffect_angleLimits = new Limits (75,105);
	public Limits birthEffect_forceLimits = new Limits (200,250);
	public float interval = 0.25f;
	private bool isEnabled = true;
	public string soundEffect;
	public Transform location;

	/// <summary>
	/// Counts slots still holding a prefab, including already-spawned items not yet reported dead;
	/// slots emptied by notifyOfDeath or load are not counted.
	/// </summary>
	public int Count {
		get {
			int count = 0;
			for (int i = 0; i < spawnedItems.Length; i++) {
				if (spawnedItems [i] != null) {
					count++;
				}
			}
			return count;
		}
	}

	public virtual void OnSpawn(){
	}

	public virtual void OnSpawnAll(){
		SoundKit sound = GetComponent<SoundKit> ();
		if (sound != null) {
			sound.Play (soundEffect);
		}
	}

	public virtual void OnFinished(){
	}
	
	public void spawnAll(){
		// isEnabled is cleared here and never set back, so an empty list or any later call does
		// nothing.
		if (spawnedItems.Length < 1 || isEnabled == false) {
			return;
		}
		OnSpawnAll ();
		isEnabled = false;
		StartCoroutine (spawnAllEffect ());
	}
	private bool spawn(int index){//returns true if an item gets spawned
		if (index < 0 || index >= spawnedItems.Length || spawnedItems[index] == null) {
			return false;
		}
		GameObject spawnedObject = Instantiate (spawnedItems [index],location.position,spawnedItems[index].transform.rotation);
		register (findItemObject(spawnedObject),index);
		birthEffect (spawnedObject);
		OnSpawn ();
		return true;
	}
	private GameObject findItemObject(GameObject prefab){
		WorldItem_Base worldItem = prefab.GetComponentInChildren<WorldItem_Base> ();
		if (worldItem != null) {
			return worldItem.gameObject;
		}
		IntObj_InventoryItem ingredientItem = prefab.GetComponentInChildren<IntObj_InventoryItem> ();
		if (ingredientItem != null) {
			return ingredientItem.gameObject;
		}
		return prefab;
	}

	private IEnumerator spawnAllEffect(){
		if (location == null) {
			location = this.transform;
		}
		for(int i = 0; i < spawnedItems.Length;i++){
			if (spawn (i)) {
				// The wait follows every successful spawn, the last one included: three live slots
				// at 0.25 s delay OnFinished by about 0.75 s, and empty slots add no wait.
				if (interval > 0) {
					yield return new WaitForSeconds (interval);
				}
			}
		}
		OnFinished();
	}
	private void birthEffect(GameObject item){
		Rigidbody2D rb = item.GetComponent<Rigidbody2D> ();
		if (rb == null) {
			return;
		}
		// With the default 75 to 105 degree limits the push points mostly upward; at 90 degrees
		// and force 200 the vector is about (0, 200).
		float angle = birthEffect_angleLimits.getRandom () * Mathf.Deg2Rad;
		float force = birthEffect_forceLimits.getRandom ();
		Vector2 forceVector = new Vector2 (Mathf.Cos (angle) * force, Mathf.Sin (angle) * force);
		rb.AddForce (forceVector);
	}
	private void register(GameObject item, int index){
		if(spawned == null){
			spawned = new Dictionary<GameObject, int>(spawnedItems.Length);
		}
		DeathSentinel sentinel = item.AddComponent<DeathSentinel> ();
		sentinel.monitor = this;
		spawned.Add (item, index);
	}
	public void notifyOfDeath(GameObject item){
		int index;
		if (spawned.TryGetValue (item, out index)) {
			spawnedItems [index] = null;
			spawned.Remove (item);
		}
	}
	public PackagedComponent save(){
		bool[] result = new bool[spawnedItems.Length];
		for (int i = 0; i < spawnedItems.Length; i++) {
			if(spawnedItems[i] != null){
				result[i] = true;
			}
		}
		return new PackagedItemSpawner (this, result);
	}
	public bool load(PackagedComponent p){
		if (!p.GetType ().IsAssignableFrom (typeof(PackagedItemSpawner)))
			return false;
		PackagedItemSpawner loadedSpawner = (PackagedItemSpawner)p;
		for (int i = 0; i < spawnedItems.Length; i++) {
			// Load only clears slots: flags {true, false, true} empty slot 1, and a true flag
			// never restores a slot that is already empty.
			if(!loadedSpawner.itemExistence[i]){
				spawnedItems[i] = null;
			}
		}
		return true;
	}
	
}
[Serializable]
public class PackagedItemSpawner:PackagedComponent{
	public bool[] itemExistence;

	public PackagedItemSpawner(SaveableComponent c, bool[] ie):base(c){
		itemExistence = ie;
	}
}
