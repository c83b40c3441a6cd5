/*
 * Stores an enemy's sound file names taken from raw data and resolves each one to an AudioData
 * through FindObject when it is built. Birth, start-of-death and death each get one sound, and
 * impact sounds form an array that keeps the input's order.
 */
using UnityEngine;

using Velberen.Plugins.Data;
using Sirenix.OdinInspector;
using Utils = Velberen.ZPIW.Utils;

namespace Velberen.ZPIW.Data
{
    [System.Serializable]
    public class SonidosZombie
    {
        /*   _________________________ FICHEROS   _________________________  */
        [FoldoutGroup("Datos")]
        public string m_beingBornFromGround;
        [FoldoutGroup("Datos")]
        public string m_beginDie;
        [FoldoutGroup("Datos")]
        public string m_die;
        [FoldoutGroup("Datos")]
        public string[] m_impactSounds;

        /*   __________________________ AUDIO DATA   _________________________  */
        [FoldoutGroup("AudioData")]
        public AudioData m_sonidoAlNacer;
        [FoldoutGroup("AudioData")]
        public AudioData m_sonidoComienzoMuerte;
        [FoldoutGroup("AudioData")]
        public AudioData m_sonidoMuerte;
        [FoldoutGroup("AudioData")]
        public AudioData[] m_sonidosDeImpacto;


        public SonidosZombie(Utils.SonidosZombieRaw soundData, Utils.SonidosZombieData[] impactSoundData)
        {
            // A name is copied only when its descriptor exists and has a non-empty file. Otherwise
            // the field stays null, and that null is still passed to FindAudioData below.
            if (soundData.m_beingBornFromGround != null  && !string.IsNullOrEmpty(soundData.m_beingBornFromGround.m_fichero))
            {
                m_beingBornFromGround = soundData.m_beingBornFromGround.m_fichero;
            }
            if (soundData.m_beginDie != null  && !string.IsNullOrEmpty(soundData.m_beginDie.m_fichero))
            {
                m_beginDie = soundData.m_beginDie.m_fichero;
            }
            if (soundData.m_die != null && !string.IsNullOrEmpty(soundData.m_die.m_fichero))
            {
                m_die = soundData.m_die.m_fichero;
            }
            // Without impact data, m_impactSounds stays null and the impact AudioData array below
            // is never created.
            if (impactSoundData != null)
            {
                m_impactSounds = new string[impactSoundData.Length];
                for (int i = 0; i < impactSoundData.Length; i++)
                {
                    m_impactSounds[i] = impactSoundData[i].m_fichero;
                }
            }

            m_sonidoAlNacer = ZPIW.Utils.FindObject.FindAudioData(m_beingBornFromGround);
            m_sonidoComienzoMuerte = ZPIW.Utils.FindObject.FindAudioData(m_beginDie);
            m_sonidoMuerte = ZPIW.Utils.FindObject.FindAudioData(m_die);

            if (m_impactSounds != null)
            {
                // The array has the same length and order as the names, one lookup per name.
                m_sonidosDeImpacto = new AudioData[m_impactSounds.Length];
                for (int i = 0; i < m_impactSounds.Length; i++)
                {
                    m_sonidosDeImpacto[i] = ZPIW.Utils.FindObject.FindAudioData(m_impactSounds[i]);
                }
            }
        }
    }
}
