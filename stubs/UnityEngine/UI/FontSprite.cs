// Stand-in for UnityEngine.Font and Sprite (engine, assets, plain): named objects, drawn never.
namespace UnityEngine
{
    /// <summary>A font asset; only its name matters here.</summary>
    public class Font : Object
    {
        private static readonly string[] s_osFonts = { "Arial", "Courier New", "Times New Roman", "Verdana", "MS Gothic", "Malgun Gothic" };

        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }

        /// <summary>A fixed list of names stands for the fonts installed on the machine.</summary>
        public static string[] GetOSInstalledFontNames()
        {
            return (string[])s_osFonts.Clone();
        }

        public static Font CreateDynamicFontFromOSFont(string fontname, int size)
        {
            return new Font(fontname);
        }
    }

    /// <summary>A sprite asset; kept by reference, never drawn.</summary>
    public class Sprite : Object
    {
    }
}
