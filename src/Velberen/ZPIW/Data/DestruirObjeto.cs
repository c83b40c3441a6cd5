/*
 * Level-event action that finds a scene object by its exact name and either starts its destruction
 * through its DestructibleElement or, if it has no such component, calls its DestructibleActivator
 * (if there is one) and removes it. SetData fills the action from a parsed XML element. Each
 * optional raw element it finds turns on a matching m_modificar or m_sin flag. DoAction copies
 * only the flagged values onto the destructible's m_parameters before calling StartDestruction, so
 * settings that are not flagged keep what the scene object already had. DoAction returns 0 on
 * every path, so this action adds no time to the event chain.
 */
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Utils;

using Velberen.ZPIW.Managers;
using UnityEngine;
using System;
using PelvaNix.XMLSerialization.Events;
using PelvaNix;

using Sirenix.OdinInspector;
using PelvaNix.XMLSerialization;

namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(menuName = "LevelEvent/DestruirObjeto")]
    [System.Serializable]
    public class DestruirObjeto : EventAction
    {
        /// <summary>
        /// Exact name passed to GameObject.Find; unlike the enemy actions, no "(Clone)" suffix is
        /// tried, and Find only sees active objects.
        /// </summary>
        public string m_nombre;

        public bool m_temblorDeCamara;
        public bool m_incendiaAlExplotar;
        public float m_fuerzaTemblor;
        public float m_danyoAlExplotar;
        public float m_radioDeDanyoAlExplotar;
        public string m_eventoAlDestruir;
        public ParticulasRaw m_datosParticulas;
        public GameObject m_particulas;

        /// <summary>
        /// SetData sets each m_sin flag whenever its raw element is present, whatever it contains,
        /// and each flag clears fields rather than supplying new values.
        /// </summary>
        [FoldoutGroup("Permisos")] public bool m_sinEfectosAlDestruir;
        [FoldoutGroup("Permisos")] public bool m_sinObjetoDestruido;
        [FoldoutGroup("Permisos")] public bool m_sinSonidoAlDestruirse;

        /// <summary>
        /// Each m_modificar flag gates the copy of its matching value in DoAction, so a value left
        /// at its default is never written over the scene object's own setting.
        /// </summary>
        [FoldoutGroup("Permisos")] public bool m_modificarTemblor;
        [FoldoutGroup("Permisos")] public bool m_modificarIncendia;
        [FoldoutGroup("Permisos")] public bool m_modificarFuerzaTemblor;
        [FoldoutGroup("Permisos")] public bool m_modificarDanyo;
        [FoldoutGroup("Permisos")] public bool m_modificarRadio;
        [FoldoutGroup("Permisos")] public bool m_modificarEvento;
        [FoldoutGroup("Permisos")] public bool m_modificarTumbar;
        
        /// <summary>
        /// Used only when m_modificarTumbar is set; m_sonidoAlCaer here is an audio name, resolved
        /// through FindObject.FindAudioData when DoAction runs, not at load.
        /// </summary>
        [FoldoutGroup("TumbarAlDestruir")] public float m_limiteRotacion;
        [FoldoutGroup("TumbarAlDestruir")] public float m_velocidadRotacion;
        [FoldoutGroup("TumbarAlDestruir")] public float m_aceleracionRotacion;
        [FoldoutGroup("TumbarAlDestruir")] public string m_ejeRotacion;
        [FoldoutGroup("TumbarAlDestruir")] public bool m_haceDanyoAlDestruirse;
        [FoldoutGroup("TumbarAlDestruir")] public string m_sonidoAlCaer;

        public override float DoAction()
        {
            GameObject go = GameObject.Find(this.m_nombre);
            if (go != null)
            {
                // The branch writes every chosen override into m_parameters and only then calls
                // StartDestruction, so that call runs after all overrides are in place.
                if (go.GetComponent<DestructibleElement>() != null) //Destructible
                { 
                    DestructibleElement destructible = go.GetComponent<DestructibleElement>();

                    if (m_sinEfectosAlDestruir)
                    {
                        destructible.m_parameters.m_efectoDestruccion = DestructibleElement.DestructionEffect.Ninguno;
                    }
                    if (m_sinObjetoDestruido)
                    {
                        destructible.m_parameters.m_objetoDestruido = null;
                        destructible.m_parameters.m_objetoDestruido2 = null;
                    }
                    if (m_modificarTemblor)
                    {
                        destructible.m_parameters.m_temblorCamara = m_temblorDeCamara;
                    }
                    if (m_modificarFuerzaTemblor)
                    {
                        destructible.m_parameters.m_fuerzaTemblor = m_fuerzaTemblor;
                    }
                    if (m_modificarIncendia)
                    {
                        destructible.m_parameters.m_haceDanyoFuego = m_incendiaAlExplotar;
                    }
                    if (m_modificarDanyo)
                    {
                        // Damage is stored as a float but the parameter is an int, and the cast
                        // truncates toward zero: 12.9 becomes 12 and -3.7 becomes -3.
                        destructible.m_parameters.m_danyoAlExplotar = (int)m_danyoAlExplotar;
                    }
                    if (m_modificarRadio)
                    {
                        destructible.m_parameters.m_radioDeExplosion = m_radioDeDanyoAlExplotar;
                    }
                    // Particles have no flag of their own: any non-null prefab found at load
                    // replaces the scene object's break particles.
                    if (m_particulas != null)
                    {
                        destructible.m_parameters.m_particulasAlRomper = m_particulas;
                    }
                    if (m_modificarEvento)
                    {
                        destructible.m_parameters.m_nombreEventoDestruccion = m_eventoAlDestruir;
                    }
                    // This runs before the tumble block, which may set m_sonidoAlCaer again; with
                    // both flags on and a non-empty fall sound, the looked-up fall sound wins over
                    // this clearing.
                    if (m_sinSonidoAlDestruirse)
                    {
                        destructible.m_parameters.m_sonidoReventar = null;
                        destructible.m_parameters.m_sonidoAlCaer = null;
                    }
                    if (m_modificarTumbar)
                    {
                        destructible.m_parameters.m_limiteDeRotacionDestruccion = m_limiteRotacion;
                        destructible.m_parameters.m_velocidadRotacionDestruccion = m_velocidadRotacion;
                        destructible.m_parameters.m_aceleracionRotacionDestruccion = m_aceleracionRotacion;
                        destructible.m_parameters.m_ejeDeRotacionDestruccion = m_ejeRotacion;
                        destructible.m_parameters.m_haceDanyoAlCaer = m_haceDanyoAlDestruirse;
                        // An empty or missing fall-sound name clears the sound instead of
                        // searching for it.
                        if (string.IsNullOrEmpty(m_sonidoAlCaer))
                        {
                            destructible.m_parameters.m_sonidoAlCaer = null;
                        }
                        else
                        {
                            destructible.m_parameters.m_sonidoAlCaer = FindObject.FindAudioData(m_sonidoAlCaer);
                        }
                    }

                    destructible.StartDestruction();
                }
                else 
                { 
                    //Element activator o Destructible activator
                    DestructibleActivator activator = go.GetComponent<DestructibleActivator>();
                    // An object without DestructibleElement runs SetActivators if it has the
                    // component, and is destroyed either way; Unity's Destroy takes effect at the
                    // end of the frame, so SetActivators still sees a live object.
                    if (activator != null)
                    {
                        activator.SetActivators();
                    }
                    Destroy(go);
                }
            }
            else
            {
                // A missing object only logs a warning; the action still returns 0 and the chain
                // goes on.
                Debug.LogWarning("Error en evento de tipo DestruirObjeto '" + this.name + "'; No se encuentra elemento destructible " + this.m_nombre);
            }

            return 0.0f;
        }

        /// <summary>
        /// The m_modificar flags are only ever set to true here, so calling this again on the same
        /// instance keeps earlier overrides switched on.
        /// </summary>
        public void SetData(EventActionRaw data)
        {
            this.m_nombre = data.m_nombre;

            this.m_sinEfectosAlDestruir = (data.m_sinEfectosAlDestruir != null);
            this.m_sinObjetoDestruido = (data.m_sinObjetoDestruido != null);
            this.m_sinSonidoAlDestruirse = (data.m_sinSonidoAlDestruirse != null);

            if (data.m_temblorDeCamara != null)
            {
                this.m_modificarTemblor = true;
                // The text must be exactly "true": "True", "1" or an empty value give false, while
                // still turning the override on.
                this.m_temblorDeCamara = data.m_temblorDeCamara.m_activo == "true";
            }
            if (data.m_incendiaAlExplotar != null)
            {
                this.m_modificarIncendia = true;
                this.m_incendiaAlExplotar = data.m_incendiaAlExplotar.m_activo == "true";
            }
            if (data.m_fuerzaTemblor != null)
            {
                this.m_modificarFuerzaTemblor = true;
                this.m_fuerzaTemblor = MathUtils.ParseTextFloat(data.m_fuerzaTemblor.m_valor);
            }
            if (data.m_danyoAlExplotar != null)
            {
                this.m_modificarDanyo = true;
                this.m_danyoAlExplotar = MathUtils.ParseTextFloat(data.m_danyoAlExplotar.m_valor);
            }
            if (data.m_radioDeDanyoAlExplotar != null)
            {
                this.m_modificarRadio = true;
                this.m_radioDeDanyoAlExplotar = MathUtils.ParseTextFloat(data.m_radioDeDanyoAlExplotar.m_valor);
            }
            if (data.m_particulas != null)
            {
                this.m_datosParticulas = data.m_particulas;
                // The particle prefab is looked up at load by its m_fichero name;
                // m_datosParticulas keeps the raw data it came from.
                this.m_particulas = FindObject.FindGameObject(this.m_datosParticulas.m_fichero);
            }
            // An event element with an empty name is ignored, so it cannot clear the object's own
            // destruction event.
            if (data.m_eventoAlDestruir != null && !string.IsNullOrEmpty(data.m_eventoAlDestruir.m_nombre))
            {
                this.m_modificarEvento = true;
                this.m_eventoAlDestruir = data.m_eventoAlDestruir.m_nombre;
            }
            // The whole tumble block depends on m_limiteRotacion: without it the other tumble
            // values are ignored; with it, speed and acceleration are parsed as given.
            if (data.m_tumbarAlDestruir != null && !string.IsNullOrEmpty(data.m_tumbarAlDestruir.m_limiteRotacion))
            {
                this.m_modificarTumbar = true;
                m_limiteRotacion = MathUtils.ParseTextFloat(data.m_tumbarAlDestruir.m_limiteRotacion);
                m_velocidadRotacion = MathUtils.ParseTextFloat(data.m_tumbarAlDestruir.m_velocidadRotacion);
                m_aceleracionRotacion = MathUtils.ParseTextFloat(data.m_tumbarAlDestruir.m_aceleracionRotacion);
                m_ejeRotacion = data.m_tumbarAlDestruir.m_ejeRotacion;
                m_haceDanyoAlDestruirse = data.m_tumbarAlDestruir.m_haceDanyoAlDestruirse == "true";
                m_sonidoAlCaer = data.m_tumbarAlDestruir.m_sonidoAlCaer;
            }
        }
    }
}
