using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// HUD list of objectives. Each entry is an Objective (its Texts show the description and progress)
/// under objectiveList, found by its key; objectives placed in the scene may start inactive until
/// set. A key not yet in the list is made from objectiveTemplate, an inactive Objective with no key.
/// </summary>
public class UI_Objectives : MonoBehaviour {
    public static UI_Objectives Instance;

    [SerializeField] private Objective objectiveTemplate;
    // Where the entries live; this object's transform when not wired.
    [SerializeField] private Transform objectiveList;

    void Awake () {
        Instance = this;
        if (objectiveList == null) {
            objectiveList = transform;
        }
    }

    /// <summary>
    /// Every objective in the list that has a key, shown or not. Read fresh each time, so entries
    /// made at runtime or re-keyed by a loaded save are included.
    /// </summary>
    public Dictionary<string, Objective> objectives {
        get {
            Dictionary<string, Objective> found = new Dictionary<string, Objective>();
            foreach (Objective o in objectiveList.GetComponentsInChildren<Objective>(true)) {
                if (!string.IsNullOrEmpty(o.key)) {
                    found[o.key] = o;
                }
            }
            return found;
        }
    }

    /// <summary>
    /// True when every objective shown is complete; hidden entries are not objectives yet.
    /// </summary>
    public bool AllObjectivesCompleted {
        get {
            foreach (Objective o in objectives.Values) {
                if (o.gameObject.activeSelf && !o.Complete) {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Unknown or empty keys are ignored. Progress stops at the objective's maximum, which
    /// completes it.
    /// </summary>
    public void addProgress (string key, int amount) {
        Objective o = find(key);
        if (o != null) {
            setProgress(o, o.currentProgress + amount);
        }
    }

    public void setProgress (string key, int progress) {
        Objective o = find(key);
        if (o != null) {
            setProgress(o, progress);
        }
    }

    public static void CompleteObjective (string key) {
        if (Instance == null) {
            return;
        }
        Objective o = Instance.find(key);
        if (o != null) {
            Instance.setProgress(o, o.maxProgress);
        }
    }

    /// <summary>
    /// Completes the objective under key (waiting for its completion animation), then gives that
    /// entry the new description and maximum. A missing key gets a new entry.
    /// </summary>
    public static void CompleteThenSet (string key, string description, int maxProgress) {
        if (Instance == null) {
            return;
        }
        if (Instance.gameObject.activeInHierarchy) {
            Instance.StartCoroutine(Instance.completeThenSet(key, description, maxProgress));
        } else {
            // Hidden list: nothing to watch, so both steps happen at once and silently.
            Objective o = Instance.find(key) ?? Instance.create(key);
            if (o != null) {
                o.setObjective(description, maxProgress, false);
            }
        }
    }

    private IEnumerator completeThenSet (string key, string description, int maxProgress) {
        Objective o = find(key);
        if (o == null) {
            o = create(key);
            if (o == null) {
                yield break;
            }
        } else if (o.gameObject.activeSelf && !o.Complete) {
            o.currentProgress = o.maxProgress;
            yield return o.updateProgressText();
        }
        o.setObjective(description, maxProgress);
    }

    private void setProgress (Objective o, int progress) {
        progress = Mathf.Clamp(progress, 0, o.maxProgress);
        // A finished objective keeps its state until it is set again, and an unchanged value
        // below the maximum replays no animation.
        if (o.Complete || (progress == o.currentProgress && progress < o.maxProgress)) {
            return;
        }
        o.currentProgress = progress;
        o.updateProgressText();
    }

    private Objective find (string key) {
        if (string.IsNullOrEmpty(key)) {
            return null;
        }
        Objective o;
        return objectives.TryGetValue(key, out o) ? o : null;
    }

    private Objective create (string key) {
        if (objectiveTemplate == null) {
            Debug.LogWarning("UI_Objectives has no objective template for the new objective '" + key + "'.");
            return null;
        }
        Objective o = Instantiate(objectiveTemplate, objectiveList);
        o.name = key;
        o.key = key;
        return o;
    }
}
