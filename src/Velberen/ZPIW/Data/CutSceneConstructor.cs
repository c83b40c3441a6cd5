/*
 * Builds Unity Timeline assets from CutScene step lists when the inspector button is pressed.
 * Construir creates one TimelineAsset per cut scene and walks its steps in order, adding each
 * step's delta to a running time that becomes the start of that step's clip. ConstructNewTrack
 * picks a builder by step type, and most builders go through ConstructInGroup, which makes sure a
 * named group track exists. Each builder then reuses or creates one track per object name inside
 * that group before adding a clip. GetGroupTrack and GetTrack find groups and tracks purely by
 * name, so steps that name the same object share a track.
 */
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Timeline;

namespace Velberen.ZPIW.Data
{
    /// <summary>
    /// Serializable, so the constructor can be a field of another inspected object; its only state
    /// is the list of cut scenes to build.
    /// </summary>
    [System.Serializable]
    public class CutSceneConstructor
    {
        /// <summary>
        /// Folder in which each new timeline asset is created, named after its cut scene.
        /// </summary>
        private const string CUT_SCENES_DESTINATION_PATH = "Assets/_ZombiePanicInWonderland/ScriptableObjects/CutScenes/Timelines";

        public CutScene[] m_cutScenesData;

        /// <summary>
        /// The running time restarts at zero for every cut scene. Steps are read in list order, and
        /// reordering them changes every later start time because each delta is measured from the
        /// step before.
        /// </summary>
        [Button("Construir cinemáticas")]
        private void Construir()
        {
            foreach (CutScene currentCutScene in m_cutScenesData)
            {
                float totalTime = 0f;

                TimelineAsset timeline = PelvaNix.ScriptableObjectUtility.CreateAsset<TimelineAsset>(CUT_SCENES_DESTINATION_PATH, currentCutScene.name);

                foreach(CutSceneTrack currentTrack in currentCutScene.m_tracks)
                {
                    // The delta is added before building, so a step starts at the sum of all
                    // deltas up to and including its own. Deltas 1, 0.5 and 2 give starts 1, 1.5
                    // and 3.5, and 3.5 is logged as the total. The logged total leaves out the
                    // length of the last clip.
                    totalTime += currentTrack.m_delta;
                    ConstructNewTrack(currentTrack, timeline, totalTime);
                }

                Debug.Log("Tiempo total de la cinemática " + currentCutScene.name + ": " + totalTime);
            }
        }

        /// <summary>
        /// The type tests run in the listed order and the first match wins. If one step class
        /// derives from another listed class, its place in this chain decides which builder handles
        /// it. A step that matches none of them builds nothing.
        /// </summary>
        private void ConstructNewTrack(CutSceneTrack trackData, TimelineAsset timeline, float currentTime)
        {
            // Each step type builds its clip on a track of its own group; a fade goes on the single
            // root "Fade" track. Steps with no clip (MostrarTodo, CargaUI, LimpiarTracks,
            // PararModoSkip, music steps) only add their delta to the running time.
            if (trackData is Fade) ConstructFade(trackData, timeline, currentTime);
            else if (trackData is CambiarTexto) ConstructInGroup(ConstructSetText, "SetTextGroup", trackData, timeline, currentTime);
            else if (trackData is Mostrar) ConstructInGroup(ConstructShow, "ShowGroup", trackData, timeline, currentTime);
            else if (trackData is Ocultar) ConstructInGroup(ConstructHide, "HideGroup", trackData, timeline, currentTime);
            else if (trackData is OcultarTodo) ConstructInGroup(ConstructHideAll, "HideAllGroup", trackData, timeline, currentTime);
            else if (trackData is SonidoCutSceneTrack) ConstructInGroup(ConstructPlaySound, "PlaySoundGroup", trackData, timeline, currentTime);
            else if (trackData is Voltear) ConstructInGroup(ConstructFlip, "FlipGroup", trackData, timeline, currentTime);
            else if (trackData is MoverZ) ConstructInGroup(ConstructSetDepth, "SetDepthGroup", trackData, timeline, currentTime);
            else if (trackData is Onda) ConstructInGroup(ConstructWaveMove, "WaveMoveGroup", trackData, timeline, currentTime);
            else if (trackData is Mover) ConstructInGroup(ConstructMove, "MoveGroup", trackData, timeline, currentTime);
            else if (trackData is Rotar) ConstructInGroup(ConstructRotate, "RotateGroup", trackData, timeline, currentTime);
            else if (trackData is Parpadear) ConstructInGroup(ConstructFlicker, "FlickerGroup", trackData, timeline, currentTime);
            else if (trackData is MovimientoRuido) ConstructInGroup(ConstructNoiseMove, "NoiseMoveGroup", trackData, timeline, currentTime);
            else if (trackData is Fundir) ConstructInGroup(ConstructFadeWidget, "FadeWidgetGroup", trackData, timeline, currentTime);
            else if (trackData is Escalar) ConstructInGroup(ConstructScale, "ScaleGroup", trackData, timeline, currentTime);
        }

