// Stand-in for the Unity engine (UnityEngine.TextMesh): keeps its text and colour; nothing is drawn.
// As in Unity it comes with the MeshRenderer it draws through.
namespace UnityEngine
{
    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }
}
