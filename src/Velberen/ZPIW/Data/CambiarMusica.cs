/*
 * Music event action. SetData parses raw event text and looks up an AudioData by file name, and
 * SetAudioClip can resolve it again from a container. DoAction either stops the level music or
 * plays the AudioData through LevelManager as alternative level music.
 */
using Velberen.Plugins.Data;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.Utils;
using PelvaNix;
using PelvaNix.XMLSerialization.Events;
using UnityEngine;
using System.Linq;

namespace Velberen.ZPIW.Data
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "LevelEvent/CambiarMusica")]
    public class CambiarMusica : EventAction
    {
        public bool m_utilizarEnReproducirDuracionAcciones;
        public bool m_detener;
        public float m_tiempoTransicionEntrada, m_tiempoTransicionSalida;
        public bool m_precargarRecursos;
        
        public AudioData m_audio;
        public string m_nombreFicheroAudio;
        public bool m_bucle;

        public override float DoAction()
        {
            
            if (m_audio != null || m_detener)
            {
                // m_detener wins over m_audio: when both are set, the music is stopped, not
                // replaced.
                if (m_detener)
                {
                    LevelManager.Instance.StopLevelMusic();
                }
                else
                {
                    LevelManager.Instance.PlayAlternativeLevelMusic(m_audio);
                }
                // With the duration flag on, the clip length is reported whenever m_audio exists,
                // including the stop case; for example, a 95.5 s clip reports 95.5. m_audio.m_clip
                // must then be non-null.
                if (m_utilizarEnReproducirDuracionAcciones)
                {
                    if (m_audio != null)
                        return m_audio.m_clip.length;
                    else
                        return 0;
                }
            }

            else
            {
                // Reached only when there is no AudioData and no stop request; nothing plays and 0
                // is reported.
                Debug.LogWarning("Error en evento de tipo CambiarMusica '" + base.name + "'; No se encuentra AudioData " + m_nombreFicheroAudio);
            }
            return 0;
        }

        public void SetData(EventActionRaw data)
        {
            m_utilizarEnReproducirDuracionAcciones = data.m_utilizarEnReproducirDuracionAcciones == "true";
            m_detener = data.m_detener == "true";
            m_tiempoTransicionEntrada = MathUtils.ParseTextFloat(data.m_tiempoTransicionEntrada);
            m_tiempoTransicionSalida = MathUtils.ParseTextFloat(data.m_tiempoTransicionSalida);
            m_precargarRecursos = data.m_precargarRecursos == "true";
            m_nombreFicheroAudio = data.m_fichero;
            m_audio = FindObject.FindAudioData(m_nombreFicheroAudio);
            m_bucle = data.m_bucle == "true";
        }

        public override void SetAudioClip(AudioClipsContainer container)
        {
            // The trimming matches AnimacionCamara.SetAnimation: "Musica/Nivel/Tema.ogg" splits
            // into Musica, Nivel and Tema, keeps the first two and looks up "Nivel". An empty name
            // leaves m_audio as it was and only logs.
            if (!string.IsNullOrEmpty(m_nombreFicheroAudio))
                m_audio = container.Find(m_nombreFicheroAudio.Split('.')[0].Split('/').Take(2).Last());
            else
                Debug.Log("Evento CambiarMusica '" + base.name + "' no tiene nombre de fichero");
        }
    }
}
