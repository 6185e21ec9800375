/*
 * Serializable entry for one prefab, instantiated at a position plus offset and optionally given a
 * limited lifetime.
 */
using UnityEngine;
using System;

[Serializable]
public class SpawnedPrefab{

	[Tooltip("The name of the object to spawn, used for reference purposes.")]
	public string name;
	[Tooltip("The prefab object to spawn into the game world.")]
	public GameObject prefab;
	[Tooltip("How long until the prefab is destroyed. If set to 0, the prefab won't be destroyed.")]
	public float lifeTime;
	[Tooltip("How long it takes to fade the prefab out of existence once it is destroyed. If set to 0, it will be destroyed instantly.")]
	public float decayTime;
	[Tooltip("Spawn location offset.")]
	public Vector3 offset;

	public GameObject spawn(Vector3 position){
		if (prefab == null) {
			return null;
		}
		// Without an explicit rotation, the prefab asset's own rotation is used.
		return spawn (position, prefab.transform.rotation);
    }
    public GameObject spawn(Vector3 position, Quaternion rotation) {
        if (prefab == null)
        {
            return null;
        }
        GameObject instance = UnityEngine.Object.Instantiate (prefab, position + offset, rotation);
		// A positive lifeTime adds ExpirationTimer if decayTime is also positive, and TimedLife
		// otherwise. A lifeTime of zero or less adds neither timer. A missing prefab makes both
		// overloads return null.
		if (lifeTime > 0) {
			if(decayTime > 0){
				ExpirationTimer decayingLife = instance.AddComponent<ExpirationTimer>();
				decayingLife.initialize(lifeTime,decayTime);
			}
			else{
				TimedLife timedLife = instance.AddComponent<TimedLife> ();
				timedLife.lifeSpan = lifeTime;
			}
		}
		return instance;
	}
}
