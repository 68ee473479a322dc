// Stands in for Unity's engine: UnityEngine.AudioClip, a sound asset with its length (no samples).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private readonly float m_Length;

        // Stand-in only: Unity loads clips from assets; a test or host makes one with its length in seconds.
        public AudioClip(string name = "", float length = 0f)
        {
            this.name = name;
            m_Length = length;
        }

        public float length => m_Length;
    }
}
