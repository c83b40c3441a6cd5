/*
 * Converts one raw impact-zone record, whose values are strings, into a serializable zone with a
 * parsed energy value and boolean flags.
 */
using UnityEngine;

using Utils = Velberen.ZPIW.Utils;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.Data
{
    [System.Serializable]
    public class ImpactZoneZombie
    {
        public string m_mesh;
        public int m_energy;
        public string m_collisionVolume;
        public string m_particlesName;
        public string m_origenParticulas;
        [HorizontalGroup("Linea1")]
        public bool m_isVital;
        [HorizontalGroup("Linea1")]
        public bool m_reproduceImpactAnimation;
        public string m_impactAnimationFile;
        public string m_brokeImpactAnimationFile;

        /// <summary>
        /// Copies the strings as they are. Energy uses int.Parse with the current culture, so null,
        /// empty or non-integer text throws. The two flags are true only for the exact text "true".
        /// </summary>
        public ImpactZoneZombie(Utils.ZonaDeImpactoEnemyData data)
        {
            m_mesh = data.m_malla;
            m_energy = int.Parse(data.m_energia);
            m_collisionVolume = data.m_volumenDeColision;
            m_particlesName = data.m_particulasFichero;
            m_origenParticulas = data.m_origenParticulas;
            m_isVital = data.m_isVital == "true";
            m_reproduceImpactAnimation = data.m_reproduceAnimacionImpacto == "true";
            m_impactAnimationFile = data.m_ficheroAnimacionImpacto;
            m_brokeImpactAnimationFile = data.m_ficheroAnimacionReventar;
        }
    }
}