        /// <summary>
        /// The builder returns the track it filled, whether it found it or made it, and that track
        /// is then set into the group. A track the builder found was found inside this same group,
        /// so a reused track is set to the group it already sits in.
        /// </summary>
        private void ConstructInGroup(System.Func<CutSceneTrack, TimelineAsset, float, TrackAsset> construct, string groupName,
            CutSceneTrack trackData, TimelineAsset timeline, float currentTime)
        {
            GroupTrack groupTrack = GetGroupTrack(timeline, groupName);
            // The group is looked up by name among root tracks and created once, so all tracks of
            // one kind in a timeline share a single group.
            if (groupTrack == null)
            {
                groupTrack = timeline.CreateTrack<GroupTrack>(null, groupName);
            }
            // A new track is created at root level and moved under the group afterwards, which is
            // why the Construct methods search inside the group.
            construct(trackData, timeline, currentTime).SetGroup(groupTrack);
        }

        /// <summary>
        /// Looks for the object's track by name inside ShowGroup and creates it at root level when
        /// absent. It then adds a clip that carries the object's name, starts at the running time
        /// and lasts a fixed 0.5 s.
        /// </summary>
        private TrackAsset ConstructShow(CutSceneTrack trackData, TimelineAsset timeline, float currentTime)
        {
            Mostrar trackDataToCast = (Mostrar)trackData;

            ShowObjectAffectorTrack showTrack = GetTrack(timeline, "ShowGroup", trackDataToCast.m_nombre) as ShowObjectAffectorTrack;

            if (showTrack == null)
            {
                showTrack = timeline.CreateTrack<ShowObjectAffectorTrack>(null, trackDataToCast.m_nombre);
            }

            // The cast assumes that the track's default clip asset is a ShowClip; any other type
            // throws InvalidCastException here. The builders below that fill clip fields follow
            // the same pattern.
            TimelineClip clip = showTrack.CreateDefaultClip();
            ShowClip derivedClip = (ShowClip)clip.asset;
            derivedClip.m_template.m_name = trackDataToCast.m_nombre;
            clip.start = currentTime;
            clip.duration = 0.5f;

            return showTrack;
        }

        /// <summary>
        /// Follows the same scheme as ConstructShow, using HideGroup and HideClip: one track per
        /// object name, and each clip is 0.5 s long from the running time.
        /// </summary>
        private TrackAsset ConstructHide(CutSceneTrack trackData, TimelineAsset timeline, float currentTime)
        {
            Ocultar trackDataToCast = (Ocultar)trackData;

            HideObjectAffectorTrack hideTrack = GetTrack(timeline, "HideGroup", trackDataToCast.m_nombre) as HideObjectAffectorTrack;

            if (hideTrack == null)
            {
                hideTrack = timeline.CreateTrack<HideObjectAffectorTrack>(null, trackDataToCast.m_nombre);
            }

            TimelineClip clip = hideTrack.CreateDefaultClip();
            HideClip derivedClip = (HideClip)clip.asset;
            derivedClip.m_template.m_name = trackDataToCast.m_nombre;
            clip.start = currentTime;
            clip.duration = 0.5f;

            return hideTrack;
        }

        /// <summary>
        /// Every hide-all step lands on one shared track named "Hide All Track", because the name
        /// does not depend on the step. The clip gets only a start time and a 0.5 s length, with no
        /// fields taken from the step.
        /// </summary>
        private TrackAsset ConstructHideAll(CutSceneTrack trackData, TimelineAsset timeline, float currentTime)
        {
            OcultarTodo trackDataToCast = (OcultarTodo)trackData;

            HideAllTrack hideAllTrack = GetTrack(timeline, "HideAllGroup", "Hide All Track") as HideAllTrack;

            if (hideAllTrack == null)
            {
                hideAllTrack = timeline.CreateTrack<HideAllTrack>(null, "Hide All Track");
            }

            TimelineClip clip = hideAllTrack.CreateDefaultClip();
            clip.start = currentTime;
            clip.duration = 0.5f;

            return hideAllTrack;
        }

