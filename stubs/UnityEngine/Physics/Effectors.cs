// Stand-in for the Unity engine (UnityEngine.Effector2D, SurfaceEffector2D): only what the game's scripts use.
namespace UnityEngine
{
    public abstract class Effector2D : Behaviour { }

    /// <summary>Conveyor surface: bodies touching the colliders on its object are driven along the surface
    /// towards speed (positive speed moves right along the top).</summary>
    public class SurfaceEffector2D : Effector2D
    {
        public float speed;
        public float forceScale = 0.1f;
    }
}
