/*
 * Event action that passes its action and delay to PlayerStateManager on player one and, when
 * there is one, on player two. SetData builds both values from raw text and maps anything other
 * than "activar" to desactivar.
 */
using PelvaNix;
using PelvaNix.XMLSerialization.Events;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Managers;
using UnityEngine;

namespace Velberen.ZPIW.Data
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "LevelEvent/CambiarEstadoJugador")]
    public class CambiarEstadoJugador : EventAction
    {
        public EventData.Accion m_accion;
        public float m_demora;

        public override float DoAction()
        {
            

            // Player one is assumed to exist and to carry a PlayerStateManager; player two is
            // skipped when it is null.
            LevelManager.Instance.m_player1.GetComponent<PlayerStateManager>().ChangePlayerStateByEvent(m_accion, m_demora);
            if(LevelManager.Instance.m_player2 != null)
            LevelManager.Instance.m_player2.GetComponent<PlayerStateManager>().ChangePlayerStateByEvent(m_accion, m_demora);
            return 0;
        }

        public void SetData(EventActionRaw data)
        {
            m_demora = MathUtils.ParseTextFloat(data.m_demora);
            if (data.m_accion == "activar")
                m_accion = EventData.Accion.activar;
            else
                m_accion = EventData.Accion.desactivar;
        }

       
    }
}
