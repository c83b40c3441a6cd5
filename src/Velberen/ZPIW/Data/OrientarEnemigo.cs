/*
 * Event action that turns a named enemy, either to keep facing the player or toward a stored
 * rotation. SetData parses the raw record, and SetAnimation resolves the turn and idle clips from
 * a container. DoAction applies the rotation settings to the enemy and returns m_duracion or 0.
 */
using UnityEngine;
using Velberen.ZPIW.Entities;
using PelvaNix.XMLSerialization.Events;
using PelvaNix;
using Velberen.ZPIW.Utils;
using Sirenix.OdinInspector;
using System.Linq;

namespace Velberen.ZPIW.Data
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "LevelEvent/OrientarEnemigo")]
    public class OrientarEnemigo : EventAction
    {
    public bool m_utilizarEnReproducirDuracionAcciones;
    public string m_nombre;
    public EventData.PosicionTipoElemento m_posicionTipoElemento;
    public string m_posicionNombreElemento;
    public Vector3 m_posicionDesdeElemento;
    public AnimationClip m_animacionDeGirar;
    public string m_nombreAnimacionDeGirar;
    public bool m_animacionDeGirarEsCiclica;
    public AnimationClip m_animacionDeParado;
    public string m_nombreAnimacionDeParado;
    public float m_duracion;
        /// <summary>
        /// SetData overwrites this default of 180 with the parsed value.
        /// </summary>
        public float m_velocidadRotacion = 180f;


        public override float DoAction()
        {
            // Only the "(Clone)" name is searched here, with no fallback to the plain name.
            GameObject enemy = GameObject.Find(m_nombre + "(Clone)");
            if (enemy != null)
            {
                Enemy currentEnemy = enemy.GetComponent<Enemy>();

                Debug.Log("Evento: Orientar enemigo " + currentEnemy.name);

                // Only the jugador type makes the behaviour face the player. Every other type,
                // enemigo included, clears that and uses m_posicionDesdeElemento as the target
                // rotation.
                if (m_posicionTipoElemento == EventData.PosicionTipoElemento.jugador)
                {
                    currentEnemy.m_currentBehaviour.m_mirarAlJugador = true;
                }
                else
                {
                    currentEnemy.m_currentBehaviour.m_mirarAlJugador = false;
                    currentEnemy.m_targetRotation = m_posicionDesdeElemento;
                }

                currentEnemy.m_rotationSpeed = m_velocidadRotacion;

                // PlayTurningAnimation takes no clip name; the stored name only decides whether it
                // is called.
                if (!string.IsNullOrEmpty(m_nombreAnimacionDeGirar))
                {
                    currentEnemy.PlayTurningAnimation();
                }
                
            }
            else
            {
                Debug.LogWarning("Error en evento de tipo OrientarEnemigo '" + name + "'; No se encuentra enemigo " + m_nombre);
            }

            // m_duracion is returned even when the enemy was not found.
            if (m_utilizarEnReproducirDuracionAcciones)
            {
                return m_duracion;
            }
            else
            {
                return 0;
            }
        }
        

        public void SetData(EventActionRaw data)
        {
            m_utilizarEnReproducirDuracionAcciones = (data.m_utilizarEnReproducirDuracionAcciones == "true");
            m_nombre = data.m_nombre;

            m_posicionTipoElemento = GetPositionElement(data.m_posicionTipoElemento);
            m_posicionNombreElemento = data.m_posicionNombreElemento;
            // An empty vector text leaves the previous value, which is a zero vector on a fresh
            // instance.
            if(!string.IsNullOrEmpty(data.m_posicionDesdeElemento))
                m_posicionDesdeElemento = MathUtils.ParseTextVector3(data.m_posicionDesdeElemento);

            // The X negation runs whether or not a vector was parsed: a parsed (1, 0, 0) becomes
            // (-1, 0, 0).
            m_posicionDesdeElemento[0] *= -1;
            m_velocidadRotacion = MathUtils.ParseTextFloat(data.m_velocidadRotacion);
            m_nombreAnimacionDeGirar = data.m_animacionDeGirar;
            m_nombreAnimacionDeParado = data.m_animacionDeParado;
            // Only the exact lowercase "true" counts as true for these flags.
            m_animacionDeGirarEsCiclica = (data.m_animacionDeGirarEsCiclica == "true");
            m_duracion = MathUtils.ParseTextFloat(data.m_duracion);
        }


        /// <summary>
        /// Unknown or null text maps to enemigo, which DoAction treats like any non-jugador type.
        /// </summary>
        EventData.PosicionTipoElemento GetPositionElement(string data)
        {
            switch (data)
            {
                case "enemigo": return EventData.PosicionTipoElemento.enemigo;
                case "enemigo_final": return EventData.PosicionTipoElemento.enemigo_final;
                case "jugador": return EventData.PosicionTipoElemento.jugador;
                case "objeto_destructible": return EventData.PosicionTipoElemento.objeto_destructible;
                case "posicion": return EventData.PosicionTipoElemento.posicion;
                default: return EventData.PosicionTipoElemento.enemigo;
            }
        }

       

        public override void SetAnimation(AnimationClipsContainer container)
        {
            // The key keeps the second '/'-separated segment of the text before the first '.', so
            // "x/turn/y.anim" looks up "turn".
            if (!string.IsNullOrEmpty(m_nombreAnimacionDeGirar))
                m_animacionDeGirar = container.Find(m_nombreAnimacionDeGirar.Split('.')[0].Split('/').Take(2).Last());
            else
                Debug.LogWarning("Evento OrientarEnemigo '" + name + "' no tiene nombre en AnimacionDeGirar");

            if (!string.IsNullOrEmpty(m_nombreAnimacionDeParado))
                m_animacionDeParado = container.Find(m_nombreAnimacionDeParado.Split('.')[0].Split('/').Take(2).Last());
            else
                Debug.LogWarning("Evento OrientarEnemigo '" + name + "' no tiene nombre en AnimacionDeParado");
        }
    }
}
