/*
 * Level-event action that kills an enemy found by name, trying the instantiated "(Clone)" copy
 * before the bare name. It can first set the enemy's fade-on-death flag, then calls either
 * BeginDie directly or KillEnemy. The clip resolved by SetAnimation is only checked, for a
 * warning, when the enemy is missing. The action returns 0 on every path.
 */
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.Utils;

using Sirenix.OdinInspector;

using System;
using System.Linq;

using UnityEngine;

using PelvaNix.XMLSerialization.Events;
using PelvaNix;

namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(menuName = "LevelEvent/MatarEnemigo")]
    [Serializable]
    public class MatarEnemigo : EventAction
    {
        public string m_nombre;
        public bool m_modificarDesvanecer;
        public bool m_desvanecer;
        public bool m_forzarBeginDie;

        public AnimationClip m_animacion;
        public string m_nombreAnimacion;

        public override float DoAction()
        {
            GameObject m_gameObject = GameObject.Find(m_nombre + "(Clone)");
            if (m_gameObject == null)
            {
                m_gameObject = GameObject.Find(m_nombre);
            }
            if (m_gameObject != null)
            {
                // The fade flag is written before the kill calls below, so moving it after them
                // would leave it unset while they run.
                if (m_modificarDesvanecer)
                {
                    m_gameObject.GetComponent<Enemy>().m_fadeAtDeath = this.m_desvanecer;
                }

                if (m_forzarBeginDie)
                {
                    m_gameObject.GetComponent<Enemy>().BeginDie("BodyDie", 0, false, false);
                }
                else
                {
                    m_gameObject.GetComponent<Enemy>().KillEnemy(false);
                }
            }
            else
            {
                Debug.LogWarning("Error en evento de tipo MatarEnemigo '" + this.name + "'; No se encuentra enemigo " + m_nombre);

                if (m_animacion == null)
                {
                    Debug.LogWarning("Error en evento de tipo MatarEnemigo '" + this.name + "'; No se encuentra animación " + m_animacion);
                }
            }

            return 0.0f;
        }

        public void SetData(EventActionRaw data)
        {
            this.m_nombre = data.m_nombre;
            // Any non-empty text turns the override on; only "true" fades, so "false" and "no"
            // both force no fade.
            if (!String.IsNullOrEmpty(data.m_desvanecer))
            {
                this.m_modificarDesvanecer = true;
                this.m_desvanecer = data.m_desvanecer == "true";
            }
            this.m_nombreAnimacion = data.m_animacion;
        }

        /// <summary>
        /// Unlike the other actions, an empty name leaves m_animacion as it was instead of clearing
        /// it.
        /// </summary>
        public override void SetAnimation(AnimationClipsContainer container)
        {
            if (!String.IsNullOrEmpty(this.m_nombreAnimacion))
                m_animacion = container.Find(this.m_nombreAnimacion.Split('.')[0].Split('/').Take(2).Last());
            else
            {
                Debug.Log("Evento MatarEnemigo '" + this.name + "' no tiene nombre en Animacion");
            }
        }
    }
}
