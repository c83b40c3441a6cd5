namespace Velberen.Plugins.Utils
{
    /// <summary>
    /// A screen that a layer controller registers, shows and hides.
    /// </summary>
    public interface IUIScreenController
    {
    }
}
