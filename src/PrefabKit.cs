/*
 * Spawns prefabs from its library by name or index, optionally under a parent, and tracks named
 * spawns so each saved name has at most one live object. Awake builds the name lookup from the
 * library; a DeathSentinel added to each saved spawn reports back through notifyOfDeath so the
 * name can be reused.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabKit : Kit<string, SpawnedPrefab>, DMonitor
{
    private Dictionary<string, GameObject> spawned_effects;

    protected override void Awake()
    {
        base.Awake();

        // Names must be unique, since Dictionary.Add throws on a duplicate key.
        foreach (SpawnedPrefab sp in library)
            lookup.Add(sp.name, sp);
    }

    public GameObject spawn(string effect, Transform parent, Vector3 position)
    {
        // Unknown names and entries without a prefab return null. The parent is set after
        // spawning, so the object keeps its world position.
        if (!elementExists(effect)) return null;
        GameObject go = lookup[effect].spawn(position);
        go.transform.parent = parent;
        return go;
    }

    public GameObject spawn(string effect, Transform parent)
    {
        return spawn(effect, parent, parent.position);
    }

    public GameObject spawn(string effect, Vector3 position)
    {
        return spawn(effect, null, position);
    }

    public GameObject spawn(string effect)
    {
        return spawn(effect, null, this.transform.position);
    }

    public GameObject spawn(int index, Transform parent, Vector3 position)
    {
        if (!elementExists(index)) return null;
        GameObject go = getElement(index).spawn(position);
        go.transform.parent = parent;
        return go;
    }

    public GameObject spawn(int index, Transform parent)
    {
        return spawn(index, parent, parent.position);
    }

    public GameObject spawn(int index, Vector3 position)
    {
        return spawn(index, null, position);
    }

    public GameObject spawn(int index)
    {
        return spawn(index, null, this.transform.position);
    }

    public GameObject spawnSaved(string savedName, string effect, Transform parent, Vector3 position)
    {
        // A name already in the table makes this return null without spawning anything.
        if (spawned_effects == null)
            spawned_effects = new Dictionary<string, GameObject>();
        else if (spawned_effects.ContainsKey(savedName))
            return null;

        GameObject go = spawn(effect, parent, position);
        if (go == null) return null;
        // The object is renamed to savedName because notifyOfDeath removes the entry by the
        // object's name.
        go.name = savedName;
        go.AddComponent<DeathSentinel>().monitor = this;
        spawned_effects.Add(savedName, go);
        return go;
    }

    public GameObject spawnSaved(string savedName, string effect, Transform parent)
    {
        return spawnSaved(savedName, effect, parent, parent.position);
    }

    public GameObject spawnSaved(string savedName, string effect, Vector3 position)
    {
        return spawnSaved(savedName, effect, null, position);
    }

    public GameObject spawnSaved(string savedName, string effect)
    {
        return spawnSaved(savedName, effect, null, this.transform.position);
    }

    public void destroy(string savedName, float time = 0)
    {
        if (!existsSaved(savedName)) return;
        // time is the delay in seconds before destruction; the entry stays until notifyOfDeath
        // removes it.
        GameObject.Destroy(spawned_effects[savedName], time);
    }

    public bool existsSaved(string savedName)
    {
        // Also false when the entry remains but Unity reports its object as destroyed, since
        // destroyed objects compare equal to null.
        return spawned_effects != null && spawned_effects.ContainsKey(savedName) && spawned_effects[savedName] != null;
    }

    public override bool elementExists(string key)
    {
        // Narrows the base check to entries that also have a prefab assigned.
        return (base.elementExists(key)) ? lookup[key].prefab != null : false;
    }

    public override bool elementExists(int index)
    {
        return (base.elementExists(index)) ? getElement(index).prefab != null : false;
    }

    public void notifyOfDeath(GameObject destroyedPrefab)
    {
        if (spawned_effects.ContainsValue(destroyedPrefab))
            spawned_effects.Remove(destroyedPrefab.name);
    }
}
