/*
 * Base MonoBehaviour that registers each instance in a static list on Awake and removes it on
 * destroy. It skips per-frame logic while frozen and treats the sign of the x scale as facing.
 * Subclasses override OnAwake, OnUpdate and freeze instead of the Unity messages.
 */
using System.Collections.Generic;
using UnityEngine;

public class Entity : MonoBehaviour {
	public static List<Entity> allEntities = new List<Entity>();
	
	protected bool frozen;
	
	protected FloatingTextKit ft_kit;
	
	public float Facing {
		get { return transform.localScale.getDirection().x; }
	}
	public bool IsFrozen {
		get { return frozen; }
		set { freeze(value); }
	}
	
	void Awake() {
		// OnAwake runs before ft_kit is set, so subclass OnAwake code cannot use it.
		OnAwake();
		allEntities.Add(this);
		ft_kit = GetComponentInChildren<FloatingTextKit>();
	}
	
	/// <summary>
	/// When freezing, returns only entities not already frozen, so passing that list to the other
	/// overload later unfreezes just those; unfreezing returns an empty list.
	/// </summary>
	public static List<Entity> freezeAllEntities(bool freeze = true) {
		List<Entity> affected = new List<Entity>(allEntities.Count);
		
		foreach(Entity e in allEntities) {
			if(freeze) {
				if(e.frozen) continue;
				e.freeze(true);
				affected.Add(e);
			} else {
				e.freeze(false);
			}
		}
		
		return affected;
	}

	public static void freezeAllEntities(System.Collections.Generic.IEnumerable<Entity> entities, bool freeze) {
		foreach(Entity e in entities) {
			e.freeze(freeze);
		}
	}
	
	public virtual void freeze(bool ToF) {
		frozen = ToF;
	}
	
	public void unfreeze() {
		freeze(false);
	}

	public void faceDirection(float direction) {
		Vector3 v = transform.localScale;
		// Keeps the scale magnitude and sets its sign; a direction of 0 faces right, since
		// Mathf.Sign(0) is 1.
		v.x = Mathf.Sign(direction) * Mathf.Abs(v.x);
		transform.localScale = v;
	}

	public void faceTowards(Vector3 point) {
		faceDirection((point - transform.position).x);
	}

	public virtual bool locationReached(Vector3 location, float slack = 0.125f) {
		return Mathf.Abs(location.x - transform.position.x) <= Mathf.Abs(slack);
	}

	public virtual void facePoint(Vector3 point) {
		faceDirection(point.x - transform.position.x);
	}

	protected void Update() {
		if(frozen) return;
		OnUpdate();
	}

	protected virtual void OnUpdate() {}
	protected virtual void OnAwake() {}
	protected virtual void OnDestroy() {
		allEntities.Remove(this);
	}
}