        /// <summary>
        /// All sounds share one track named "Sound Player Track", so overlapping sounds become
        /// overlapping clips on that track. The step's duration, loop flag, file name and priority
        /// go into the clip template. The timeline clip itself is always 0.5 s long, whatever
        /// m_duracion holds.
        /// </summary>
        private TrackAsset ConstructPlaySound(CutSceneTrack trackData, TimelineAsset timeline, float currentTime)
        {
            SonidoCutSceneTrack trackDataToCast = (SonidoCutSceneTrack)trackData;

            PlaySoundTrack soundTrack = GetTrack(timeline, "PlaySoundGroup", "Sound Player Track") as PlaySoundTrack;

            if (soundTrack == null)
            {
                soundTrack = timeline.CreateTrack<PlaySoundTrack>(null, "Sound Player Track");
            }

            TimelineClip clip = soundTrack.CreateDefaultClip();
            PlaySoundClip derivedClip = (PlaySoundClip)clip.asset;
            derivedClip.m_template.m_duration = trackDataToCast.m_duracion;
            derivedClip.m_template.m_loop = trackDataToCast.m_loop;
            derivedClip.m_template.m_name = trackDataToCast.m_fichero;
            derivedClip.m_template.m_priority = trackDataToCast.m_prioridad;
            clip.start = currentTime;
            clip.duration = 0.5f;

            return soundTrack;
        }

        /// <summary>
        /// Flip clips copy duration and frequency into the template. Unlike show, hide and sound
        /// clips, the timeline clip length equals the step's duration, so a step with duracion 2
        /// starting at time t covers t to t + 2.
        /// </summary>
        private TrackAsset ConstructFlip(CutSceneTrack trackData, TimelineAsset timeline, float currentTime)
        {
            Voltear trackDataToCast = (Voltear)trackData;

            FlipObjectAffectorTrack flipTrack = GetTrack(timeline, "FlipGroup", trackDataToCast.m_nombre) as FlipObjectAffectorTrack;

            if (flipTrack == null)
            {
                flipTrack = timeline.CreateTrack<FlipObjectAffectorTrack>(null, trackDataToCast.m_nombre);
            }

            TimelineClip clip = flipTrack.CreateDefaultClip();
            FlipClip derivedClip = (FlipClip)clip.asset;
            derivedClip.m_template.m_duration = trackDataToCast.m_duracion;
            derivedClip.m_template.m_frequency = trackDataToCast.m_frecuencia;
            derivedClip.m_template.m_name = trackDataToCast.m_nombre;
            clip.start = currentTime;
            clip.duration = trackDataToCast.m_duracion;

            return flipTrack;
        }

        /// <summary>
        /// The depth value and object name go into the template, and the clip length is a fixed 0.5
        /// s.
        /// </summary>
        private TrackAsset ConstructSetDepth(CutSceneTrack trackData, TimelineAsset timeline, float currentTime)
        {
            MoverZ trackDataToCast = (MoverZ)trackData;

            SetDepthObjectAffectorTrack setDepthTrack = GetTrack(timeline, "SetDepthGroup", trackDataToCast.m_nombre) as SetDepthObjectAffectorTrack;

            if (setDepthTrack == null)
            {
                setDepthTrack = timeline.CreateTrack<SetDepthObjectAffectorTrack>(null, trackDataToCast.m_nombre);
            }

            TimelineClip clip = setDepthTrack.CreateDefaultClip();
            SetDepthClip derivedClip = (SetDepthClip)clip.asset;
            derivedClip.m_template.m_depth = trackDataToCast.m_profundidad;
            derivedClip.m_template.m_name = trackDataToCast.m_nombre;
            clip.start = currentTime;
            clip.duration = 0.5f;

            return setDepthTrack;
        }

