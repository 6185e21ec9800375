/*
 * Clicking gives the sprite a random opaque color and dragging moves it under the mouse. As a
 * SaveableComponent it saves the sprite color into a PackagedSetColor and restores that color on
 * load.
 */
using UnityEngine;

public class SetColor : MonoBehaviour, SaveableComponent {
	public void OnMouseDown() {
		// The three-argument Color constructor sets alpha to 1.
		GetComponent<SpriteRenderer>().color = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
	}
	
	public void OnMouseDrag() {
		Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// Keeps the object's own z rather than the depth that ScreenToWorldPoint returns.
		p.z = transform.position.z;
		transform.position = p;
	}
	
	//_________________________________________________ ________________________________________
	//_________________________________________________ SAVEABLE COMPONENT _____________________
	//_________________________________________________ ________________________________________
	public PackagedComponent save() {
		return new PackagedSetColor(this, GetComponent<SpriteRenderer>().color);
	}
	
	public bool load(PackagedComponent p) {
		//_________________________________________________ GUARD CLAUSES
		if (!p.GetType().IsAssignableFrom(typeof(PackagedSetColor))) {
			return false;
		}
		//_________________________________________________ END GUARD CLAUSES
		PackagedSetColor package = (PackagedSetColor)p;
		GetComponent<SpriteRenderer>().color = package.savedColor.unpackage();
		// Returning true tells SaveableGameObject.load that this package was consumed.
		return true;
	}

}

[System.Serializable]
public class PackagedSetColor : PackagedComponent {
	public SerializableColor savedColor;
	
	public PackagedSetColor(SaveableComponent c, Color color) : base (c) {
		// The color is stored through SerializableColor as four floats.
		savedColor = new SerializableColor(color);
	}
}
