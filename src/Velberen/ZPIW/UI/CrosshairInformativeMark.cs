/*
 * Shows an amber four-arrow marker that spins and pulses on screen to draw attention, either at a
 * fixed screen position or following a world object. The looping arrow sequence is built once from
 * Start and parked, with the arrows hidden, so it relies on Start having run before the first
 * show. Each show activates the object, waits a pause-aware delay, places the marker, shows the
 * arrows and restarts the sequence. It then spins and tracks the target each frame until the
 * duration runs out or the target dies, is deactivated or is destroyed. Finally it pauses the
 * sequence and hides the arrows. The shared m_isPause flag freezes the delay countdown, the
 * elapsed-time count and the spin alike.
 */
using System.Collections;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Entities;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    /*
        Crosshair Informativa --> Marca ambar bailarina para llamar la atención en tutoriales u otro metodo que lo amerite
     */
    public class CrosshairInformativeMark : MonoBehaviour
    {
        /*------------------------------------------------------------------------------------
            IMAGENES DE FLECHAS DE LA CROSSHAIR
        ------------------------------------------------------------------------------------*/
        public Image    m_rightArrowImage;
        public Image    m_leftArrowImage;
        public Image    m_upArrowImage;
        public Image    m_downArrowImage;
        /*------------------------------------------------------------------------------------
            VALORES DE LA SECUENCIA DE ANIMACION DE LAS FLECHAS DE LA CROSSHAIR
        ------------------------------------------------------------------------------------*/
        public FloatReference    m_arrowMovementDuration;
        /// <summary>
        /// Used both as the length of the two waits in the sequence and to compute when its second
        /// step starts.
        /// </summary>
        public FloatReference    m_arrowMovementDelay;

        /// <summary>
        /// While this is true, neither the appear delay nor the display time advances, and the
        /// marker neither rotates nor follows its target.
        /// </summary>
        public BoolVariable      m_isPause;
        /*------------------------------------------------------------------------------------
            Secuencia y tweens de cada flecha de la marca.
        ------------------------------------------------------------------------------------*/
        private Sequence    m_arrowSequence;
        private Tween       m_rightArrowTween;
        private Tween       m_leftArrowTween;
        private Tween       m_upArrowTween;
        private Tween       m_downArrowTween;
        /*------------------------------------------------------------------------------------
            RECT TRANSFORM PARA MOVER LA CROSSHAIR
        ------------------------------------------------------------------------------------*/
        private RectTransform m_rectTransform;

        // variables para escalar la crosshair en base a la resolución
        private const float WidthReference  = 1280;
        /// <summary>
        /// Only the height is used: offsets are scaled by Screen.height / 720, so on a
        /// 1080-pixel-tall screen an offset of (0,120,0) becomes (0,180,0).
        /// </summary>
        private const float HeightReference = 720;

        void Start()
        {
            InitializeCrosshairInformativeMark();
        }


        /*
            Inicia la Crosshair y la dej alista para ser espacificada en un Objeto NPC o Estructura que necesite del llamado
            visual.
        */
        public void InitializeCrosshairInformativeMark()
        {
            // variables para escalar la crosshair en base a la resolución
            float verticalRelation  = Screen.height / HeightReference;
            // Caches the RectTransform and builds the arrow sequence; it must run before any show,
            // because the coroutine moves m_rectTransform and restarts m_arrowSequence.
            m_rectTransform         = GetComponent<RectTransform>();
            // insertamos la secuencia de animación de cada flecha animada de la marca
            m_arrowSequence         = DOTween.Sequence();
            m_arrowSequence.PrependInterval(m_arrowMovementDelay.Value);
            // Prepend moves the earlier interval after this tween, and the Joins below start the
            // other three arrows at the same time; the second PrependInterval then shifts
            // everything by one delay.
            m_arrowSequence.Prepend(m_rightArrowImage.rectTransform.DOAnchorPosX(40, m_arrowMovementDuration.Value).SetEase(Ease.InOutQuint));
            m_arrowSequence.Join(m_leftArrowImage.rectTransform.DOAnchorPosX(-40, m_arrowMovementDuration.Value).SetEase(Ease.InOutQuint));
            m_arrowSequence.Join(m_upArrowImage.rectTransform.DOAnchorPosY(40, m_arrowMovementDuration.Value).SetEase(Ease.InOutQuint));
            m_arrowSequence.Join(m_downArrowImage.rectTransform.DOAnchorPosY(-40, m_arrowMovementDuration.Value).SetEase(Ease.InOutQuint));
            m_arrowSequence.PrependInterval(m_arrowMovementDelay.Value);
            // With delay d and duration t the timeline is: wait d, arrows move to ±40 over t, wait
            // d, arrows move to ±80 over t, so this step starts at 2d+t. With d=0.2 and t=0.5 the
            // moves run 0.2–0.7 and 0.9–1.4 seconds.
            m_arrowSequence.Insert( m_arrowMovementDelay.Value*2f+m_arrowMovementDuration.Value, m_rightArrowImage.rectTransform.DOAnchorPosX(80, m_arrowMovementDuration.Value).SetEase(Ease.InOutQuint));
            m_arrowSequence.Join(m_leftArrowImage.rectTransform.DOAnchorPosX(-80, m_arrowMovementDuration.Value).SetEase(Ease.InOutQuint));
            m_arrowSequence.Join(m_upArrowImage.rectTransform.DOAnchorPosY(80, m_arrowMovementDuration.Value).SetEase(Ease.InOutQuint));
            m_arrowSequence.Join(m_downArrowImage.rectTransform.DOAnchorPosY(-80, m_arrowMovementDuration.Value).SetEase(Ease.InOutQuint));

            // Endless loops with auto-kill off keep the sequence alive after Pause, so every later
            // show can Restart the same sequence. Rewind sends it back to its start and pauses it
            // until it is needed.
            m_arrowSequence.SetLoops(-1).SetAutoKill(false);
            m_arrowSequence.Rewind();
            // desactivamos las flechas mientras no se esten usando
            m_rightArrowImage.gameObject.SetActive(false);
            m_leftArrowImage.gameObject.SetActive(false);
            m_upArrowImage.gameObject.SetActive(false);
            m_downArrowImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Inspector test button: it follows a scene object found by name if present, otherwise it
        /// uses no entity and places the marker at the scaled offset. It appears after 0.5 s, lasts
        /// 10 s and turns at 60 degrees per second.
        /// </summary>
        [Button("Crosshair de prueba Zombi", ButtonSizes.Medium)]
        public void EnemyTest()
        {
            Transform testTransform = null;
            if(GameObject.Find("01_piruleta(Clone)")!=null)
            {
                testTransform = GameObject.Find("01_piruleta(Clone)").transform;
            }
            
            ShowCrosshairInformativeMark( new Vector3(0,120,0),testTransform,0.5f,10f,60);
        }

        /*
            Activa la marca.
        */
        public void ShowCrosshairInformativeMark( Vector3 offsetPosition, Transform entityToFollow, float timeToAppear, float duration, float rotationSpeed, bool waitToObjectInactive = false)
        {
            // The object must be active before StartCoroutine can run on it, and the rotation is
            // reset so a previous spin does not carry over.
            gameObject.SetActive(true);
            m_rectTransform.rotation = Quaternion.identity;
            StartCoroutine(StartCrosshairMovement( offsetPosition,  entityToFollow,  timeToAppear,  duration, rotationSpeed, waitToObjectInactive));
        }

        /*
            Coloca la marca y la valida si debe seguir a un objeto que pueda morir o no.

            offsetPosition:      Es la posición relativa a la marca.
        */
        private IEnumerator StartCrosshairMovement( Vector3 offsetPosition, Transform entityToFollow, float timeToAppear, float duration ,float rotationSpeed, bool waitToObjectInactive)
        {
            // Yielding the returned Coroutine holds this routine until PauseRoutine has counted
            // down the appear time, excluding paused frames.
            yield return WaitForSecondsWithPause(timeToAppear);

            float vertical = Screen.height / HeightReference;
            bool hasEntity = false;

            // Offsets use the same height ratio as the reference layout, both for the entity case
            // and the fixed-position case.
            offsetPosition*=vertical;
            Vector3 currentEntityPosition;
            if(entityToFollow != null)
            {
                hasEntity       = true;
                // WorldToScreenPoint puts depth in z, which is zeroed; a negative y, meaning the
                // target is below the screen, is clamped to 0. The marker then sits at the bottom
                // edge plus the offset.
                currentEntityPosition = Camera.main.WorldToScreenPoint(entityToFollow.position);
                currentEntityPosition[2] = 0;
                if(currentEntityPosition.y < 0)
                {
                    currentEntityPosition[1] = 0;
                }
                m_rectTransform.position = currentEntityPosition + offsetPosition;
            }
            else
            {
                // With no entity, the scaled offset alone becomes the marker position.
                m_rectTransform.position = offsetPosition;
            }
            

            m_rightArrowImage.gameObject.SetActive(true);
            m_leftArrowImage.gameObject.SetActive(true);
            m_upArrowImage.gameObject.SetActive(true);
            m_downArrowImage.gameObject.SetActive(true);

            m_arrowSequence.Restart();

            Debug.Log("Activa la marca crosshair");
            // Counts only unpaused seconds, so the marker's display time excludes pauses.
            float steep = 0;
            // The loop ends when duration passes, unless waitToObjectInactive keeps it running
            // until a break. With a null entity, only duration can end it, and not at all while
            // that flag stays true.
            while( steep < duration || waitToObjectInactive )
            {
                if(!m_isPause.Value)
                {
                    steep+= Time.deltaTime;
                    // The rotation is rotationSpeed degrees per second around Z, so 60 turns the
                    // marker once every 6 unpaused seconds.
                    m_rectTransform.Rotate(0f,0f, rotationSpeed *  Time.deltaTime);
                    if(hasEntity)
                    {
                        // Unity's overloaded null test also matches destroyed objects, so a
                        // destroyed target ends the loop here.
                        if(entityToFollow != null)
                        {
                            if(entityToFollow.gameObject.activeSelf)
                            {
                                // Three death tests are made in order, on EnemyCollisionVolume's
                                // enemy, on Enemy, and on DestructibleElement energy at or below
                                // 0. Any one of them ends the display.
                                if(entityToFollow.GetComponent<EnemyCollisionVolume>()!=null)
                                {
                                    if(entityToFollow.GetComponent<EnemyCollisionVolume>().m_enemy.m_isDead)
                                    {
                                        waitToObjectInactive = false;
                                        break;
                                    }
                                }
                                if(entityToFollow.GetComponent<Enemy>()!=null)
                                {
                                    if(entityToFollow.GetComponent<Enemy>().m_isDead)
                                    {
                                        waitToObjectInactive = false;
                                        break;
                                    }
                                }
                                if(entityToFollow.GetComponent<DestructibleElement>()!=null)
                                {
                                    if(entityToFollow.GetComponent<DestructibleElement>().m_parameters.m_energia <= 0 )
                                    {
                                        waitToObjectInactive = false;
                                        break;
                                    }
                                }
                                // The position is recomputed every unpaused frame, with the same
                                // depth zeroing and bottom-edge clamp used at placement.
                                currentEntityPosition = Camera.main.WorldToScreenPoint(entityToFollow.position);

                                currentEntityPosition[2] = 0;
                                if(currentEntityPosition.y < 0)
                                {
                                    currentEntityPosition[1] = 0;
                                }
                                m_rectTransform.position = currentEntityPosition + offsetPosition;
                            }
                            else
                            {
                                // An inactive target ends the display straight away.
                                break;
                            }
                        }
                        else
                        {
                            waitToObjectInactive = false;
                            break;
                        }
                    }
                }
                // One iteration per frame; while paused the marker stays where it was.
                yield return null;
            }

            // Pausing rather than killing keeps the sequence for the next Restart; the marker's
            // GameObject is left active with its arrows hidden.
            m_arrowSequence.Pause();
            m_rightArrowImage.gameObject.SetActive(false);
            m_leftArrowImage.gameObject.SetActive(false);
            m_upArrowImage.gameObject.SetActive(false);
            m_downArrowImage.gameObject.SetActive(false);
        }

        // wait time with pause
		public Coroutine WaitForSecondsWithPause(float time)
        {
            // The started coroutine is returned so the caller can yield on it.
            return StartCoroutine(PauseRoutine(time));
        }
        /// <summary>
        /// Counts time down only over unpaused frames, checking after each yield, so 0.5 s at 60
        /// fps needs about 30 unpaused frames. A time of zero or less skips the loop.
        /// </summary>
        public IEnumerator PauseRoutine(float time)
        {
            while(time > 0f) 
            { 
                yield return null; 
                if ( !m_isPause.Value ) 
                {
                    time -= Time.deltaTime;
                }
            }
            // Waits one more end of frame after the countdown before returning.
            yield return new WaitForEndOfFrame();
        }
    }
}
