// Stand-in for UnityEngine.KeyCode (engine, plain): the game only keeps a key in a field.
namespace UnityEngine
{
    /// <summary>A keyboard key.</summary>
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
    }
}
