// Stand-in for the Unity engine (UnityEngine.SpriteRenderer, Sprite, Texture2D): keeps its values;
// nothing is drawn. A sprite's bounds follow from its rect, pivot and pixels per unit, as in Unity;
// the host makes sprites with Unity's Sprite.Create.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        public SpriteRenderer() { material = Material.SpritesDefault; }

        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        internal override Bounds LocalBounds { get { return sprite != null ? sprite.bounds : base.LocalBounds; } }
    }

    public sealed class Sprite : Object
    {
        Rect rect = new Rect(0f, 0f, 100f, 100f);
        Vector2 pivot = new Vector2(0.5f, 0.5f);
        float pixelsPerUnit = 100f;

        /// <summary>A blank placeholder: one unit square, pivot at its centre (Resources loads art as these).</summary>
        internal Sprite() { }

        /// <summary>pivot is relative to the rect (0..1); the size in units is rect size / pixelsPerUnit.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
        }

        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                return new Bounds(new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0f), size);
            }
        }
    }

    /// <summary>A blank placeholder image of the given size.</summary>
    public sealed class Texture2D : Object
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public int width { get; private set; }
        public int height { get; private set; }
    }
}
