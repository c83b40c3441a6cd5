// Stand-in for UnityEngine.Material, Shader, Texture and Texture2D (engine, plain): a material
// keeps the colours, floats and textures set on it; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A shader, known only by name.</summary>
    public class Shader : Object
    {
    }

    /// <summary>An image asset: its size only.</summary>
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    /// <summary>A 2D image asset.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>Shader property values by name.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, Color> m_colors;
        private readonly Dictionary<string, float> m_floats;
        private readonly Dictionary<string, Texture> m_textures;

        public Material(Shader shader)
        {
            this.shader = shader;
            m_colors = new Dictionary<string, Color>();
            m_floats = new Dictionary<string, float>();
            m_textures = new Dictionary<string, Texture>();
            name = shader != null ? shader.name : "";
        }

        /// <summary>A copy with the source's shader and values.</summary>
        public Material(Material source)
        {
            shader = source.shader;
            m_colors = new Dictionary<string, Color>(source.m_colors);
            m_floats = new Dictionary<string, float>(source.m_floats);
            m_textures = new Dictionary<string, Texture>(source.m_textures);
            name = source.name;
        }

        public Shader shader { get; set; }

        /// <summary>The "_Color" property (white until set).</summary>
        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        /// <summary>The "_MainTex" property.</summary>
        public Texture mainTexture
        {
            get
            {
                Texture texture;
                return m_textures.TryGetValue("_MainTex", out texture) ? texture : null;
            }
            set { m_textures["_MainTex"] = value; }
        }

        public void SetColor(string name, Color value)
        {
            m_colors[name] = value;
        }

        public Color GetColor(string name)
        {
            Color value;
            return m_colors.TryGetValue(name, out value) ? value : Color.white;
        }

        public void SetFloat(string name, float value)
        {
            m_floats[name] = value;
        }
    }
}
