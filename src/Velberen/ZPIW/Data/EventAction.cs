using PelvaNix.XMLSerialization;
using PelvaNix.XMLSerialization.Events;

using UnityEngine;

namespace Velberen.ZPIW.Data
{
    /// <summary>
    /// Base of all level event actions; they are ScriptableObjects so each can be kept as an asset.
    /// </summary>
    public abstract class EventAction : ScriptableObject
    {
        /// <summary>
        /// Ejecuta la acción; En caso de que "m_utilizarEnReproducirDuracionAcciones" = true,
        /// se devuelve el tiempo suficiente para que la cadena de eventos tenga en cuenta esta acción
        /// para poner la duración en tiempo y no en acciones
        /// </summary>
        /// <returns></returns>
        public abstract float DoAction();

        /// <summary>
        /// Hooks called with the loaded clip containers; actions without clips or sounds keep the
        /// empty defaults.
        /// </summary>
        public virtual void SetAnimation(AnimationClipsContainer container)
        {

        }

        public virtual void SetAudioClip(AudioClipsContainer container)
        {

        }
    }
}
