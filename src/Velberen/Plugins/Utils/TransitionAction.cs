namespace Velberen.Plugins.Utils
{
    /// <summary>
    /// Called when a screen transition has finished.
    /// </summary>
    public delegate void TransitionAction();
}
