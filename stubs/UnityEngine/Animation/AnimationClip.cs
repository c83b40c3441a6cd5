// Stand-in for UnityEngine.AnimationClip (engine, plain): a named clip with a length and frame rate; no curves.
namespace UnityEngine
{
    /// <summary>An animation asset: name, length in seconds and frame rate.</summary>
    public class AnimationClip : Object
    {
        private float m_length;

        public float length
        {
            get { return m_length; }
        }

        public float frameRate { get; set; } = 30f;

        /// <summary>Stand-in only: makes a clip of the given length (seconds) for the host.</summary>
        public static AnimationClip StandInCreate(string name, float length, float frameRate = 30f)
        {
            AnimationClip clip = new AnimationClip();
            clip.name = name;
            clip.m_length = length;
            clip.frameRate = frameRate;
            return clip;
        }
    }
}
