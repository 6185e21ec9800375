/*
 * Summons a prefab at a random free transform from locations and keeps a live-summon-to-location
 * map, so that two live summons never share a location. Each new summon gets a DeathSentinel whose
 * monitor is this behaviour, and notifyOfDeath removes that summon's entry. Removing the entry
 * frees its location for later casts. Count and Summoned expose the live set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AIBehaviours
{
    public class AIBehaviour_SummonSpell_RandomLocation : AIBehaviour_SummonSpell, DMonitor
    {

    	public Transform[] locations;

    	Dictionary<GameObject, Transform> active;


    	public AIBehaviour_SummonSpell_RandomLocation() { }


    	protected override void Awake() {

    		base.Awake();
    		// locations must be assigned before Awake, since its Length sizes the map.
    		active = new Dictionary<GameObject, Transform>(locations.Length);
    	}
    	
    	protected override void OnCast() {

    		// With no locations the summon appears on the caster; once every location is taken
    		// getNextLocation returns null and nothing is summoned.
    		Transform location = (locations.Length < 1) ? AI.transform : getNextLocation();
    		if (location == null) return;

    		// Create Summon
            GameObject newSummon = Instantiate(summoned, location.position, Quaternion.identity);
    		newSummon.AddComponent<DeathSentinel>().monitor = this;
    		// Keys are newly instantiated objects, so Add never meets a duplicate key.
    		active.Add(newSummon, location);

    		// Parent
            if (attachToTarget) newSummon.transform.parent = location.transform;

            // Lifespan
            if (lifespan > 0) Destroy(newSummon, lifespan);
        }

    	Transform getNextLocation() {

    		// When every location holds a live summon, this returns null and OnCast summons
    		// nothing.
    		if (active.Count >= locations.Length) return null;

            // The index is drawn at random, and the call repeats itself while the drawn location
            // is taken. With 4 locations and 3 taken, each draw has a 1 in 4 chance of success.
            Transform next = locations[UnityEngine.Random.Range(0, locations.Length)];
    		
    		if (active.ContainsValue(next)) return getNextLocation();
    		else return next;
    	}

    	public void notifyOfDeath(GameObject g) {
    		active.Remove(g);
    	}



    	public int Count { get { return active.Count; } }
    	public Dictionary<GameObject, Transform>.KeyCollection Summoned { get { return active.Keys; } }
    }
}
