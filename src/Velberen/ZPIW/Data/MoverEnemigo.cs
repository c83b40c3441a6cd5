/*
 * Level-event action that sends a named enemy to move. SetData fills the fields from a raw text
 * record, and SetAnimation then resolves animation clips by name from a container. DoAction
 * applies speeds, flags, animation and target to the enemy found in the scene and switches it to
 * m_enemyState. DoAction returns m_tiempoMaximoDeMovimiento when
 * m_utilizarEnReproducirDuracionAcciones is set, otherwise 0.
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
    [CreateAssetMenu(menuName = "LevelEvent/MoverEnemigo")]
    public class MoverEnemigo : EventAction
    {

        public string m_nombre;
    public EventData.PosicionTipoElemento m_posicionTipoElemento;
    public string m_posicionNombreElemento;
        public Vector3 m_posicionDesdeElemento;
    public float m_velocidadMovimiento;
    public float m_velocidadRotacion;
    public AnimationClip m_animacionDeMoverse;
    public string m_animacionDeMoverseNombre;
    public bool m_avanzaCorriendo;
    public bool m_animacionDeMoverseEsCiclica;
    public AnimationClip m_animacionDeParado;
    public string m_animacionDeParadoNombre;
    public float m_tiempoMaximoDeMovimiento;
    public bool m_utilizarEnReproducirDuracionAcciones;
    public bool m_mirarAlObjetivo;
    public EnemyState m_enemyState;


        public override float DoAction()
        {
            // Instantiated copies carry Unity's "(Clone)" suffix, so that name is tried first and
            // the plain name second.
            GameObject enemy = GameObject.Find(m_nombre + "(Clone)") ;
            if (enemy == null)
                enemy = GameObject.Find(m_nombre);
            
            if (enemy != null)
            {
                // The found object must have an Enemy component. Its previous state is kept in
                // m_lastState before m_enemyState replaces it.
                Enemy currentEnemy = enemy.GetComponent<Enemy>();

                currentEnemy.m_lastState = currentEnemy.m_currentState;           
                currentEnemy.m_currentState = m_enemyState;
                currentEnemy.m_currentBehaviour.m_currentSpeed = m_velocidadMovimiento;
                // Attacking is switched off for the event-driven movement, and nothing here turns
                // it back on.
                currentEnemy.m_currentBehaviour.m_canAttack = false;
                currentEnemy.m_rotationSpeed = m_velocidadRotacion;

                // These flags are only ever set to true here; a false value leaves the enemy's
                // current setting as it was.
                if (m_mirarAlObjetivo)
                    currentEnemy.m_mirarAlJugador = true;

                if (m_avanzaCorriendo)
                    currentEnemy.m_animator.SetBool("IsRunning", true);

                if (!string.IsNullOrEmpty(m_animacionDeMoverseNombre))
                {
                    currentEnemy.PlayEventAnimation(m_animacionDeMoverseNombre, m_animacionDeMoverseEsCiclica);
                }

                // Only the posicion type sets a movement target. For other types, m_targetMovement
                // keeps its previous value.
                if (m_posicionTipoElemento == EventData.PosicionTipoElemento.posicion)
                    currentEnemy.m_targetMovement = m_posicionDesdeElemento;

                currentEnemy.m_eventSpeed = m_velocidadMovimiento;

                // Runs after every field above is set, so the new state is initialised with this
                // event's speed, target and flags.
                currentEnemy.m_currentState.InitializeState(currentEnemy);

                Debug.Log(currentEnemy.name + " va a moverse por evento");

                

            }
            else
            {
                Debug.LogWarning("Error en evento de tipo MoverEnemigo '" + name + "'; No se encuentra enemigo " + m_nombre);
            }

            // The duration is returned even when no enemy was found.
            if (m_utilizarEnReproducirDuracionAcciones)
            {
                return m_tiempoMaximoDeMovimiento;
            }
            else
            {
                return 0;
            }
        }


        /// <summary>
        /// Boolean fields are true only for the exact lowercase text "true"; "True" or an empty
        /// value gives false.
        /// </summary>
        public void SetData(EventActionRaw data)
        {
            m_nombre = data.m_nombre;
            m_velocidadMovimiento = MathUtils.ParseTextFloat(data.m_velocidadMovimiento);
            m_velocidadRotacion = MathUtils.ParseTextFloat(data.m_velocidadRotacion);
            m_animacionDeParadoNombre = data.m_animacionDeParado;
            m_animacionDeMoverseNombre = data.m_animacionDeMoverse;
            m_animacionDeMoverseEsCiclica = (data.m_animacionDeMoverseEsCiclica == "true");
            m_utilizarEnReproducirDuracionAcciones = (data.m_utilizarEnReproducirDuracionAcciones == "true");

            m_posicionTipoElemento = GetPositionElement(data.m_posicionTipoElemento);
            m_posicionNombreElemento = data.m_posicionNombreElemento;
            m_posicionDesdeElemento = MathUtils.ParseTextVector3(data.m_posicionDesdeElemento);
            // The X component is negated: a parsed (2, 0, 5) is stored as (-2, 0, 5).
            m_posicionDesdeElemento[0] *= -1;
            
            m_tiempoMaximoDeMovimiento = MathUtils.ParseTextFloat(data.m_tiempoMaximoDeMovimiento);

            m_mirarAlObjetivo = (data.m_mirarAlObjetivo == "true");
        }


        /// <summary>
        /// Unknown or null text falls through to enemigo.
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
            // The lookup key is the text before the first '.', split on '/', taking the second
            // segment or the only one: "a/b/c.anim" gives "b" and "walk.anim" gives "walk".
            if (!string.IsNullOrEmpty(m_animacionDeMoverseNombre))
                m_animacionDeMoverse = container.Find(m_animacionDeMoverseNombre.Split('.')[0].Split('/').Take(2).Last());
            else
                Debug.LogWarning("Evento MoverEnemigo '" + name + "' no tiene nombre en AnimacionDeMoverse");

            if (!string.IsNullOrEmpty(m_animacionDeParadoNombre))
                m_animacionDeParado = container.Find(m_animacionDeParadoNombre.Split('.')[0].Split('/').Take(2).Last());
            else
                Debug.LogWarning("Evento OrientarEnemigo '" + name + "' no tiene nombre en AnimacionDeParado");
        }


    }
}
