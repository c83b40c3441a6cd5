/*
 * Level-event action that drives player one's animation in one of three ways: firing an animator
 * trigger, starting an end-of-stage victory sequence for both players, or passing the clip to
 * PlayerAnimationManager as a simple animation. The clip's name selects the victory path, so
 * SetAnimation must resolve m_animacion from its container before DoAction runs. Without a clip or
 * a player, nothing plays and only warnings are logged. The clip length is returned when
 * m_utilizarEnReproducirDuracionAcciones is set.
 */
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.Utils;

using Sirenix.OdinInspector;

using System;
using System.Linq;

using UnityEngine;

using PelvaNix;
using PelvaNix.XMLSerialization.Events;
using DG.Tweening;

namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(menuName = "LevelEvent/EjecutarAnimacionJugador")]
    [Serializable]
    public class EjecutarAnimacionJugador : EventAction
    {
        public bool m_utilizarEnReproducirDuracionAcciones;

        public AnimationClip m_animacion;
        public bool m_utilizaTrigger;
        public string m_nombreAnimacion;
        public string m_nombreTrigger;
        public bool m_pararHastaFinalizar;
        public float m_tiempoTransicionEntrada;
        public float m_tiempoTransicionSalida;

        public bool m_ciclica;
        public float m_tiempoCiclica;

        public override float DoAction()
        {
            var playerGO = LevelManager.Instance.m_player1;

            // This check comes first, so even the trigger path needs a resolved clip.
            if (playerGO != null && m_animacion != null)
            {
                var playerController = playerGO.GetComponent<PlayerAnimationManager>();
                if (m_utilizaTrigger == false)
                {
                    // Case-sensitive substring test on the clip's name; any clip whose name
                    // contains "fin_escenario" runs the victory sequence instead of being played.
                    if (m_animacion.name.Contains("fin_escenario"))
                    {
                        var player1Anim = playerGO.GetComponent<PlayerAnimationManager>().m_currentPlayerAnimator.m_animator;
                        // The SecuenciaVictoria bool, set at the end of this block, makes the
                        // sequence run once: a later end-of-stage event finds it true and does
                        // nothing, though it still returns the clip length when asked.
                        if (!player1Anim.GetBool("SecuenciaVictoria"))
                        {
                            var player1SR = playerGO.GetComponentInChildren<SpriteRenderer>();
                            // DOTween fades the sprite to alpha 0 over half a second, while
                            // collisions, shooting, grenades and movement are switched off
                            // immediately.
                            player1SR.DOFade(0f, 0.5f);
                            playerGO.GetComponent<Collider>().enabled = false;
                            playerGO.GetComponent<PlayerShooting>().m_playerShootPermission.Value = false;
                            playerGO.GetComponent<PlayerRotation>().m_playerIsShootingGrenade.Value = false;
                            playerGO.GetComponent<PlayerMovement>().m_playerCanMove.Value = false;
                            // Player one is snapped to x = 0, y = 0, keeping its own z, and its
                            // rotation is reset before the Victoria trigger fires.
                            playerGO.transform.position = new Vector3(0f, 0f, playerGO.transform.position.z);
                            playerGO.transform.rotation = Quaternion.identity;
                            player1Anim.SetTrigger("Victoria");
                            player1Anim.SetBool("SecuenciaVictoria", true);

                            var player2GO = LevelManager.Instance.m_player2;
                            if (player2GO != null)
                            {
                                var player2SR = player2GO.GetComponentInChildren<SpriteRenderer>();
                                player2SR.DOFade(0f, 0.5f);

                                // With a second player, player one moves again to x = -0.3 and
                                // player two goes to x = 0.4, taking player one's z so both stand
                                // at the same depth.
                                playerGO.transform.position = new Vector3(-0.3f, 0f, playerGO.transform.position.z);

                                player2GO.GetComponent<Collider>().enabled = false;
                                player2GO.GetComponent<PlayerShooting>().m_playerShootPermission.Value = false;
                                player2GO.GetComponent<PlayerRotation>().m_playerIsShootingGrenade.Value = false;
                                player2GO.GetComponent<PlayerMovement>().m_playerCanMove.Value = false;
                                player2GO.transform.position = new Vector3(0.4f, 0f, playerGO.transform.position.z);
                                player2GO.transform.rotation = Quaternion.identity;
                                var player2Anim = player2GO.GetComponent<PlayerAnimationManager>().m_currentPlayerAnimator.m_animator;
                                player2Anim.SetTrigger("Victoria");
                                player2Anim.SetBool("SecuenciaVictoria", true);
                            }

                        }
                    }
                    else
                    {
                        var animation = playerGO.GetComponent<PlayerAnimationManager>();
                        animation.SetSimpleAnimation(m_animacion, m_tiempoTransicionEntrada, m_tiempoTransicionSalida);
                    }
                }
                else
                {
                    // The trigger goes to whichever animator PlayerAnimationManager holds as
                    // current at this moment.
                    var animation = playerGO.GetComponent<PlayerAnimationManager>().m_currentPlayerAnimator;
                    animation.m_animator.SetTrigger(m_nombreTrigger);
                }

                if (m_utilizarEnReproducirDuracionAcciones)
                {
                    return m_animacion.length;
                }
            }
            else
            {
                if (playerGO == null)
                {
                    Debug.LogWarning("Error en evento de tipo EjecutarAnimacionJugador; No se encuentra al jugador");
                }
                // The two checks are separate, so a missing player and a missing clip give two
                // warnings.
                if (m_animacion == null)
                {
                    Debug.LogWarning("Evento de tipo EjecutarAnimacionJugador '" + this.name + "'; No se encuentra animación " + this.m_nombreAnimacion + "; Se ejecutará trigger " + this.m_nombreTrigger);
                }
            }

            return 0.0f;
        }

        /// <summary>
        /// Only the clip name and timings come from XML; m_utilizaTrigger and m_nombreTrigger keep
        /// their serialized values.
        /// </summary>
        public void SetData(EventActionRaw data)
        {
            this.m_utilizarEnReproducirDuracionAcciones = data.m_utilizarEnReproducirDuracionAcciones == "true";
            
            this.m_nombreAnimacion = data.m_nombre;
            this.m_pararHastaFinalizar = data.m_pararHastaFinalizar == "true";
            this.m_tiempoTransicionEntrada = MathUtils.ParseTextFloat(data.m_tiempoTransicionEntrada);
            this.m_tiempoTransicionSalida = MathUtils.ParseTextFloat(data.m_tiempoTransicionSalida);

            this.m_ciclica = data.m_ciclica == "true";
            this.m_tiempoCiclica = MathUtils.ParseTextFloat(data.m_tiempoCiclica);
        }


        /// <summary>
        /// Same name rule as the enemy action: "jugador/salto.anim" looks up "salto".
        /// </summary>
        public override void SetAnimation(AnimationClipsContainer container)
        {
            if (!String.IsNullOrEmpty(this.m_nombreAnimacion))
                m_animacion = container.Find(this.m_nombreAnimacion.Split('.')[0].Split('/').Take(2).Last());
            else
            {
                m_animacion = null;
                Debug.Log("Evento AnimacionCamara '" + this.name + "' no tiene nombre de fichero");
            }
        }
    }
}