        /// <summary>
        /// Amplitude, frequency, offset and duration are copied as given, and the clip spans the
        /// step's duration from the running time.
        /// </summary>
        private TrackAsset ConstructWaveMove(CutSceneTrack trackData, TimelineAsset timeline, float currentTime)
        {
            Onda trackDataToCast = (Onda)trackData;

            WaveMoveObjectAffectorTrack waveMoveTrack = GetTrack(timeline, "WaveMoveGroup", trackDataToCast.m_nombre) as WaveMoveObjectAffectorTrack;

            if (waveMoveTrack == null)
            {
                waveMoveTrack = timeline.CreateTrack<WaveMoveObjectAffectorTrack>(null, trackDataToCast.m_nombre);
            }

            TimelineClip clip = waveMoveTrack.CreateDefaultClip();
            WaveMoveClip derivedClip = (WaveMoveClip)clip.asset;
            derivedClip.m_template.m_duration = trackDataToCast.m_duracion;
            derivedClip.m_template.m_amplitude = trackDataToCast.m_amplitud;
            derivedClip.m_template.m_frequency = trackDataToCast.m_frecuencia;
            derivedClip.m_template.m_offset = trackDataToCast.m_offset;
            derivedClip.m_template.m_name = trackDataToCast.m_nombre;
            clip.start = currentTime;
            clip.duration = trackDataToCast.m_duracion;

            return waveMoveTrack;
        }

        /// <summary>
        /// No clip duration is set here, so the move clip keeps the length CreateDefaultClip gave
        /// it. m_final, the relative flag and the velocity travel in the template.
        /// </summary>
        private TrackAsset ConstructMove(CutSceneTrack trackData, TimelineAsset timeline, float currentTime)
        {
            Mover trackDataToCast = (Mover)trackData;

            MoveObjectAffectorTrack moveTrack = GetTrack(timeline, "MoveGroup", trackDataToCast.m_nombre) as MoveObjectAffectorTrack;

            if (moveTrack == null)
            {
                moveTrack = timeline.CreateTrack<MoveObjectAffectorTrack>(null, trackDataToCast.m_nombre);
            }

            TimelineClip clip = moveTrack.CreateDefaultClip();
            MoveClip derivedClip = (MoveClip)clip.asset;
            derivedClip.m_template.m_final = trackDataToCast.m_final;
            derivedClip.m_template.m_relative = trackDataToCast.m_relativo;
            derivedClip.m_template.m_velocity = trackDataToCast.m_velocidad;
            derivedClip.m_template.m_name = trackDataToCast.m_nombre;
            clip.start = currentTime;

            return moveTrack;
        }

        /// <summary>
        /// Duration, acceleration and angular velocity go into the template, and the clip spans the
        /// duration.
        /// </summary>
        private TrackAsset ConstructRotate(CutSceneTrack trackData, TimelineAsset timeline, float currentTime)
        {
            Rotar trackDataToCast = (Rotar)trackData;

            RotateObjectAffectorTrack rotateTrack = GetTrack(timeline, "RotateGroup", trackDataToCast.m_nombre) as RotateObjectAffectorTrack;

            if (rotateTrack == null)
            {
                rotateTrack = timeline.CreateTrack<RotateObjectAffectorTrack>(null, trackDataToCast.m_nombre);
            }

            TimelineClip clip = rotateTrack.CreateDefaultClip();
            RotateClip derivedClip = (RotateClip)clip.asset;
            derivedClip.m_template.m_duration = trackDataToCast.m_duracion;
            derivedClip.m_template.m_acceleration = trackDataToCast.m_aceleracion;
            derivedClip.m_template.m_angularVelocity = trackDataToCast.m_velocidadAngular;
            derivedClip.m_template.m_name = trackDataToCast.m_nombre;
            clip.start = currentTime;
            clip.duration = trackDataToCast.m_duracion;

            return rotateTrack;
        }    
        
        /// <summary>
        /// Besides duration and frequency, m_mostrarAlAcabar is passed to the template as
        /// m_showOnEnd, and the clip spans the duration.
        /// </summary>
        private TrackAsset ConstructFlicker(CutSceneTrack trackData, TimelineAsset timeline, float currentTime)
        {
            Parpadear trackDataToCast = (Parpadear)trackData;

            FlickerObjectAffectorTrack flickerTrack = GetTrack(timeline, "FlickerGroup", trackDataToCast.m_nombre) as FlickerObjectAffectorTrack;

            if (flickerTrack == null)
            {
                flickerTrack = timeline.CreateTrack<FlickerObjectAffectorTrack>(null, trackDataToCast.m_nombre);
            }

            TimelineClip clip = flickerTrack.CreateDefaultClip();
            FlickerClip derivedClip = (FlickerClip)clip.asset;
            derivedClip.m_template.m_duration = trackDataToCast.m_duracion;
            derivedClip.m_template.m_frequency = trackDataToCast.m_frecuencia;
            derivedClip.m_template.m_showOnEnd = trackDataToCast.m_mostrarAlAcabar;
            derivedClip.m_template.m_name = trackDataToCast.m_nombre;
            clip.start = currentTime;
            clip.duration = trackDataToCast.m_duracion;

            return flickerTrack;
        }

