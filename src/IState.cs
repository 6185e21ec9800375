/*
 * A state contract with enter, exit, per-frame and fixed-step update hooks.
 */
using UnityEngine;

public interface IState {

    void OnEnter();

    void OnExit();

    void OnUpdate();

    void OnFixedUpdate();
}
