/*
 * Base for character states: only OnUpdate is required, and the other hooks default to doing
 * nothing.
 */
using UnityEngine;

public abstract class CharacterState : MonoBehaviour, IState {

    public abstract void OnUpdate();
    public virtual void OnEnter() { }
	public virtual void OnExit() { }
    public virtual void OnFixedUpdate() { }
    public virtual void sendInfo<T>(T info) { }
}
