/*
 * Serializable bundle of tuning values for a destructible object, laid out in the inspector with
 * Odin foldouts. Parametros holds energy, damage, explosion, burning, camera shake and level-limit
 * settings; Destrucción holds falling, rotation and sinking behaviour; Objetos holds prefabs,
 * particle offsets, sounds and child objects. Defaults come from two places that run in order:
 * field initializers first, then the constructor body, which wins where both assign a field. In
 * this document, ObjectDestruction copies the rotation and sink values, and
 * MakeVulnarableInOtherDisable clears m_indestructible.
 */
using System;
using System.Collections.Generic;
using Velberen.Plugins.Data;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    [Serializable]
    public class DestructibleElementParameters
    {
        /// <summary>
        /// Sets defaults for fields that have no initializer, and also reassigns m_ignoraBalas: its
        /// initializer runs first and sets true, then this body sets it back to false. Fields not
        /// assigned here keep their initializer or the type default, e.g. m_puntuacion 100,
        /// m_duracionDeQuemado 5, m_visibleAlInicio false, m_limiteDeRotacionDestruccion 0.
        /// </summary>
        public DestructibleElementParameters()
        {
            m_energia = 1;
            m_fuerzaTemblor = 0.05f;
            m_brillarAlImpactar = true;
            m_indestructible = false;
            m_ignoraHijosEnColisiones = false;
            m_perforable = false;
            m_ignoraBalas = false;
            m_ignoraColisiones = false;
            m_explotaComoEsfera = true;
            m_danyoAlExplotar = 10;
            m_escalaColision = Vector3.one;
            m_desplazamientoColision = Vector3.zero;
            // An empty string rather than null, so ObjectDestruction, which copies this as its
            // rotation axis, always receives a non-null string from a constructed instance.
            m_ejeDeRotacionDestruccion = string.Empty;
            m_haceDanyoAlCaer = true;
            m_velocidadRotacionDestruccion = 0f;
            m_aceleracionRotacionDestruccion = 0f;
            m_radioDeExplosion = 2f;
            m_velocidadDeHundimiento = 0f;
        }
        
        /// <summary>
        /// Odin's HorizontalGroup puts fields with the same group path on one inspector row. The
        /// suffixes are only layout keys, so fields that are far apart here, such as
        /// m_indestructible and m_puntuacion under linea56, still share a row.
        /// </summary>
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea0")]
        public int m_energia;
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea0")]
        public float m_fuerzaTemblor;
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea56")]
        public bool m_indestructible;
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea1")]
        public bool m_ignoraHijosEnColisiones;
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea1")]
        public bool m_visibleAlInicio;
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea2")]
        public bool m_perforable;
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea2")]
        public bool m_explotaComoEsfera;
        /// <summary>
        /// The constructor assigns false after this initializer runs, so instances created through
        /// it start with false, not true.
        /// </summary>
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea4")]
        public bool m_ignoraBalas = true;
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea4")]
        public bool m_ignoraColisiones;
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea56")]
        public int m_puntuacion = 100;
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea3")]
        public int m_danyoAlExplotar;
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea3")]
        public float m_radioDeExplosion;
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea10")]
        public float m_poderDeEmpujeDeExplosion;
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea10")]
        public bool m_haceDanyoFuego;
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea11")]
        public float m_tiempoAutoDestruccion;
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea187")]
        public float m_tiempoParaEnsenyarLaMeshDestruida;
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea12")]
        public string m_nombreEventoDestruccion;
        /// <summary>
        /// ReadOnly shows the collision scale and offset in the inspector but blocks editing them
        /// there; the constructor starts them at one and zero.
        /// </summary>
        [FoldoutGroup("Parametros"), ReadOnly]
        public Vector3 m_escalaColision;
        [FoldoutGroup("Parametros"), ReadOnly]
        public Vector3 m_desplazamientoColision;
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea9")]
        public float m_danyoQuemadoPorSegundo;
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea5")]
        public float m_duracionDeQuemado = 5;
        /// <summary>
        /// The two camera shakes each pair a strength with a duration: a short strong one (0.3 for
        /// 0.7) and a long weak one (0.03 for 2.3).
        /// </summary>
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea6")]
        public float m_fuerzaPrimerTemblorCamara = .3f;
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea6")]
        public float m_duracionPrimerTemblorCamara = .7f;
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea7")]
        public float m_fuerzaSegundoTemblorCamara = .03f;
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea7")]
        public float m_duracionSegundoTemblorCamara = 2.3f;
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea9")]
        public bool m_temblorCamara;
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea8")]
        public bool m_brillarAlImpactar;
        [FoldoutGroup("Parametros"), HorizontalGroup("Parametros/linea8")]
        public bool m_esconderMeshAlDestruir = true;
        [FoldoutGroup("Parametros")]
        public bool m_modificaLimitesNivel;
        [FoldoutGroup("Parametros")]
        public Vector2 m_nuevosLimitesNivel;
        
        [FoldoutGroup("Destrucción")]
        public bool m_sinEfectosAlDestruirsePorElPadre;

        [FoldoutGroup("Destrucción"), HorizontalGroup("Destrucción/linea1")]
        public bool m_haceDanyoAlCaer;

        [FoldoutGroup("Destrucción"), HorizontalGroup("Destrucción/linea1")]
        public bool m_areaDeDanyoAmplia;
        
        [FoldoutGroup("Destrucción")]
        public AudioData m_sonidoAlCaer;
        [FoldoutGroup("Destrucción")]
        public AudioData m_sonidoReventar;
        [FoldoutGroup("Destrucción")]
        public int m_sonidosDeSilencioAlImpactar;
        [FoldoutGroup("Destrucción")]
        public string m_ejeDeRotacionDestruccion;
        [FoldoutGroup("Destrucción")]
        public bool m_temblorCamaraAlCaer;
        [FoldoutGroup("Destrucción")]
        public bool m_destruccionDespuesDeTumbarse;
        /// <summary>
        /// Unlike the rotation speed and acceleration below, the constructor gives no value to the
        /// rotation limit, so it starts at 0.
        /// </summary>
        [FoldoutGroup("Destrucción")]
        public float m_limiteDeRotacionDestruccion;
        [FoldoutGroup("Destrucción")]
        public float m_velocidadRotacionDestruccion;
        [FoldoutGroup("Destrucción")]
        public float m_aceleracionRotacionDestruccion;
        [FoldoutGroup("Destrucción")]
        public float m_velocidadDeHundimiento;
        
        [FoldoutGroup("Destrucción"), ReadOnly]
        public bool m_limitadorNivel;
        [FoldoutGroup("Destrucción")]
        public DestructibleElement.DestructionEffect m_efectoDestruccion;
        
        [FoldoutGroup("Objetos")]
        public GameObject m_objetoDestruido;
        [FoldoutGroup("Objetos")]
        public GameObject m_objetoDestruido2;
        [FoldoutGroup("Objetos")]
        public GameObject m_particulasArder;
        [FoldoutGroup("Objetos")]
        public Vector3 m_posicionParticulasArder;
        [FoldoutGroup("Objetos")]
        public Vector3 m_rotacionParticulasArder;
        /// <summary>
        /// Each particle prefab in this group is paired with a position and a rotation vector. None
        /// of them are set by the constructor, so they all start at zero.
        /// </summary>
        [FoldoutGroup("Objetos")]
        public GameObject m_particulasAlRomper;   
        [FoldoutGroup("Objetos")]
        public Vector3 m_posicionParticulasRomper;
        [FoldoutGroup("Objetos")]
        public Vector3 m_rotacionParticulasRomper;
        [FoldoutGroup("Objetos")]
        public GameObject m_particulasAlCaer;   
        [FoldoutGroup("Objetos")]
        public Vector3 m_posicionParticulasCaer;
        [FoldoutGroup("Objetos")]
        public Vector3 m_rotacionParticulasCaer;
        [FoldoutGroup("Objetos")]
        public Item m_item;
        [FoldoutGroup("Objetos")]
        public List<AudioData> m_sonidosImpacto;
        [FoldoutGroup("Objetos")]
        public GameObject[] m_objetosHijos;
    }
}
