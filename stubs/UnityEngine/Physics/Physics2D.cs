// Stand-in for the Unity engine (UnityEngine.Physics2D): placeholder until the physics stand-in lands.
namespace UnityEngine
{
    public static partial class Physics2D
    {
        internal static void Step(float dt) { }
        internal static void Reset() { }
    }
}
