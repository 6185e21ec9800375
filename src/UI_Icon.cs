using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A HUD icon made in code: a GameObject named after what it shows, with an Image of the sprite and
/// an Animator (its "Alert" trigger flashes the icon). The bars parent the GameObject under
/// themselves and destroy it when the icon goes.
/// </summary>
public class UI_Icon {
    public GameObject gameObject;

    public UI_Icon (string name, Sprite icon) {
        gameObject = new GameObject(name, typeof(Image), typeof(Animator));
        gameObject.GetComponent<Image>().sprite = icon;
    }
}
