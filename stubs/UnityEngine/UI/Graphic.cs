// Stand-in for the Unity engine (UnityEngine.UI.Graphic, Image, Text and UnityEngine.TextAnchor):
// keeps its values; nothing is drawn. As in Unity, UI components are MonoBehaviours.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        float fill = 1f;

        public Sprite sprite { get; set; }
        /// <summary>0..1 (clamped), the part of a filled image that shows.</summary>
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
    }
}
