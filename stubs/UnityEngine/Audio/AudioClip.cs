// Stand-in for UnityEngine.AudioClip (engine, plain): a named sound asset with a length; holds no samples.
namespace UnityEngine
{
    /// <summary>A sound asset: only its name and length in seconds.</summary>
    public class AudioClip : Object
    {
        private float m_length;

        public float length
        {
            get { return m_length; }
        }

        /// <summary>Stand-in only: makes a clip of the given length (seconds) for the host.</summary>
        public static AudioClip StandInCreate(string name, float length)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_length = length;
            return clip;
        }
    }
}
