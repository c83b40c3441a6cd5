namespace Velberen.ZPIW.Utils
{
    using System;
    /// <summary>
    /// Holds no members, so it carries no data through serialization.
    /// </summary>
    [Serializable]
    public class GeneratorsXMLSerializer
    {
    }
}
