/*
 * Camera-animation event action. SetData fills it from parsed raw event data, SetAnimation can
 * resolve the clip again by file name from a container, and DoAction starts the clip as a
 * cinematic on the main camera's CameraOrientation. Whichever of SetData or SetAnimation runs last
 * decides m_animacion. DoAction reports a non-zero duration only when
 * m_utilizarEnReproducirDuracionAcciones is set and a clip was found.
 */
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Utils;
using UnityEngine;
using PelvaNix.XMLSerialization.Events;
using PelvaNix;
using System.Linq;

namespace Velberen.ZPIW.Data
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "LevelEvent/AnimacionCamara")]
    public class AnimacionCamara : EventAction
    {
        public int m_indiceEnElNivel;
        public bool m_utilizarEnReproducirDuracionAcciones;
        public AnimationClip m_animacion;
        public string m_nombreFicheroDeAnimacion;
        public bool m_pararHastaFinalizar;
        public bool m_continuarAnimacionAlTerminarEvento;

        /// <summary>
        /// These defaults stay in place when the raw data leaves a transition time empty.
        /// </summary>
        public float m_tiempoTransicionEntrada = 0.2f;
        public float m_tiempoTransicionSalida = 0.2f;

        public override float DoAction()
        {
            if (this.m_animacion != null)
            {
                // Needs the main camera to have a parent carrying CameraOrientation; otherwise
                // this chain of calls throws.
                Camera.main.transform.parent.GetComponent<CameraOrientation>().StartCinematic(m_animacion, m_tiempoTransicionSalida, m_tiempoTransicionEntrada, m_indiceEnElNivel);
            }
            else
            {
                Debug.LogWarning("Error en evento de tipo AnimacionCamara '" + base.name + "'; No se encuentra animación " + m_nombreFicheroDeAnimacion);
            }

            // A missing clip logs the warning above and reports 0 even when the flag is set; with
            // 0.2 s transitions and a 1.5 s clip, the report is 1.9 s.
            if (m_utilizarEnReproducirDuracionAcciones && this.m_animacion != null)
            {
                // Duration reported to the event sequence: entry transition, clip and exit transition.
                return m_tiempoTransicionEntrada + m_animacion.length + m_tiempoTransicionSalida;
            }
            return 0;
        }

        public void SetData(EventActionRaw data)
        {
            // Only the exact lowercase text "true" turns a flag on; "True", empty text and null
            // all give false.
            m_utilizarEnReproducirDuracionAcciones = data.m_utilizarEnReproducirDuracionAcciones == "true";
            m_nombreFicheroDeAnimacion = data.m_fichero;
            m_animacion = FindObject.FindAnimationClipFromFBX(m_nombreFicheroDeAnimacion);
            m_pararHastaFinalizar = data.m_pararHastaFinalizar == "true";
            // Empty or null transition text skips parsing and keeps the 0.2 s default.
            if (!string.IsNullOrEmpty(data.m_tiempoTransicionEntrada))
                m_tiempoTransicionEntrada = MathUtils.ParseTextFloat(data.m_tiempoTransicionEntrada);
            if (!string.IsNullOrEmpty(data.m_tiempoTransicionSalida))
                m_tiempoTransicionSalida = MathUtils.ParseTextFloat(data.m_tiempoTransicionSalida);
            m_continuarAnimacionAlTerminarEvento = data.m_continuarAnimacionAlTerminarEvento == "true";
        }

        public override void SetAnimation(AnimationClipsContainer container)
        {
            if (!string.IsNullOrEmpty(m_nombreFicheroDeAnimacion)) 
            { 
                // Takes the text before the first '.' and then the segment after the first '/', so
                // "Carpeta/Clip.fbx" looks up "Clip". A name with no '/' uses the whole text before the '.'.
                m_animacion = container.Find(m_nombreFicheroDeAnimacion.Split('.')[0].Split('/').Take(2).Last());
            }
            else
            {
                m_animacion = null;
                Debug.LogWarning("Evento AnimacionCamara '" + base.name + "' no tiene nombre de fichero");
            }
        }
    }
}
