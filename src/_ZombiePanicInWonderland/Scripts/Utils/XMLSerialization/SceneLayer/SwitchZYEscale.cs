using UnityEngine;
using Sirenix.OdinInspector;
/// <summary>
/// Se usa por exixtir un problema en columnas y objetos grandes donde se espeja mal su escala, y es
/// que se cambia la escala de los muros que son grandes, estos seran preferenciales
/// en los casos que se requiera.
/// </summary>

namespace _ZombiePanicInWonderland.Scripts.Utils.XMLSerialization.SceneLayer
{
    /// <summary>
    /// Swaps the Y and Z local scale of each listed transform. This corrects objects whose scale
    /// was mirrored onto the wrong axes.
    /// </summary>
    public class SwitchZYEscale : MonoBehaviour
    {
        public Transform[ ] m_elements ;
        public SwitchZYEscale()
        {         }

        [Button( "cambio Escala" )]
        public void SwitchScale()
        {
            float x, z, y;
            // Each element must be assigned, or this throws. Running the swap twice restores the
            // original scale, for example (1,2,3) to (1,3,2) and back to (1,2,3).
            for( int i = 0; i < m_elements.Length; i++ )
            {
                x = m_elements[ i ].localScale.x;
                z = m_elements[ i ].localScale.z;
                y = m_elements[ i ].localScale.y;
                m_elements[ i ].localScale = new Vector3( x, z, y );
            }
        }
    }
}
