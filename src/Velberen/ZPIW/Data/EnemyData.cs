/*
 * Describes one enemy type as a ScriptableObject. SetData fills it from a ZombieRawData record
 * whose values mostly arrive as text. Numbers are parsed with the invariant culture, and flags
 * count as true only for the exact text "true". SetData then builds mesh, impact zone, weapon, AI
 * and sound objects and calls SetAnimationData. That call turns animation file names into
 * AnimationClips and caches clip lengths as durations. UpdateDamageReactionData is a separate pass
 * that rewrites only the damage reaction settings inside the objects SetData created.
 */
using UnityEngine;

using Sirenix.OdinInspector;

using Velberen.Plugins.Data;
using Velberen.ZPIW.Utils;

namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(menuName = "Data/EnemyData")]
    public class EnemyData : ScriptableObject
    {
        public enum TipoEnemigo
        {
            Normal,
            Enano
        }

        public string m_name;

        /* Configuración básica */
        [HorizontalGroup("Linea1")]
        public string m_modelPath;
        [HorizontalGroup("Linea1")]
        public string m_flamesEffectName;
        [HorizontalGroup("Linea2")]
        public float m_scale;
        [HorizontalGroup("Linea2")]
        public int m_scoreAtDeath;
        [HorizontalGroup("Linea3")]
        public bool m_flyAtDeath;
        [HorizontalGroup("Linea3")]
        public bool m_warningOutOfScreen;
        /// <summary>
        /// SetData never writes the burning and shadow fields, so imported enemies keep these
        /// initializer defaults unless they are edited in the inspector.
        /// </summary>
        [HorizontalGroup("Linea4")]
        public float m_burningTime = 5;
        [HorizontalGroup("Linea4")]
        public float m_burnDamagePerSecond = 1;
        [HorizontalGroup("Linea5")]
        public float m_shadowHeight = 0.015f;
        [HorizontalGroup("Linea5")]
        public float m_shadowScale = 1;
        [HorizontalGroup("Linea6")]
        public float m_shadowMaxDistance = 20;
        public float m_impactResistance;
        /// <summary>
        /// SetData leaves this field and the five bools below untouched, so their values come only
        /// from the inspector.
        /// </summary>
        public float m_tiempoParaDesvanecerse;
        public bool m_hasRecieveImpactAnimation;
        public bool m_muerteInstantanea;
        public bool m_actualizaEnCinematicas;
        public bool m_noReorientarEnExplosiones;
        public bool m_invencible;
        public string m_particulasAlMorir;
        public string m_eventoAlMorir;
        public TipoEnemigo m_tipoEnemigo;
        public AnimatorOverrideController m_animator;
        /* Mallas */
        [TabGroup("Mallas")]
        public MallaZombie[] m_mallas;
        /* Zonas de impacto */
        [TabGroup("Zonas De Impacto")]
        public ImpactZoneZombie[] m_impactZones;
        /* Weapons */
        [TabGroup("Weapons")]
        public ZombieWeapon m_weapons;
        /* IA */
        [TabGroup("IA")]
        public ZombieIA m_ia;
        /* Animations*/
        [TabGroup("Animations & Sounds")]
        public AnimationsZombie m_animations;
        [TabGroup("Animations & Sounds")]
        public EventAnimationZombie[] m_eventAnimations;
        /* Sounds */
        [TabGroup("Animations & Sounds")]
        public SonidosZombie m_sounds;
        /* Block attack data */
        [TabGroup("Block Attack")]
        public bool m_cubreAtaques;
        /// <summary>
        /// The block data is shown in the inspector only while m_cubreAtaques is true. SetData sets
        /// both together.
        /// </summary>
        [TabGroup("Block Attack")]
        [ShowIf("m_cubreAtaques", true)]
        public BloquearAtaquesData m_bloquearAtaquesData;

        /// <summary>
        /// Copies and parses the raw fields first. It then builds the child objects. It runs
        /// SetAnimationData only after m_animations and m_weapons are assigned, because that method
        /// reads both. Fields whose raw source is absent are not reset, so calling this on an asset
        /// that was already filled keeps some older values.
        /// </summary>
        public void SetData(ZombieRawData data)
        {
            m_name = data.m_nombre;
            m_modelPath = data.m_modelFile;
            // An empty or null scale parses to 0.
            m_scale = ParseText(data.m_escala);
            m_scoreAtDeath = PelvaNix.MathUtils.ParseTextInt(data.m_puntuacionAlMorir);
            m_flamesEffectName = data.m_particulasAlArder;
            // Only the exact lowercase text "true" sets these flags. "True" or "1" give false.
            m_flyAtDeath = data.m_vuelaAlExplotar == "true";
            m_particulasAlMorir = data.m_particulasAlMorir;
            m_warningOutOfScreen = data.m_avisoFueraDeLaPantalla == "true";
            m_impactResistance = ParseText(data.m_resistenciaAlImpacto);
            m_eventoAlMorir = data.m_eventoAlMorir;
            // Without block data in the record, m_cubreAtaques keeps whatever value the asset
            // already had.
            if(data.m_bloquearAtaques != null)
            {
                m_cubreAtaques = true;
                m_bloquearAtaquesData = data.m_bloquearAtaques;
            }
            // Only the exact text "enano" picks the dwarf type. Any other value leaves the current
            // type unchanged.
            if (!string.IsNullOrEmpty(data.m_tipo) && data.m_tipo.Equals("enano"))
            {
                m_tipoEnemigo = TipoEnemigo.Enano;
            }

            SetMallas(data.m_mallas);
            SetZonasImpacto(data.m_zonasDeImpacto);
            // Only the first weapon entry is used, and any further entries are ignored.
            if(data.m_armas.Length > 0)
            {
                m_weapons = new ZombieWeapon(data.m_armas[0]);
            }
            if(data.m_ia != null)
            {
                m_ia = new ZombieIA(data.m_ia);
            }
            // Si no se ha seteado m_particulasAlMorir y en uno de los comportamientos se ha indicado que explosiona, se recoge
            if(m_ia.m_behaviours.Length > 0 && m_ia.m_behaviours[0].m_explota && string.IsNullOrEmpty(m_particulasAlMorir))
            {
                // Only behaviour 0 is checked, and its explosion particles are used only when no
                // death particles were set above.
                m_particulasAlMorir = m_ia.m_behaviours[0].m_particulasExplosion;
            }
            m_animations = data.m_animaciones;
            m_eventAnimations = data.m_animacionesEventos;
            SetAnimationData();
            // Sound lookups happen inside the SonidosZombie constructor, so the AudioData
            // references are resolved at this point.
            m_sounds = new SonidosZombie(data.m_sonidos, data.m_sonidosDeImpacto);
        }

        /// <summary>
        /// Edits m_ia and m_weapons in place instead of rebuilding them, so their other settings
        /// are kept. A missing or empty stop-on-damage value means true, and any other text except
        /// "true" means false. When the raw record has weapons, the aiming time falls back to 1.5
        /// if the value is empty.
        /// </summary>
        public void UpdateDamageReactionData(ZombieRawData data)
        {
            if (!string.IsNullOrEmpty(data.m_ia.m_detenerseAlRecibirDanyo))
            {
                m_ia.m_detenerseAlRecibirDanyo = data.m_ia.m_detenerseAlRecibirDanyo == "true";
            }
            else
            {
                m_ia.m_detenerseAlRecibirDanyo = true;
            }
            if(data.m_armas.Length > 0)
            {
                m_weapons.abortaLanzamientoAlRecibirDisparo = data.m_armas[0].abortaLanzamientoAlRecibirDisparo == "true";
                if (!string.IsNullOrEmpty(data.m_armas[0].tiempoApuntando))
                {
                    m_weapons.tiempoApuntando = PelvaNix.MathUtils.ParseTextFloat(data.m_armas[0].tiempoApuntando);
                }
                else
                {
                    m_weapons.tiempoApuntando = 1.5f;
                }
            }
        }

        /// <summary>
        /// Null or empty text gives 0. Otherwise the invariant culture is used, so "0.5" parses the
        /// same on every device locale. Text that is not a number makes float.Parse throw a
        /// FormatException.
        /// </summary>
        private float ParseText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }

            return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Replaces the array with one built zone per raw entry, in the same order. An empty input
        /// gives an empty array.
        /// </summary>
        private void SetZonasImpacto(ZonaDeImpactoEnemyData[] data)
        {
            m_impactZones = new ImpactZoneZombie[data.Length];

            for (int i = 0; i < m_impactZones.Length; i++)
            {
                m_impactZones[i] = new ImpactZoneZombie(data[i]);
            }
        }

        /// <summary>
        /// Replaces the array with one mesh record per raw entry, keeping the entries' order.
        /// </summary>
        private void SetMallas(MallaZombieData[] data)
        {
            m_mallas = new MallaZombie[data.Length];

            for (int i = 0; i < m_mallas.Length; i++)
            {
                m_mallas[i] = new MallaZombie(data[i].m_nombre, data[i].m_malla, data[i].m_mallaReventada);
            }
        }

        /// <summary>
        /// For each animation descriptor that is present, loads the clip named by its file through
        /// FindObject. Missing descriptors leave the previous clip field as it was. Durations are
        /// copied from a clip's length only when the lookup returned a clip. The projectile clips
        /// come from the weapon's names rather than from animation descriptors. Event animations
        /// are resolved in place on each element.
        /// </summary>
        public void SetAnimationData()
        {
            if (m_animations.m_idle != null)
            {
                m_animations.m_idleAnimation = ZPIW.Utils.FindObject.FindAnimationClipFromFBX(m_animations.m_idle.m_fichero);
            }

            if (m_animations.m_secondaryIdle != null)
            {
                m_animations.m_secondaryIdleAnimation = ZPIW.Utils.FindObject.FindAnimationClipFromFBX(m_animations.m_secondaryIdle.m_fichero);
            }

            if (m_animations.m_walk != null)
            {
                m_animations.m_walkAnimation = ZPIW.Utils.FindObject.FindAnimationClipFromFBX(m_animations.m_walk.m_fichero);
            }

            if (m_animations.m_walkLeft != null)
            {
                m_animations.m_walkLeftAnimation = ZPIW.Utils.FindObject.FindAnimationClipFromFBX(m_animations.m_walkLeft.m_fichero);
            }

            if (m_animations.m_walkRight != null)
            {
                m_animations.m_walkRightAnimation = ZPIW.Utils.FindObject.FindAnimationClipFromFBX(m_animations.m_walkRight.m_fichero);
            }

            if (m_animations.m_beingBornFromGround != null)
            {
                m_animations.m_beingBornFromGroundAnimation = ZPIW.Utils.FindObject.FindAnimationClipFromFBX(m_animations.m_beingBornFromGround.m_fichero);
            }

            if (m_animations.m_receiveShot != null)
            {
                m_animations.m_receiveShotAnimation = ZPIW.Utils.FindObject.FindAnimationClipFromFBX(m_animations.m_receiveShot.m_fichero);
                // Set whenever the descriptor exists, even if no clip was found for it.
                m_animations.m_hasGeneralDamageAnimation = true;
            }

            if (m_animations.m_dying != null)
            {
                m_animations.m_dyingAnimation = ZPIW.Utils.FindObject.FindAnimationClipFromFBX(m_animations.m_dying.m_fichero);
            }

            if (m_animations.m_dyingFromFrontalExplosion != null)
            {
                m_animations.m_dyingFromFrontalExplosionAnimation = ZPIW.Utils.FindObject.FindAnimationClipFromFBX(m_animations.m_dyingFromFrontalExplosion.m_fichero);
            }

            if (m_animations.m_dyingFromRearExplosion != null)
            {
                m_animations.m_dyingFromRearExplosionAnimation = ZPIW.Utils.FindObject.FindAnimationClipFromFBX(m_animations.m_dyingFromRearExplosion.m_fichero);
            }

            if (m_animations.m_vanish != null)
            {
                m_animations.m_vanishAnimation = ZPIW.Utils.FindObject.FindAnimationClipFromFBX(m_animations.m_vanish.m_fichero);
            }

            if (m_animations.m_dodgeLeft != null)
            {
                m_animations.m_dodgeLeftAnimation = ZPIW.Utils.FindObject.FindAnimationClipFromFBX(m_animations.m_dodgeLeft.m_fichero);
            }

            if (m_animations.m_dodgeRight != null)
            {
                m_animations.m_dodgeRightAnimation = ZPIW.Utils.FindObject.FindAnimationClipFromFBX(m_animations.m_dodgeRight.m_fichero);
            }

            if (m_animations.m_run != null)
            {
                m_animations.m_runAnimation = ZPIW.Utils.FindObject.FindAnimationClipFromFBX(m_animations.m_run.m_fichero);
            }

            if (m_animations.m_grab != null)
            {
                m_animations.m_grabAnimation = ZPIW.Utils.FindObject.FindAnimationClipFromFBX(m_animations.m_grab.m_fichero);
            }

            if (m_animations.m_grabbing != null)
            {
                m_animations.m_grabbingAnimation = ZPIW.Utils.FindObject.FindAnimationClipFromFBX(m_animations.m_grabbing.m_fichero);
            }

            if (m_animations.m_pushed != null)
            {
                m_animations.m_pushedAnimation = ZPIW.Utils.FindObject.FindAnimationClipFromFBX(m_animations.m_pushed.m_fichero);
            }

            if (m_animations.m_charge != null)
            {
                m_animations.m_chargeAnimation = ZPIW.Utils.FindObject.FindAnimationClipFromFBX(m_animations.m_charge.m_fichero);
                if (m_animations.m_chargeAnimation != null)
                {
                    m_animations.m_chargeDuration = m_animations.m_chargeAnimation.length;
                }
            }

            if (m_animations.m_mount != null)
            {
                m_animations.m_mountAnimation = ZPIW.Utils.FindObject.FindAnimationClipFromFBX(m_animations.m_mount.m_fichero);
            }

            if (m_animations.m_unmount != null)
            {
                m_animations.m_unmountAnimation = ZPIW.Utils.FindObject.FindAnimationClipFromFBX(m_animations.m_unmount.m_fichero);
            }

            if (!string.IsNullOrEmpty(m_weapons.PickProjectile))
            {
                m_animations.m_pickUpProjectileAnimation = ZPIW.Utils.FindObject.FindAnimationClipFromFBX(m_weapons.PickProjectile);
                if (m_animations.m_pickUpProjectileAnimation != null)
                {
                    m_animations.m_pickProjectileDuration = m_animations.m_pickUpProjectileAnimation.length;
                }
            }

            if (!string.IsNullOrEmpty(m_weapons.LaunchProjectile))
            {
                m_animations.m_launchProjectileAnimation = ZPIW.Utils.FindObject.FindAnimationClipFromFBX(m_weapons.LaunchProjectile);
                if (m_animations.m_launchProjectileAnimation != null)
                {
                    m_animations.m_launchProjectileDuration = m_animations.m_launchProjectileAnimation.length;
                }
            }

            // Mount and unmount durations are taken after the lookups, from whatever clip the
            // field now holds, including one left from an earlier call.
            if (m_animations.m_mountAnimation != null)
            {
                m_animations.m_mountDuration = m_animations.m_mountAnimation.length;
            }

            if (m_animations.m_unmountAnimation != null)
            {
                m_animations.m_unmountDuration = m_animations.m_unmountAnimation.length;
            }

            if (m_eventAnimations != null)
            {
                foreach (EventAnimationZombie e in m_eventAnimations)
                {
                    e.m_eventAnimation = ZPIW.Utils.FindObject.FindAnimationClipFromFBX(e.m_fichero);
                }
            }
        }
    }
}
