// Stand-in for the Unity engine (UnityEngine.AudioClip): a clip has a name and a length; it holds no
// sound. The host makes one with Unity's AudioClip.Create.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }

        /// <summary>Length in seconds: lengthSamples / frequency.</summary>
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }
}
