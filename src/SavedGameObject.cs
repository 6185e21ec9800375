/*
 * Serializable snapshot of one SaveableGameObject: its ID, destroyed and active flags, world
 * transform, and one package per SaveableComponent. A second constructor builds a marker record
 * for an object that no longer exists.
 */
using System;
using UnityEngine;

[Serializable]
public class SavedGameObject {
	public string UID;
	public bool ISDESTROYED;
	public bool ISACTIVE = true;
	public SerializableTransform TRANSFORM;
	public PackagedComponent[] COMPONENTS;
	
	
	//_________________________________________________ for DESTROYED
	public SavedGameObject(string id, bool destroy) {
		UID = id;
		ISDESTROYED = destroy;
		// An empty component array lets loaders iterate without a null check; TRANSFORM stays at
		// its default.
		COMPONENTS = new PackagedComponent[0];
	}
	
	//_________________________________________________ normal
	public SavedGameObject(SaveableGameObject o) {
		UID = o.UniqueID;
		ISDESTROYED = false;
		ISACTIVE = o.gameObject.activeInHierarchy;
		TRANSFORM = new SerializableTransform(o.transform);
		//_________________________________________________ save components
		SaveableComponent[] cs = o.GetComponents<SaveableComponent>();
		// Packages follow GetComponents order, which is the order SaveableGameObject.load tries
		// them against the object's components.
		COMPONENTS = new PackagedComponent[cs.Length];
		for (int i = 0; i < cs.Length; i++) {
			COMPONENTS[i] = cs[i].save();
		}
	}
	
	public string UniqueID {
		get { return UID; }
	}
	
	public bool IsDestroyed {
		get { return ISDESTROYED; }
	}
	
	public SerializableTransform transform {
		get { return TRANSFORM; }
	}
	
	public PackagedComponent[] SavedComponents {
		get { return COMPONENTS; }
	}
	
	public bool matchesWith(SaveableGameObject o) {
		// Plain string equality on the IDs.
		return (o.UniqueID == UniqueID);
	}
}