        /// <summary>
        /// Copies duration, frequency, seed and a doubled range into the template, and the clip
        /// spans the duration.
        /// </summary>
        private TrackAsset ConstructNoiseMove(CutSceneTrack trackData, TimelineAsset timeline, float currentTime)
        {
            MovimientoRuido trackDataToCast = (MovimientoRuido)trackData;

            NoiseMoveObjectAffectorTrack noiseMoveTrack = GetTrack(timeline, "NoiseMoveGroup", trackDataToCast.m_nombre) as NoiseMoveObjectAffectorTrack;

            if (noiseMoveTrack == null)
            {
                noiseMoveTrack = timeline.CreateTrack<NoiseMoveObjectAffectorTrack>(null, trackDataToCast.m_nombre);
            }

            TimelineClip clip = noiseMoveTrack.CreateDefaultClip();
            NoiseMoveClip derivedClip = (NoiseMoveClip)clip.asset;
            derivedClip.m_template.m_duration = trackDataToCast.m_duracion;
            derivedClip.m_template.m_frequency = trackDataToCast.m_frecuencia;
            // The range limits are stored at twice the step's values, so minimo 0.25 and maximo 1
            // become 0.5 and 2.
            derivedClip.m_template.m_minimum = trackDataToCast.m_minimo * 2f;
            derivedClip.m_template.m_maximum = trackDataToCast.m_maximo * 2f;
            derivedClip.m_template.m_name = trackDataToCast.m_nombre;
            derivedClip.m_template.m_seed = trackDataToCast.m_semilla;
            clip.start = currentTime;
            clip.duration = trackDataToCast.m_duracion;

            return noiseMoveTrack;
        }

        /// <summary>
        /// Fades use no group: GetTrack with an empty group name searches the root tracks for the
        /// single "Fade" track. This builder returns nothing, so it cannot go through
        /// ConstructInGroup and is called directly.
        /// </summary>
        private void ConstructFade(CutSceneTrack trackData, TimelineAsset timeline, float currentTime)
        {
            Fade trackDataToCast = (Fade)trackData;

            FadeTrack fadeTrack = GetTrack(timeline, string.Empty, "Fade") as FadeTrack;

            if(fadeTrack == null)
            {
                fadeTrack = timeline.CreateTrack<FadeTrack>(null, "Fade");
            }

            TimelineClip clip = fadeTrack.CreateDefaultClip();
            FadeClip derivedClip = (FadeClip)clip.asset;
            derivedClip.m_template.m_type = trackDataToCast.m_tipo;
            clip.start = currentTime;

            // A fade with zero or negative duration still gets a clip of 48/960 = 0.05 s, so it
            // always keeps a non-empty span on the timeline.
            if(trackDataToCast.m_duracion <= 0f)
            {
                clip.duration = 48f / 960f;
            }
            else
            {
                clip.duration = trackDataToCast.m_duracion;
            }
        }

        /// <summary>
        /// The initial and final values and the object name go into the template, and the clip
        /// spans the step's duration.
        /// </summary>
        private TrackAsset ConstructFadeWidget(CutSceneTrack trackData, TimelineAsset timeline, float currentTime)
        {
            Fundir trackDataToCast = (Fundir)trackData;

            FadeWidgetObjectAffectorTrack fadeWidgetTrack = GetTrack(timeline, "FadeWidgetGroup", trackDataToCast.m_nombre) as FadeWidgetObjectAffectorTrack;

            if (fadeWidgetTrack == null)
            {
                fadeWidgetTrack = timeline.CreateTrack<FadeWidgetObjectAffectorTrack>(null, trackDataToCast.m_nombre);
            }

            TimelineClip clip = fadeWidgetTrack.CreateDefaultClip();
            FadeWidgetClip derivedClip = (FadeWidgetClip)clip.asset;
            derivedClip.m_template.m_name = trackDataToCast.m_nombre;
            derivedClip.m_template.m_initial = trackDataToCast.m_inicio;
            derivedClip.m_template.m_final = trackDataToCast.m_final;
            clip.start = currentTime;
            clip.duration = trackDataToCast.m_duracion;

            return fadeWidgetTrack;
        }

