/*
 * Drives the camera rig through scripted moves on top of CameraMovement. OrientateCamera builds a
 * DOTween sequence that waits, tweens the rig's y and z to an orientation event's position and, on
 * each update, eases the rotation toward the event's target; CheckEvent finds events by name.
 * StartCinematic hands the transform to an Animator clip, and a second sequence then returns the
 * rig to a saved or pending pose. Static mode keeps the rig near a fixed pivot facing a target
 * instead of following players. InitializeCameraOrientation must run before the rest, and every
 * wait honours the shared pause flag.
 */
using System.Collections;
using System.Collections.Generic;
using Velberen.Plugins.Utils;
using PelvaNix;
using DG.Tweening;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    public class CameraOrientation : MonoBehaviour
    {
        public bool m_debug;

        /// <summary>
        /// Element 0 of its list becomes the default orientation.
        /// </summary>
        public CameraOrientationEventHolder m_cameraOrientationEventHolder;

        public BoolReference m_orientationPaused;

        public FloatReference m_defaultRotationDuration;
        public FloatReference m_defaultBlendingInDuration;
        public BoolVariable m_levelEnded;
        public BoolVariable m_isPaused;

        private CameraMovement m_cameraMovement;
        CameraOrientationEvent m_defaultOrientationEvent;

        CameraOrientationEvent m_lastOrientationEvent;
        CameraOrientationEvent m_currentOrientationEvent;

        Coroutine m_currentOrientationProcess;

        Sequence m_reorientatingSequence;
        Sequence m_cinematicEndSequence;

        private Animator m_animator;

        /// <summary>
        /// Object the static camera looks at; when it is null, static mode does nothing.
        /// </summary>
        private Transform m_staticTarget;

        private Quaternion m_originalRotation;
        private Quaternion m_previousRotation;
        private Quaternion m_previousCameraRotation;
        private Quaternion m_currentRotationTarget;

        private Vector3 m_currentOrientationEventPosition;
        private Vector3 m_currentOrientationVelocity;
        private Vector3 m_previousPosition;
        /// <summary>
        /// Main camera local position saved when a cinematic starts; its z is restored by the exit
        /// sequence.
        /// </summary>
        private Vector3 m_previousCameraPosition;

        private Vector3 m_currentStaticPivot;
        private Vector3 m_currentTargetCameraPosition;
        private Vector3 m_currentStaticMovementVelocity;

        /// <summary>
        /// Base pivot for static mode; UpdateStaticMode shifts it 7.5 units left or right depending
        /// on player 1's side.
        /// </summary>
        private static readonly Vector3 m_staticPivot = new Vector3(0, 1.5f, -8.5f);

        private float m_currentDuration;
        private float m_currentLerpTime;
        /// <summary>
        /// Seconds left of the cinematic entry blend, counted down in LateUpdate;
        /// m_cinematicEntryDuration holds its starting value.
        /// </summary>
        private float m_currentCinematicSteep;
        private float m_cinematicEntryDuration;
        /// <summary>
        /// Sine-eased progress of the current rotation, from 0 to 1.
        /// </summary>
        private float m_percentage;

        /// <summary>
        /// These flags tell Pause, Resume and UpdateStaticMode whether a reorientation, a cinematic
        /// or a cinematic exit is under way.
        /// </summary>
        private bool m_isReorientating;
        private bool m_inStaticMode;
        private bool m_canMoveInStaticMode;
        private bool m_isPlayingCinematic;
        private bool m_isCinematicEndSequencing;

        void Awake()
        {
        }

        /// <summary>
        /// During a cinematic entry, the transform is pulled toward the pose saved in
        /// StartCinematic with a weight that falls from about 1 to 0, handing control over to the
        /// animation. Example: entry 1 s and 0.25 s in gives a weight of 0.75. Static mode updates
        /// only when no entry blend is running.
        /// </summary>
        void LateUpdate()
        {
            

            if (m_isPaused.Value)
                return;

            if (m_currentCinematicSteep > 0)
            {
                m_currentCinematicSteep -= Time.deltaTime;

                transform.position = Vector3.Lerp(transform.position, m_previousPosition, m_currentCinematicSteep / m_cinematicEntryDuration);
                transform.rotation = Quaternion.Lerp(transform.rotation, m_previousRotation, m_currentCinematicSteep / m_cinematicEntryDuration);
            }
            else if (m_inStaticMode)
            {
                UpdateStaticMode();
            }
        }

        /// <summary>
        /// Caches CameraMovement and the Animator and makes event 0 both current and last. An empty
        /// event list throws here.
        /// </summary>
        public void InitializeCameraOrientation()
        {
            m_cameraMovement = GetComponent<CameraMovement>();

            m_reorientatingSequence = DOTween.Sequence();
            m_cinematicEndSequence = DOTween.Sequence();

            m_defaultOrientationEvent = m_cameraOrientationEventHolder.m_cameraOrientationevents[0];

            m_currentOrientationEvent = m_defaultOrientationEvent;
            m_lastOrientationEvent = m_defaultOrientationEvent;

            m_animator = GetComponent<Animator>();
            m_animator.applyRootMotion = true;
            m_animator.layersAffectMassCenter = false;
        }

        public void SetDefaultOrientation()
        {
            OrientateCamera(m_defaultOrientationEvent);
        }

        /// <summary>
        /// Entering static mode turns off CameraMovement following, and leaving it turns following
        /// back on. Each call resets the pivot to the base.
        /// </summary>
        public void SetStaticMode(bool state, Transform staticTarget)
        {
            Debug.Log("<color=#8AFFAA>Se modifica el modo estático de la cámara: </color>" + state);

            m_inStaticMode = state;
            m_staticTarget = staticTarget;
            m_currentStaticPivot = m_staticPivot;
            m_cameraMovement.CanCorrectCamera = !state;
        }

        /// <summary>
        /// Orients to the first event whose name matches, unless the level has ended. In that case
        /// no event is applied and the main camera's local position is zeroed on every entry
        /// checked. An unmatched name does nothing.
        /// </summary>
        public void CheckEvent(string generatorName)
        {
            foreach (CameraOrientationEvent orientationEvent in m_cameraOrientationEventHolder.m_cameraOrientationevents)
            {
                if (orientationEvent.m_name == generatorName && !m_levelEnded.Value)
                {
                    OrientateCamera(orientationEvent);
                    return;
                }
                else if (m_levelEnded.Value)
                    Camera.main.transform.localPosition = Vector3.zero;
            }
        }

        /// <summary>
        /// Replaces any running reorientation. The sequence waits m_tiempoEspera, then tweens y and
        /// z to the event position over the transition time, leaving x to CameraMovement, while
        /// LookAtTarget rotates on each update. A zero transition time falls back to
        /// m_defaultRotationDuration.
        /// </summary>
        public void OrientateCamera(CameraOrientationEvent orientationEvent)
        {
            if (m_debug)
                Debug.Log("Comienza a reorientar la camara: " + orientationEvent.m_name + ", espera " + orientationEvent.m_tiempoEspera.Value + ", duracion " + orientationEvent.m_tiempoTransicion.Value);
            
            // Killing without completing skips the old sequence's OnComplete, so m_isReorientating
            // stays true and carries over to the new one.
            if(m_reorientatingSequence != null)
            {
                m_reorientatingSequence.Pause();
                m_reorientatingSequence.Kill(false);
            }

            m_lastOrientationEvent = m_currentOrientationEvent;
            m_currentOrientationEvent = orientationEvent;
            m_currentDuration = orientationEvent.m_tiempoTransicion.Value;
            m_currentOrientationEventPosition = orientationEvent.m_position.Value;

            // Rotation progress restarts so LookAtTarget blends from the current rotation.
            m_currentLerpTime = 0;
            m_percentage = 0;
            
            if (m_currentDuration == 0)
                m_currentDuration = m_defaultRotationDuration;

            m_currentRotationTarget = Quaternion.LookRotation(orientationEvent.m_target.Value - orientationEvent.m_position, Vector3.up);
            m_originalRotation = transform.rotation;

            m_cameraMovement.m_referenceDepth = orientationEvent.m_position.Value.z;

            if (m_debug)
                Debug.Log("Depth: " + m_cameraMovement.m_referenceDepth);


            m_reorientatingSequence = DOTween.Sequence();
            m_reorientatingSequence
                .Insert(0, transform.DOMoveY(orientationEvent.m_position.Value.y, m_currentDuration, false))
                .Insert(0, transform.DOMoveZ(orientationEvent.m_position.Value.z, m_currentDuration, false))
                .PrependInterval(orientationEvent.m_tiempoEspera.Value)
                .OnUpdate(LookAtTarget)
                .OnComplete(ReorientationComplete)
                .Restart();

            m_isReorientating = true;

            // A request made while paused starts its sequence and pauses it at once, so Resume
            // will continue it.
            if (m_isPaused.Value)
                Pause();
        }

        /// <summary>
        /// Snaps position and rotation with no tween, and leaves running sequences and flags as
        /// they are.
        /// </summary>
        public void InstantCameraOrientation(CameraOrientationEvent orientationEvent)
        {
            transform.position = orientationEvent.m_position;
            transform.rotation = Quaternion.LookRotation(orientationEvent.m_target - transform.position, Vector3.up);

            m_cameraMovement.m_referenceDepth = orientationEvent.m_position.Value.z;
        }

        /// <summary>
        /// Pauses, without killing, a running reorientation and any cinematic exit. Then saves the
        /// rig pose and inner camera position that the exit sequence returns to.
        /// </summary>
        public void StartCinematic(AnimationClip clip, float transicionSalida, float transicionEntrada, int clipIndex = 0)
        {
            if (m_reorientatingSequence != null && m_isReorientating)
                m_reorientatingSequence.Pause();

            if (m_cinematicEndSequence != null && m_isCinematicEndSequencing)
            {
                m_isCinematicEndSequencing = false;
                m_cinematicEndSequence.Pause();
            }

            m_previousCameraPosition = Camera.main.transform.localPosition;
            m_previousPosition = transform.position;
            m_previousRotation = transform.rotation;

            if (m_debug)
                Debug.Log("Comienza cinematica: " + transform.position + ", " + transform.rotation + "; transicionEntrada: " + transicionEntrada + ", transicionSalida: " + transicionSalida);

            StartCoroutine(DoCinematic(clip, transicionSalida, transicionEntrada, clipIndex));
        }

        /// <summary>
        /// Freezes the Animator and whichever sequences are active.
        /// </summary>
        public void Pause()
        {
            m_animator.enabled = false;

            if (m_reorientatingSequence != null && m_isReorientating)
            {
                m_reorientatingSequence.Pause();
            }

            if (m_cinematicEndSequence != null && m_isCinematicEndSequencing)
            {
                m_cinematicEndSequence.Pause();
            }
        }

        /// <summary>
        /// A paused reorientation resumes only when no cinematic is playing or exiting; otherwise
        /// it stays paused until UnpauseSequence kills it.
        /// </summary>
        public void Resume()
        {
            m_animator.enabled = true;

            if (m_isReorientating && !m_isCinematicEndSequencing && !m_isPlayingCinematic)
            {
                Debug.Log("Activo reorientingSequence");
                m_reorientatingSequence.Play();
            }

            if (m_isCinematicEndSequencing)
            {
                Debug.Log("Activo cinematicEndSequence");
                m_cinematicEndSequence.Play();
            }
        }

        /// <summary>
        /// Acts only when no reorientation, cinematic or exit is active. The pivot moves 7.5 units
        /// toward player 1's side once player 1 is beyond x ±3. If the flattened direction to the
        /// target is within 45 degrees of world forward, the rig aims at the pivot offset against
        /// that direction by up to 10 units and turns halfway toward the target each frame.
        /// Otherwise it keeps easing toward the last computed position.
        /// </summary>
        private void UpdateStaticMode()
        {
            if (!m_isReorientating && !m_isPlayingCinematic && !m_isCinematicEndSequencing)
            {


                if (m_staticTarget != null)
                {
                    if (m_cameraMovement.m_player1Target.position.x > 3)
                    {
                        m_currentStaticPivot = m_staticPivot + Vector3.right * 7.5f;
                    }
                    else if (m_cameraMovement.m_player1Target.position.x < -3)
                    {
                        m_currentStaticPivot = m_staticPivot + Vector3.left * 7.5f;
                    }
                    else
                    {
                        m_currentStaticPivot = m_staticPivot;
                    }


                    float maxDistance = Mathf.Abs(m_staticTarget.position.x) - 5;

                    if (maxDistance < 0)
                    {
                        maxDistance = 0;
                    }

                    float movementCoeff = 10;

                    Vector3 currentCameraPosition = m_staticTarget.position - transform.position;
                    currentCameraPosition[1] = 0;
                    currentCameraPosition.Normalize();

                    if (Vector3.Angle(Vector3.forward, currentCameraPosition) <= 45)
                    {
                        if (m_debug)
                            Debug.Log("La camara estática se reorienta porque el angulo del objetivo es " + Vector3.Angle(Vector3.forward, currentCameraPosition));
                        // Example: a target 45 degrees to the right gives a normalized x of about
                        // 0.71, so the rig aims about 7.1 units left of the pivot.
                        m_currentTargetCameraPosition = new Vector3(m_currentStaticPivot.x - currentCameraPosition.x * movementCoeff, m_currentStaticPivot.y, m_currentStaticPivot.z);
                        if (m_debug)
                            Debug.Log("La camara estática debe moverse hacia " + m_currentTargetCameraPosition);

                        // SmoothDamp with 0.1 s smoothing time and a cap of 10 units per second.
                        transform.position = Vector3.SmoothDamp(transform.position, m_currentTargetCameraPosition, ref m_currentStaticMovementVelocity, 0.1f, 10f, Time.deltaTime);

                        currentCameraPosition = m_staticTarget.position - transform.position;
                        currentCameraPosition[1] = 0;

                        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(currentCameraPosition.normalized, Vector3.up), 0.5f);
                    }
                    else
                    {
                        transform.position = Vector3.SmoothDamp(transform.position, m_currentTargetCameraPosition, ref m_currentStaticMovementVelocity, 0.1f, 10f, Time.deltaTime);
                    }
                }
            }
            else
            {
                if (m_debug)
                    Debug.Log("No puede actualizarse la camara estática; m_isReorientating: " + m_isReorientating + ", m_isPlayingCinematic: " + m_isPlayingCinematic + ", m_isCinematicEndSequencing: " + m_isCinematicEndSequencing);
            }
        }

        /// <summary>
        /// Called on every sequence update, but acts only after the wait interval and until
        /// m_currentDuration seconds of rotation have passed. After the Map call the value is eased
        /// by sin(p·π/2), so p = 0.5 becomes about 0.71 and the turn slows near its end.
        /// </summary>
        private void LookAtTarget()
        {
            if (m_currentLerpTime < m_currentDuration && m_reorientatingSequence.Elapsed(false) >= m_currentOrientationEvent.m_tiempoEspera.Value)
            {
                transform.rotation = Quaternion.Lerp(m_originalRotation, m_currentRotationTarget, m_percentage);
                m_currentLerpTime += Time.deltaTime;

                m_percentage = m_currentLerpTime.Map(0, m_currentDuration, 0, 1);

                m_percentage = Mathf.Sin(m_percentage * Mathf.PI * 0.5f);
            }
        }

        /// <summary>
        /// The only place that clears m_isReorientating; also reached from UnpauseSequence.
        /// </summary>
        private void ReorientationComplete()
        {
            m_isReorientating = false;

            if (m_debug)
                Debug.Log("Reorientacion terminada; RotationTarget " + m_currentRotationTarget.eulerAngles + ", Rotacion " + transform.rotation.eulerAngles);
        }

        /// <summary>
        /// OnComplete of the cinematic exit: crossfades animator layer 1 to the "Nothing" state
        /// instantly. Then kills any paused reorientation and marks it complete, since the exit
        /// already moved the rig to that reorientation's end pose.
        /// </summary>
        private void UnpauseSequence()
        {
            if (m_debug)
                Debug.Log("Termina transicion en animacion de camara");

            m_animator.CrossFadeInFixedTime("Nothing", 0, 1);
            m_isCinematicEndSequencing = false;

            if (m_reorientatingSequence != null && m_isReorientating)
            {
                m_reorientatingSequence.Kill(false);
                ReorientationComplete();
            }
        }


        /// <summary>
        /// Waits the entry time, then disables root motion and CameraMovement following and fires
        /// the animator trigger. When the entry time is positive it waits again while LateUpdate
        /// runs the entry blend, then waits out the rest of the clip. A negative clipIndex fires
        /// "EndLevel" instead of a clip. Unless the level has ended, control is handed back through
        /// the exit sequence.
        /// </summary>
        IEnumerator DoCinematic(AnimationClip clip, float transicionSalida, float transicionEntrada, int clipIndex)
        {
            yield return WaitForSecondsWithPause(transicionEntrada);

            m_animator.applyRootMotion = false;
            m_isPlayingCinematic = true;
            m_cameraMovement.CanCorrectCamera = false;


            if (clipIndex < 0)
            {
                m_animator.SetTrigger("EndLevel");
            }
            else if (transicionEntrada > 0)
            {
                m_cinematicEntryDuration = transicionEntrada;
                m_currentCinematicSteep = transicionEntrada;

                m_animator.SetInteger("ClipIndex", clipIndex);

                m_animator.SetTrigger("PlayClip");

                yield return WaitForSecondsWithPause(m_currentCinematicSteep);
            }
            else
            {
                m_animator.SetInteger("ClipIndex", clipIndex);
                m_animator.SetTrigger("PlayClip");
            }

            yield return WaitForSecondsWithPause(clip.length - transicionEntrada);

            if (!m_levelEnded.Value)
            {
                if (m_debug)
                    Debug.Log("Comienza transicion en animacion de camara; Transición: " + transicionSalida + "s");

                m_animator.applyRootMotion = true;

                m_cameraMovement.CanCorrectCamera = true;

                // A reorientation interrupted by the cinematic supplies its end pose as the return
                // pose, so the rig does not go back to where it stood before.
                if (m_isReorientating)
                {
                    m_previousPosition = m_currentOrientationEventPosition;
                    m_previousRotation = m_currentRotationTarget;
                }

                // All four tweens start together and last the exit time; Pause and Resume rely on
                // m_isCinematicEndSequencing, which is set just below.
                m_cinematicEndSequence = DOTween.Sequence();
                m_cinematicEndSequence
                    .Insert(0, transform.DOMoveZ(m_previousPosition.z, transicionSalida, false))
                    .Insert(0, transform.DOMoveY(m_previousPosition.y, transicionSalida, false))
                    .Insert(0, transform.DORotateQuaternion(m_previousRotation, transicionSalida))
                    .Insert(0, Camera.main.transform.DOLocalMoveZ(m_previousCameraPosition.z, transicionSalida, false))
                    .OnComplete(UnpauseSequence);

                m_isPlayingCinematic = false;
                m_isCinematicEndSequencing = true;
            }

            yield return null;
        }

        /// <summary>
        /// Yielding the returned Coroutine makes the caller wait until PauseRoutine finishes.
        /// </summary>
        public Coroutine WaitForSecondsWithPause(float time)
        {
            return StartCoroutine(PauseRoutine(time));
        }

        /// <summary>
        /// Counts time only on frames that are not paused, so pausing stretches the wait, and it
        /// ends with an end-of-frame wait. A time of zero or less ends after that single
        /// end-of-frame wait.
        /// </summary>
        public IEnumerator PauseRoutine(float time)
        {
            while (time > 0)
            {
                yield return null;

                if (!m_isPaused.Value)
                    time -= Time.deltaTime;
            }

            yield return new WaitForEndOfFrame();
        }
    }
}
