/*
 * Component that runs in edit mode but declares no members, so it adds no behaviour.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Editor_ColorRandomizer : MonoBehaviour {
}
