/*
 * Level-event action that makes an instantiated enemy play a named event animation and shows, then
 * hides, a prop after timed delays. SetData reads names and timings from XML. SetAnimation must
 * then resolve m_animacion from a clip container, because DoAction needs both the enemy and that
 * clip. The clip supplies the frame rate for the prop delays and the length returned when
 * m_utilizarEnReproducirDuracionAcciones is set, so the chain can wait for the animation.
 */
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.Utils;

using Sirenix.OdinInspector;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using PelvaNix.XMLSerialization.Events;
using PelvaNix;

namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(menuName = "LevelEvent/EjecutarAnimacionEnemigo")]
    [Serializable]
    public class EjecutarAnimacionEnemigo : EventAction
    {
        public bool m_utilizarEnReproducirDuracionAcciones;

        public string m_nombreActor;
        public AnimationClip m_animacion;

        public string m_nombreAnimacion;
        public bool m_pararHastaFinalizar;
        public float m_tiempoTransicionEntrada;
        public float m_tiempoTransicionSalida;

        public bool m_ciclica;
        public float m_tiempoCiclica;

        public EventData.PropAMostrar m_propAMostrar;
        public int m_frameMostrarProp;
        public int m_frameOcultarProp;

        /// <summary>
        /// Set on each DoAction and read by the prop coroutines after their wait, so a second run
        /// before they finish retargets them to the new enemy.
        /// </summary>
        private Enemy m_enemy;


        public override float DoAction()
        {
            // Only an instantiated copy matches, since Unity appends "(Clone)" to the names of
            // objects made with Instantiate; an enemy placed in the scene under the plain name is
            // not found.
            var enemyGO = GameObject.Find(m_nombreActor + "(Clone)");

            if (enemyGO != null && m_animacion != null)
            {
                m_enemy = enemyGO.GetComponent<Enemy>();
                Debug.Log("Evento: Reproduce animacion enemigo " + m_enemy.name);
                if (!string.IsNullOrEmpty(m_nombreAnimacion))
                {
                    m_enemy.PlayEventAnimation(m_nombreAnimacion, m_ciclica);
                }

                // Both coroutines start on every run, whatever the prop; they run on the enemy, so
                // they stop if its object is destroyed or deactivated before their delay ends.
                m_enemy.StartCoroutine(TryShowProp());
                m_enemy.StartCoroutine(TryHideProp());

                if (m_utilizarEnReproducirDuracionAcciones)
                {
                    return m_animacion.length;
                }
            }
            else
            {
                // A missing enemy logs both warnings; a missing clip alone logs only the second.
                if (enemyGO == null)
                {
                    Debug.LogWarning("Error en evento de tipo EjecutarAnimacionEnemigo '" + this.name + "'; No se encuentra enemigo " + m_nombreActor);
                }
                Debug.LogWarning("Error en evento de tipo EjecutarAnimacionEnemigo '" + this.name + "'; No se encuentra animación '" + m_nombreAnimacion + "' para el enemigo " + m_nombreActor);
            }

            return 0.0f;
        }

        public void SetData(EventActionRaw data)
        {
            this.m_utilizarEnReproducirDuracionAcciones = data.m_utilizarEnReproducirDuracionAcciones == "true";

            this.m_nombreActor = data.m_nombreActor;
            this.m_nombreAnimacion = data.m_nombre;
            this.m_pararHastaFinalizar = data.m_pararHastaFinalizar == "true";
            this.m_tiempoTransicionEntrada = MathUtils.ParseTextFloat(data.m_tiempoTransicionEntrada);
            this.m_tiempoTransicionSalida = MathUtils.ParseTextFloat(data.m_tiempoTransicionSalida);

            this.m_ciclica = data.m_ciclica == "true";
            this.m_tiempoCiclica = MathUtils.ParseTextFloat(data.m_tiempoCiclica);

            this.m_propAMostrar = GetProp(data.m_propAMostrar);
            this.m_frameMostrarProp = MathUtils.ParseTextInt(data.m_frameMostrarProp);
            this.m_frameOcultarProp = MathUtils.ParseTextInt(data.m_frameOcultarProp);

        }

        /// <summary>
        /// Matches exact lowercase text; anything else, including null, falls back to taza.
        /// </summary>
        private EventData.PropAMostrar GetProp(string data)
        {
            if (data == "taza")
            {
                return EventData.PropAMostrar.taza;
            }
            else if (data == "perfume")
            {
                return EventData.PropAMostrar.perfume;
            }
            else if (data == "seta")
            {
                return EventData.PropAMostrar.seta;
            }
            return EventData.PropAMostrar.taza;
        }

        private IEnumerator TryShowProp()
        {
            // The frame number is doubled and then divided by the clip's frame rate: frame 15 at
            // 30 fps gives 15 * 2 / 30 = 1 second. The product uses integer math; the division is
            // done in float.
            yield return m_enemy.WaitForSecondsWithPause(m_frameMostrarProp * 2 / m_animacion.frameRate);
            m_enemy.ShowProp(m_propAMostrar.ToString());
        }
        private IEnumerator TryHideProp()
        {
            yield return m_enemy.WaitForSecondsWithPause(m_frameOcultarProp * 2 / m_animacion.frameRate);
            m_enemy.HideProp(m_propAMostrar.ToString());
        }

        public override void SetAnimation(AnimationClipsContainer container)
        {
            // Keeps the text before the first dot, splits it on '/' and takes the second segment,
            // or the only one: "enemigos/ataque.anim" gives "ataque", "ataque.anim" gives
            // "ataque", and "a/b/c.anim" gives "b".
            if (!String.IsNullOrEmpty(this.m_nombreAnimacion))
                m_animacion = container.Find(this.m_nombreAnimacion.Split('.')[0].Split('/').Take(2).Last());
            else
            {
                m_animacion = null;
                Debug.LogWarning("Evento AnimacionCamara '" + this.name + "' no tiene nombre de fichero");
            }
        }
    }
}
