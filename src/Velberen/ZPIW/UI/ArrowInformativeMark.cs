using Velberen.Plugins.Utils;
using DG.Tweening;
using Sirenix.OdinInspector;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    /// <summary>
    /// El componente de una flecha informativa que puedes añadir para hacer un ping en la pantalla.
    /// No está habilitado para el multijugador, en un futuro puede adaptarse para ello.
    /// </summary>
    public class ArrowInformativeMark : MonoBehaviour
    {
        // El objeto de la imagen de la flecha informativa.
        public Image m_arrowImage;

        // La duración y la periodicidad del pulso informativo. Al ser variables, no provoca caída de rendimiento.
        public FloatReference m_arrowMovementDuration;
        public FloatReference m_arrowMovementDelay;

        // La variable que señala si el juego está o no pausado.
        public BoolVariable m_isPause;

        // Coordenadas de referencia para escalar los cálculos de la flecha (inicialmente para una resolución de 720p).
        private const float WidthReference = 1280.0f;
        private const float HeightReference = 720.0f;

        // El sequence de la animación de la flecha.
        private Sequence m_arrowSequence;

        // El RectTransform de la imagen de la flecha.
        private RectTransform m_rectTransform;

        void Start()
        {
            // Se inicia la clase.
            InitializeArrowInformativeMark();
        }

        public void InitializeArrowInformativeMark()
        {
            // Se guarda en una variable el RectTransform para poder moverlo.
            m_rectTransform = GetComponent<RectTransform>();

            // Se inicia el sequence de movimiento.
            m_arrowSequence = DOTween.Sequence();

            // The delay is prepended before the rise, and another delay is prepended before that,
            // so one loop runs delay, rise to 10, delay, then the drop to 40. With delay 0.5 and
            // duration 0.5 the second tween starts at 0.5 * 2 + 0.5 = 1.5 s.
            m_arrowSequence.PrependInterval(m_arrowMovementDelay.Value);
            m_arrowSequence.Prepend(m_arrowImage.rectTransform.DOAnchorPosY(10.0f, m_arrowMovementDuration.Value).SetEase(Ease.InOutQuint));
            m_arrowSequence.PrependInterval(m_arrowMovementDelay.Value);
            // Insert uses an absolute time, so this start time has to match the length of the
            // three prepended steps or the two moves overlap or leave a gap.
            m_arrowSequence.Insert(m_arrowMovementDelay.Value * 2.0f + m_arrowMovementDuration.Value, m_arrowImage.rectTransform.DOAnchorPosY(40.0f, m_arrowMovementDuration.Value).SetEase(Ease.InOutQuint));

            // AutoKill is off so the same sequence can be paused and restarted for every ping; -1
            // loops forever until it is paused.
            m_arrowSequence.SetLoops(-1, LoopType.Restart).SetAutoKill(false);

            // Rewind puts the arrow at its first frame so it does not move while it is hidden.
            m_arrowSequence.Rewind(true);

            // Las flechas empiezan ocultas por defecto.
            m_arrowImage.gameObject.SetActive(false);
        }

        [Button("Crosshair de prueba Zombi", ButtonSizes.Medium)]
        public void EnemyTest()
        {
            Transform transformToFollow = null;

            // Looks the object up by its exact instance name; if nothing has that name, the arrow
            // is placed at the bare offset instead.
            if (GameObject.Find("01_piruleta(Clone)") != null)
            {
                transformToFollow = GameObject.Find("01_piruleta(Clone)").transform;
            }

            ShowArrowInformativeMark(new Vector3(0.0f, 120.0f, 0.0f), transformToFollow, 0.5f, 10.0f, false);
        } 

        /// <summary>
        /// En 720p, el personaje es de 320 px de altura, la flecha son 120 px de altura (offset ideal de +120 px en y), la flecha tiene una duración de 0,5 segundos y un desplazamiento total de 30 px arriba y abajo (10 tiempo subiendo, 10 cuando está en reposo arriba, 10 cuando baja).
        /// </summary>
        /// <param name="offsetPosition">Posición relativa en X e Y de la flecha respecto a la entidad.</param>
        /// <param name="entityToFollow">Transform de la entidad a la que sigue la flecha.</param>
        /// <param name="timeToAppear">Tiempo que tarda la flecha en aparecer.</param>
        /// <param name="duration">Duración de la aparición de la flecha.</param>
        /// <param name="waitToObjectInactive">En caso de que sea true, la flecha se mantendrá hasta que el objeto sea inactivo.</param>
        public void ShowArrowInformativeMark(Vector3 offsetPosition, Transform entityToFollow, float timeToAppear, float duration, bool waitToObjectInactive = false)
        {
            // Se activa el componente de la flecha.
            this.gameObject.SetActive(true);

            // Each call starts its own coroutine, so overlapping calls move the same RectTransform
            // and sequence at the same time.
            StartCoroutine(StartArrowMovement(offsetPosition, entityToFollow, timeToAppear, duration, waitToObjectInactive));
        }

        private IEnumerator StartArrowMovement(Vector3 offsetPosition, Transform entityToFollow, float timeToAppear, float duration, bool waitToObjectInactive)
        {
            // Se espera a que se despierte la flecha.
            yield return WaitForSecondsWithPause(timeToAppear);

            // Se guarda una variable para saber en qué resolución está la pantalla respecto a la de referencia y así calcular el scaleado de la posición y el movimiento.
            float screenRelation = Screen.height / HeightReference;
            // This remembers whether a target was given at the start, so the loop can tell a
            // target that was later destroyed from one that never existed.
            bool hasEntity = false;

            // Si la resolución es más pequeña, calcularemos con una proporción menor, y si es mayor, con una proporción mayor.
            offsetPosition = offsetPosition * screenRelation;

            // La última posición de la entidad en caso de que se rechace el objetivo.
            Vector3 currentEntityPosition;

            // Si el target del que la flecha es un hijo no existe, la posición se asignará de forma normal.
            if (entityToFollow != null)
            {
                hasEntity = true;

                // Se calcula y aplica la posición de la flecha.
                currentEntityPosition = Camera.main.WorldToScreenPoint(entityToFollow.position);
                // WorldToScreenPoint puts depth in z; it is zeroed so it does not shift the UI
                // element's position.
                currentEntityPosition[2] = 0.0f;
                // Only the bottom edge is clamped; x and the top edge are not.
                if (currentEntityPosition.y < 0.0f)
                {
                    // En caso de que el jugador esté fuera de la pantalla, la flecha se posicionará con una y 0
                    currentEntityPosition[1] = 0.0f;
                }
                // The offset is scaled by height alone: at 1080p the ratio is 1.5, so a 120 px
                // offset becomes 180 px.
                m_rectTransform.position = currentEntityPosition + offsetPosition;
            }
            else
            {
                // Without a target, the scaled offset is used as an absolute screen position.
                m_rectTransform.position = offsetPosition;
            }

            // Se aparece la imagen de la flecha (ya se ha calculado la posición).
            m_arrowImage.gameObject.SetActive(true);

            // Se activa el movimiento de la flecha.
            m_arrowSequence.Restart(true);

            // Tiempo que reposa la flecha.
            float steep = 0.0f;

            // Mientras no acabe la duración, se mueve la flecha.
            while (steep < duration || waitToObjectInactive == true)
            {
                // While paused, neither the timer nor the following advances, but the tween keeps
                // running.
                if (!m_isPause.Value)
                {
                    // When waitToObjectInactive is true, the loop ignores the duration and only
                    // leaves when the target is deactivated or destroyed.
                    steep += Time.deltaTime;

                    // Si tiene una entidad a la que seguir, la posición de la flecha se cambiará cada frame.
                    if (hasEntity == true) 
                    {
                        if (entityToFollow != null)
                        {
                            if (entityToFollow.gameObject.activeSelf == true)
                            {
                                // Se calcula y aplica la posición de la flecha.
                                currentEntityPosition = Camera.main.WorldToScreenPoint(entityToFollow.position);
                                currentEntityPosition[2] = 0.0f;
                                if (currentEntityPosition.y < 0.0f)
                                {
                                    // En caso de que el jugador esté fuera de la pantalla, la flecha se posicionará con una y 0
                                    currentEntityPosition[1] = 0.0f;
                                }
                                m_rectTransform.position = currentEntityPosition + offsetPosition;
                            }
                            else
                            {
                                // En caso de que la entidad se desactive, no tiene sentido esperar al aviso.
                                waitToObjectInactive = false; 
                                // Leaving the loop still runs the cleanup below, which stops and
                                // hides the arrow.
                                break;
                            }
                        }
                        else
                        {
                            // Si la variable no existe, directamente se pasa a la función de desactivar la flecha.
                            waitToObjectInactive = false;
                            break;
                        }
                        
                    }
                }

                // Waits one frame per pass so the loop runs once a frame instead of blocking the
                // game.
                yield return null;
            }

            // Cuando termina, la flecha se desactiva.
            m_arrowSequence.Pause();
            // Only the image is hidden; the component's own GameObject stays active.
            m_arrowImage.gameObject.SetActive(false);
        }

        public Coroutine WaitForSecondsWithPause(float time)
        {
            return StartCoroutine(PauseRoutine(time));
        }

        public IEnumerator PauseRoutine(float time)
        {
            // Checks the pause flag after each yield, so a paused frame does not count towards the
            // wait.
            while (time > 0)
            {
                yield return null;

                if (!m_isPause.Value)
                {
                    time -= Time.deltaTime;
                }
            }
            // Ends at the end of a frame, so what follows runs after that frame's rendering.
            yield return new WaitForEndOfFrame();
        }
    }
}
