// Stand-in for the Unity engine (UnityEngine.Renderer, MeshRenderer, Material): keeps its values;
// nothing is drawn. bounds is the box of what the renderer shows (a sprite's bounds, else a point)
// placed by the transform's position, rotation and lossy scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        /// <summary>Sorting layers by ID: "Default" is 0, every other name gets the next ID when first named.</summary>
        static readonly List<string> sortingLayers = new List<string> { "Default" };
        string sortingLayer = "Default";

        public bool enabled { get; set; } = true;
        public Material material { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName
        {
            get { return sortingLayer; }
            set { sortingLayer = string.IsNullOrEmpty(value) ? "Default" : value; }
        }
        public int sortingLayerID
        {
            get
            {
                int id = sortingLayers.IndexOf(sortingLayer);
                if (id < 0) { sortingLayers.Add(sortingLayer); id = sortingLayers.Count - 1; }
                return id;
            }
            set { sortingLayer = value > 0 && value < sortingLayers.Count ? sortingLayers[value] : "Default"; }
        }

        internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.zero); } }

        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds;
                Vector3 lo = local.min, hi = local.max;
                var b = new Bounds(transform.TransformPoint(lo), Vector3.zero);
                b.Encapsulate(transform.TransformPoint(new Vector3(lo.x, hi.y, lo.z)));
                b.Encapsulate(transform.TransformPoint(new Vector3(hi.x, lo.y, lo.z)));
                b.Encapsulate(transform.TransformPoint(new Vector3(hi.x, hi.y, lo.z)));
                return b;
            }
        }
    }

    /// <summary>The renderer a TextMesh draws through.</summary>
    public sealed class MeshRenderer : Renderer { }

    public class Material : Object
    {
        internal static readonly Material SpritesDefault = new Material("Sprites-Default");
        internal Material(string name) { this.name = name; }
    }
}
