// Stand-in for UnityEngine.Gizmos (engine, editor drawing): keeps the colour, draws nothing.
namespace UnityEngine
{
    /// <summary>Editor scene-view drawing; no-ops.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
