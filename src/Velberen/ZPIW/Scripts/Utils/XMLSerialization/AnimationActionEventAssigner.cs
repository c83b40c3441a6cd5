/*
 * Empty class; it declares no members and holds no state.
 */
namespace Velberen.ZPIW.Scripts.Utils.XMLSerialization
{
    public class AnimationActionEventAssigner
    {
    }
}
