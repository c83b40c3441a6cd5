/*
 * Turns raw destructible-object records, whose values are all strings, into typed data held by a
 * ScriptableObject and laid out for the Odin inspector. SetData builds one ObjetoDestructible per
 * raw record. Each ObjetoDestructible constructor parses numbers through MathUtils, reads flags by
 * comparing them with "true", and copies file names out of optional sub-records. Tumble settings
 * and child records are handed to the TumbarAlDestruirData and ObjetoDestructible1 constructors.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace PelvaNix.XMLSerialization.DestructibleElements
{
    public class DestructibleElementData : ScriptableObject
    {
        /// <summary>
        /// The inspector pages through the objects one at a time and starts with the list
        /// collapsed.
        /// </summary>
        [ListDrawerSettings(NumberOfItemsPerPage = 1, Expanded = false, ShowPaging = true)]
        public ObjetoDestructible[] m_objetosDestructibles;

        /// <summary>
        /// Replaces the whole array on every call, so earlier entries are dropped and the raw order
        /// is kept. The raw array must not be null, since its Length is read; an empty one leaves
        /// an empty result.
        /// </summary>
        public void SetData(DestructibleElementRawData data)
        {
            m_objetosDestructibles = new ObjetoDestructible[data.m_objetosDestructibles.Length];

            for (int i = 0; i < m_objetosDestructibles.Length; i++)
            {
                m_objetosDestructibles[i] = new ObjetoDestructible(data.m_objetosDestructibles[i]);
            }
        }
    }

    [System.Serializable]
    public class ObjetoDestructible
    {
        /// <summary>
        /// The title drawn above each entry is the current value of m_nombre, not a fixed label.
        /// </summary>
        [Title("$m_nombre")]
        public string m_nombre;

        /// <summary>
        /// Fields that share a "Parametros/lineaN" horizontal group are drawn side by side in pairs
        /// inside the Parametros foldout.
        /// </summary>
        [FoldoutGroup("Parametros")]
        [HorizontalGroup("Parametros/linea0")]
        public int m_energia;
        [FoldoutGroup("Parametros")]
        [HorizontalGroup("Parametros/linea0")]
        public float m_fuerzaTemblor;

        [FoldoutGroup("Parametros")]
        [HorizontalGroup("Parametros/linea1")]
        public bool m_indestructible;
        [FoldoutGroup("Parametros")]
        [HorizontalGroup("Parametros/linea1")]
        public bool m_ignoraHijosEnColisiones;

        [FoldoutGroup("Parametros")]
        [HorizontalGroup("Parametros/linea2")]
        public bool m_atravesable;        
        [FoldoutGroup("Parametros")]
        [HorizontalGroup("Parametros/linea2")]
        public bool m_explotaComoEsfera;

        [FoldoutGroup("Parametros")]
        [HorizontalGroup("Parametros/linea3")]
        public int m_danyoAlExplotar;
        [FoldoutGroup("Parametros")]
        [HorizontalGroup("Parametros/linea3")]
        public float m_radioDeDanyoAlExplotar;

        [FoldoutGroup("Parametros")]
        public Vector3 m_escalaColision;
        [FoldoutGroup("Parametros")]
        public Vector3 m_desplazamientoColision;

        [FoldoutGroup("Parametros")]
        public float m_particulasArderYaw;
        [FoldoutGroup("Parametros")]
        public TumbarAlDestruirData m_tumbarAlDestruir;

        [FoldoutGroup("Ficheros")]
        public string m_particulasArderFichero;
        [FoldoutGroup("Ficheros")]
        public string m_objetoDestruido;
        [FoldoutGroup("Ficheros")]
        public string m_ficheroParticulas;
        [FoldoutGroup("Ficheros")]
        public string m_ficheroSonidoReventar;
        [FoldoutGroup("Ficheros")]
        public string[] m_ficherosImpactoBala;

        /// <summary>
        /// Children are listed expanded, one per page.
        /// </summary>
        [ListDrawerSettings(NumberOfItemsPerPage = 1, Expanded = true, ShowPaging = true)]
        public ObjetoDestructible1[] m_objetosHijos;


        /// <summary>
        /// Each value is copied or parsed on its own, so a field with no matching data in the
        /// record keeps its default value.
        /// </summary>
        public ObjetoDestructible(Objeto data)
        {
            m_nombre = data.m_nombre;

            // A flag is true only for the exact lowercase string "true"; "True", "1" or a missing
            // attribute (null) all give false.
            m_indestructible = data.m_indestructible == "true";

            m_fuerzaTemblor = MathUtils.ParseTextFloat(data.m_fuerzaTemblor);
            m_ignoraHijosEnColisiones = data.m_ignoraHijosEnColisiones == "true";

            m_energia = MathUtils.ParseTextInt(data.m_energia);

            m_atravesable = data.m_atravesable == "true";

            m_explotaComoEsfera = data.m_explotaComoEsfera == "true";
            m_danyoAlExplotar = MathUtils.ParseTextInt(data.m_danyoAlExplotar);
            m_radioDeDanyoAlExplotar = MathUtils.ParseTextFloat(data.m_radioDeDanyoAlExplotar);

            // Optional sub-records are checked for null first. When one is absent, the vectors
            // stay at Vector3.zero, the yaw stays at 0, and the file names and tumble data stay
            // null.
            if (data.m_escalaDeCajaDeColision != null)
            {
                m_escalaColision = MathUtils.ParseTextVector3(data.m_escalaDeCajaDeColision.xyz);
            }

            if (data.m_desplazamientoDeColision != null)
            {
                m_desplazamientoColision = MathUtils.ParseTextVector3(data.m_desplazamientoDeColision.xyz);
            }

            if (data.m_particulasArder != null)
            {
                m_particulasArderFichero = data.m_particulasArder.fichero;
                m_particulasArderYaw = MathUtils.ParseTextFloat(data.m_particulasArder.yaw);
            }

            if (data.m_tumbarAlDestruir != null)
            {
                m_tumbarAlDestruir = new TumbarAlDestruirData(data.m_tumbarAlDestruir);
            }

            if (data.m_objetoDestruido != null)
            {
                m_objetoDestruido = data.m_objetoDestruido.malla;
            }

            if (data.m_particulas != null)
            {
                m_ficheroParticulas = data.m_particulas.fichero;
            }

            if (data.m_sonidoReventar != null)
            {
                m_ficheroSonidoReventar = data.m_sonidoReventar.fichero;
            }

            if(data.m_sonidosImpactoBala != null)
            {
                // Holds one file name per bullet-impact sound entry, in the same order. With no
                // entries the array stays null rather than empty.
                m_ficherosImpactoBala = new string[data.m_sonidosImpactoBala.Length];

                for (int i = 0; i < m_ficherosImpactoBala.Length; i++)
                {
                    m_ficherosImpactoBala[i] = data.m_sonidosImpactoBala[i].fichero;
                }
            }

            // Children are converted one by one into a new array. When the record has none,
            // m_objetosHijos stays null.
            if (data.m_objetosHijos != null)
            {
                m_objetosHijos = new ObjetoDestructible1[data.m_objetosHijos.Length];

                for (int i = 0; i < m_objetosHijos.Length; i++)
                {
                    m_objetosHijos[i] = new ObjetoDestructible1(data.m_objetosHijos[i]);
                }
            }
        }
    }
}
