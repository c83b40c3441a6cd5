// Stand-in for UnityEngine.Renderer and its kinds (MeshRenderer, SkinnedMeshRenderer,
// SpriteRenderer) and MeshFilter (engine, plain): keep their materials, colour and enabled flag;
// draw nothing. Reading materials gives this renderer its own copies first, as the engine does.
namespace UnityEngine
{
    /// <summary>Something drawn with materials.</summary>
    public class Renderer : Component
    {
        private Material[] m_materials = new Material[0];
        private bool m_instanced;

        public bool enabled { get; set; } = true;

        public Material[] sharedMaterials
        {
            get { return (Material[])m_materials.Clone(); }
            set
            {
                m_materials = value != null ? (Material[])value.Clone() : new Material[0];
                m_instanced = false;
            }
        }

        /// <summary>This renderer's own copies of its materials (made on first read).</summary>
        public Material[] materials
        {
            get
            {
                Instance();
                return (Material[])m_materials.Clone();
            }
            set
            {
                sharedMaterials = value;
                m_instanced = true;
            }
        }

        private void Instance()
        {
            if (m_instanced)
            {
                return;
            }
            m_instanced = true;
            for (int i = 0; i < m_materials.Length; i++)
            {
                if (m_materials[i] != null)
                {
                    m_materials[i] = new Material(m_materials[i]);
                    m_materials[i].name += " (Instance)";
                }
            }
        }

        internal override void StandInCloned()
        {
            base.StandInCloned();
            m_materials = (Material[])m_materials.Clone();
            m_instanced = false;
        }
    }

    /// <summary>Draws a mesh.</summary>
    public class MeshRenderer : Renderer
    {
    }

    /// <summary>Draws a skinned mesh.</summary>
    public class SkinnedMeshRenderer : Renderer
    {
    }

    /// <summary>Draws a sprite, tinted by color.</summary>
    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    /// <summary>Holds the mesh a MeshRenderer draws.</summary>
    public class MeshFilter : Component
    {
    }
}
