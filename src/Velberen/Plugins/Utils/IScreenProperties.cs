namespace Velberen.Plugins.Utils
{
    /// <summary>
    /// The data a screen is shown with.
    /// </summary>
    public interface IScreenProperties
    {
    }
}
