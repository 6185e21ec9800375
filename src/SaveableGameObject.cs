/*
 * While playing, registers each saveable GameObject by its unique ID in a static dictionary, and
 * converts between the live object and a SavedGameObject. save captures the object. load applies a
 * saved record only when the IDs match, and then, according to the per-object flags, destroys the
 * object, restores its transform, hands packages to its SaveableComponents and sets it active or
 * inactive.
 */
using System.Collections.Generic;
using UnityEngine;
[ExecuteInEditMode]
public class SaveableGameObject : MonoBehaviour {
	[ReadOnly]
	[SerializeField]
	private string uniqueID;
	/// <summary>
	/// Static, so every instance shares it; entries leave only in OnDestroy.
	/// </summary>
	private static Dictionary<string, SaveableGameObject> allInScene = new Dictionary<string, SaveableGameObject>();
	public static Dictionary<string, SaveableGameObject> AllInScene {
		get { return allInScene; }
	}
	
	public string UniqueID {
		get { return uniqueID; }
		set { uniqueID = value; }
	}
	
	[Tooltip("Should this gameObject use existence information when loaded?")]
	public bool loadExistence = false;
	[Tooltip("Should this gameObject use Transform information when loaded?")]
	public bool loadTransform = false;
	[Tooltip("Should this gameObject use activeInHierarchy information when loaded?")]
	public bool loadActive = false;
	[Tooltip("Should this gameObject use SaveableComponent information when loaded?")]
	public bool loadComponents = false;
	
	void Awake() {
		//_________________________________________________ add to the dictionary
		if (Application.isPlaying && !string.IsNullOrEmpty(uniqueID)) {
			allInScene.Add(uniqueID, this);
		}
	}
	
	//_________________________________________________ ________________________________________
	//_________________________________________________ Save() and Load()
	//_________________________________________________ ________________________________________
	public SavedGameObject save() {
		// An empty ID is only logged; a record is still produced.
		if (string.IsNullOrEmpty(uniqueID)) {
			Debug.LogError("Error: "+gameObject.name+" has null UID!");
		}
		return new SavedGameObject(this);
	}
	public bool load(SavedGameObject o) {
		//_________________________________________________ GUARD CLAUSES
		if (!o.matchesWith(this)) {
			return false;
		}
		// A destroyed record ends the load here, so the transform, component and active flags are
		// not applied.
		if (loadExistence && o.IsDestroyed) {
			Destroy(gameObject);
			return true;
		}
		//_________________________________________________ ACTUAL OPERATIONS
		if (loadTransform) {
			o.transform.unpackage(transform);
		}
		if (loadComponents) {
			List<SaveableComponent> myComponentList = new List<SaveableComponent>(GetComponents<SaveableComponent>());
			PackagedComponent[] cs = o.SavedComponents;
			// Each package goes to the first remaining component that accepts it, and that
			// component is then removed. Two components of the same kind therefore take packages
			// in saved order, and a package that no component accepts is skipped.
			for (int i = 0; i < cs.Length; i++) {
				foreach(SaveableComponent sc in myComponentList) {
					if (sc.load(cs[i])) {
						myComponentList.Remove(sc);
						break;
					}
				}
			}
		}
		// Applied last, after the transform and component packages.
		if (loadActive) {
			gameObject.SetActive(o.ISACTIVE);
		}
		
		// True means the ID matched, even if no flag applied anything.
		return true;
	}
	void OnDestroy() {
		if (Application.isPlaying) {
			allInScene.Remove(uniqueID);
		}
	}
}
