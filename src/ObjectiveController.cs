/*
 * When triggered through controlOn, adds addedProgress to the objective stored under objectiveKey.
 * If createNewOnComplete is set and that would reach maxProgress, it instead completes the
 * objective and replaces it with newObjective's text and target. Missing objective UI, an empty
 * key or an unknown key return early, which also skips the self-destruct.
 */
using UnityEngine;
using System;

public class ObjectiveController : MonoBehaviour, Controllable {
    [Serializable]
    public struct NewObjectiveSettings {
        public string description;
        public int maxProgress;
    }

    public string objectiveKey;
    public int addedProgress;
    public bool createNewOnComplete;
    public NewObjectiveSettings newObjective;
    public bool selfDestruct;
    
    public void controlOn() {
        if(UI_Objectives.Instance == null || String.IsNullOrEmpty(objectiveKey)
            || !UI_Objectives.Instance.objectives.ContainsKey(objectiveKey)) { return; }

        Objective objective = UI_Objectives.Instance.objectives[objectiveKey];
        // For example, progress 2 of 3 plus 1 reaches 3, so the objective is completed and
        // replaced.
        if(createNewOnComplete && objective.currentProgress + addedProgress >= objective.maxProgress) {
            UI_Objectives.CompleteThenSet(objectiveKey, newObjective.description, newObjective.maxProgress);
        } else {

            UI_Objectives.Instance.addProgress(objectiveKey, addedProgress);
        }

        if(selfDestruct) {
            Destroy(gameObject);
        }
    }
    public void controlOff() { }
}