        /// <summary>
        /// Text, the blocking flag and the object name go into the template. The clip is a fixed
        /// 0.2 s, shorter than the 0.5 s of the other fixed-length clips.
        /// </summary>
        private TrackAsset ConstructSetText(CutSceneTrack trackData, TimelineAsset timeline, float currentTime)
        {
            CambiarTexto trackDataToCast = (CambiarTexto)trackData;

            SetTextTrack setTextTrack = GetTrack(timeline, "SetTextGroup", trackDataToCast.m_nombre) as SetTextTrack;

            if (setTextTrack == null)
            {
                setTextTrack = timeline.CreateTrack<SetTextTrack>(null, trackDataToCast.m_nombre);
            }

            TimelineClip clip = setTextTrack.CreateDefaultClip();
            SetTextClip derivedClip = (SetTextClip)clip.asset;
            derivedClip.m_template.m_name = trackDataToCast.m_nombre;
            derivedClip.m_template.m_blocking = trackDataToCast.m_bloqueante;
            derivedClip.m_template.m_textToShow = trackDataToCast.m_texto;
            clip.start = currentTime;
            clip.duration = 0.2f;

            return setTextTrack;
        }

        /// <summary>
        /// Acceleration, velocity and duration go into the template, and the clip spans the
        /// duration.
        /// </summary>
        private TrackAsset ConstructScale(CutSceneTrack trackData, TimelineAsset timeline, float currentTime)
        {
            Escalar trackDataToCast = (Escalar)trackData;

            ScaleObjectAffectorTrack scaleTrack = GetTrack(timeline, "ScaleGroup", trackDataToCast.m_nombre) as ScaleObjectAffectorTrack;

            if (scaleTrack == null)
            {
                scaleTrack = timeline.CreateTrack<ScaleObjectAffectorTrack>(null, trackDataToCast.m_nombre);
            }

            TimelineClip clip = scaleTrack.CreateDefaultClip();
            ScaleClip derivedClip = (ScaleClip)clip.asset;
            derivedClip.m_template.m_acceleration = trackDataToCast.m_aceleracion;
            derivedClip.m_template.m_velocity = trackDataToCast.m_velocidad;
            derivedClip.m_template.m_name = trackDataToCast.m_nombre;
            derivedClip.m_template.m_duration = trackDataToCast.m_duracion;
            clip.start = currentTime;
            clip.duration = trackDataToCast.m_duracion;

            return scaleTrack;
        }

        /// <summary>
        /// Returns the first root track whose name equals the group name, or null when there is
        /// none. If that root track is not a GroupTrack, the cast yields null and ConstructInGroup
        /// then creates a second root track with the same name.
        /// </summary>
        private GroupTrack GetGroupTrack(TimelineAsset timeline, string groupName)
        {
            TrackAsset[] trackAssets = timeline.GetRootTracks().ToArray();

            for (int i = 0; i < trackAssets.Length; i++)
            {
                // Logs the name of every root track visited, so each lookup can write one console
                // line per root track.
                Debug.Log(trackAssets[i].name);
                if (trackAssets[i].name.Equals(groupName))
                {
                    return trackAssets[i] as GroupTrack;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds a track by exact, case-sensitive name. It searches the root tracks when groupName
        /// is empty, otherwise the direct children of the named group, and returns null when the
        /// group or the track is missing. Because the search is per group, an object named in both
        /// a move step and a rotate step gets one track in MoveGroup and another in RotateGroup.
        /// </summary>
        private TrackAsset GetTrack(TimelineAsset timeline, string groupName, string trackName)
        {
            // groupName must not be null, since Equals is called on it.
            if (!groupName.Equals(string.Empty))
            {
                GroupTrack groupTrack = GetGroupTrack(timeline, groupName);

                if (groupTrack == null)
                    return null;

                // A child with the right name but another track type is still returned. The
                // caller's cast then gives null, so the caller creates a new track.
                foreach (TrackAsset currentTrackAsset in groupTrack.GetChildTracks())
                {
                    if (currentTrackAsset.name.Equals(trackName))
                    {
                        return currentTrackAsset;
                    }
                }
            }
            else
            {
                TrackAsset[] trackAssets = timeline.GetRootTracks().ToArray();

                for (int i = 0; i < trackAssets.Length; i++)
                {
                    if (trackAssets[i].name.Equals(trackName))
                    {
                        return trackAssets[i];
                    }
                }
            }

            return null;
        }
    }
}
