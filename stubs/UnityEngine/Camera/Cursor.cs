// Stand-in for UnityEngine.Cursor, CursorLockMode and CursorMode (engine, plain): keeps visibility
// and lock state; shows no cursor.
namespace UnityEngine
{
    /// <summary>Whether the cursor is held in the window.</summary>
    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    /// <summary>How a cursor texture is drawn.</summary>
    public enum CursorMode
    {
        Auto,
        ForceSoftware
    }

    /// <summary>The mouse cursor's state.</summary>
    public static class Cursor
    {
        static Cursor()
        {
            EngineLoop.Resetting += () =>
            {
                visible = true;
                lockState = CursorLockMode.None;
            };
        }

        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
        }
    }
}
