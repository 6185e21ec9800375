// Stand-in for the Unity engine (UnityEngine.LineRenderer): keeps its points, widths and colours;
// nothing is drawn. A new line has two points, (0,0,0) and (0,0,1), as in Unity.
using System;

namespace UnityEngine
{
    public sealed class LineRenderer : Renderer
    {
        Vector3[] positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, Math.Max(0, value)); }
        }
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        public Vector3 GetPosition(int index) { return positions[index]; }
        /// <summary>Sets the first positionCount points (positionCount itself does not change).</summary>
        public void SetPositions(Vector3[] points) { Array.Copy(points, positions, Math.Min(points.Length, positions.Length)); }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }
}
