using System.Collections;
using UnityEngine;

/// <summary>
/// End credits. rollCredits shows them and scrolls the roll up by rollDistance at rollSpeed units a
/// second; the returned coroutine ends when the roll has passed.
/// </summary>
public class UI_Credits : MonoBehaviour {
    // The credits column that moves; this object's transform when not wired.
    [SerializeField] private Transform roll;
    [SerializeField] private float rollDistance = 1500f;
    [SerializeField] private float rollSpeed = 75f;

    public Coroutine rollCredits () {
        // The credits may start hidden; showing them also lets the coroutine run here.
        gameObject.SetActive(true);
        if (roll == null) {
            roll = transform;
        }
        return StartCoroutine(rolling());
    }

    private IEnumerator rolling () {
        Vector3 start = roll.localPosition;
        float moved = 0f;
        while (moved < rollDistance) {
            moved = Mathf.Min(moved + rollSpeed * Time.deltaTime, rollDistance);
            roll.localPosition = start + new Vector3(0f, moved, 0f);
            yield return null;
        }
    }
}
