// Stand-in for UnityEngine.AudioListener (engine, plain): a component that hears nothing.
namespace UnityEngine
{
    /// <summary>The ears of the scene; only its enabled flag is kept.</summary>
    public class AudioListener : Behaviour
    {
    }
}
