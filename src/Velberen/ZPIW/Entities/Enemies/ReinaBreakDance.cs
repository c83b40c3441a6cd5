using System.Collections;
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.Utils;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Velberen.ZPIW.Entities.Enemies
{
    public class ReinaBreakDance : Enemy {
        private enum ReinaBreakState {
            ST_WAITING_TO_START_DANCE,
            ST_GOING_TO_DANCE_POSITION,
            ST_DANCING,
            ST_KICKING_KING,
            ST_WAITING_FOR_KING_TO_APPEAR_ON_TARGET,
            ST_WAITING_FOR_KING_TO_HIT_TARGET,
            ST_WAITING_FOR_KING_TO_RECOVER,
        }

        public AudioData m_scratchSoundFile;
        [InfoBox("musica", InfoMessageType.Info)]
        public AudioData m_musicFile;
        [InfoBox("introMusica", InfoMessageType.Info)]
        public AudioData m_introMusicFile;
        public AudioData m_kickKingSound;
        public AudioData m_kickImpactSoundFile;
        public GameObject m_particulasPatada;
        public GameObject m_particulasTrayectoriaRey;
        public GameObject m_particulasImpactoRey;
        public Vector3 m_posicionReyBailando;
        public Vector3 m_posicionReinaBailando;
        public int m_frameGolpearAlRey;
        public float m_maxDancingAnimationTimeScale;
        public float m_kingGoUpSpeed;
        public float m_kingGoDownSpeed;
        public float m_kingTimeToAppearOnTarget;
        public Vector2 m_rangoDestruccionNivel;
        public GameObject m_kingObject;

        private CameraOrientation m_cameraOrientation;
        private ReyBreak m_king;
        private bool m_canReceiveDamage;
        private ReinaBreakState m_currentReinaState;
        private float m_remainingTimeToStartDancing;
        private float m_remainingTimeToStartKicking;
        private float m_remainingTimeKickKing;
        private float m_remainingTimeToAppearKingOnTarget;
        private float m_remainingTimeToKingRecover;

        public override void Start() {
            base.Start();

            // Le quitamos la altura del mapa para que no se vaya flotando por el aire
            Vector3 temp = transform.position;
            // The spawn height is dropped because all movement happens at y = 0.
            temp.y = 0;
            transform.position = temp;

            // Al empezar pinchamos musica
            AudioManager.Instance.Play(this, m_scratchSoundFile);
            StartCoroutine(PutBackGroundMusic());

            // Hasta que termine el baile no le podemos hacer daño
            m_canReceiveDamage = false;

            // Empezamos a bailar en un segundo
            m_remainingTimeToStartDancing = 1.0f;

            // Instanciamos al rey y lo enviamos a su sitio mientras comienza el baile
            m_king = (Instantiate(m_kingObject, transform.position + Vector3.left * 2, Quaternion.identity)).GetComponent<ReyBreak>();

            // Empezamos el baile
            SetState(ReinaBreakState.ST_WAITING_TO_START_DANCE);
        }

        private IEnumerator PutBackGroundMusic() {
            LevelManager.Instance.ChangeLevelMusic(m_introMusicFile);

            // The loop music starts when the intro clip's length has elapsed, counting only
            // unpaused time.
            yield return WaitForSecondsWithPause(m_introMusicFile.m_clip.length);

            LevelManager.Instance.ChangeLevelMusic(m_musicFile);
        }
			
        // Este metodo solo se ejecuta cuando recibimos un disparo y el rey no está volando
        public void OnShotReceived() {
            // Hits outside the recovery window are ignored and trigger no animation.
            if (m_canReceiveDamage) {
                m_animator.SetTrigger("RecibirImpacto");
            }
        }

        /// <summary>
        /// Each state runs as one coroutine whose last step calls SetState for the next state. Only
        /// one state coroutine is active at a time, and the cycle goes wait, go to position, dance,
        /// kick, rise, fall, recover, then back to position.
        /// </summary>
        private void SetState(ReinaBreakState newState) {
            switch (newState) {
                case ReinaBreakState.ST_WAITING_TO_START_DANCE:
                    StartCoroutine(UpdateWaitingToStartDance());
                    break;
                case ReinaBreakState.ST_GOING_TO_DANCE_POSITION:
                    StartCoroutine(UpdateGoingToDancePosition());
                    break;
                case ReinaBreakState.ST_DANCING:
                    StartCoroutine(UpdateDancing());
                    break;
                case ReinaBreakState.ST_KICKING_KING:
                    StartCoroutine(UpdateKickingKing());
                    break;
                case ReinaBreakState.ST_WAITING_FOR_KING_TO_APPEAR_ON_TARGET:
                    StartCoroutine(UpdateWaitingForKingToAppearOnTarget());
                    break;
                case ReinaBreakState.ST_WAITING_FOR_KING_TO_HIT_TARGET:
                    StartCoroutine(UpdateWaitingForKingToHitTarget());
                    break;
                case ReinaBreakState.ST_WAITING_FOR_KING_TO_RECOVER:
                    StartCoroutine(UpdateWaitingForKingToRecover());
                    break;
            }
        }

        private IEnumerator UpdateWaitingToStartDance() {
            // This fixed pause before she walks to her dance position lets the scratch and intro
            // music play first.
            yield return WaitForSecondsWithPause(1.833f);
            GoToDancePosition();
        }
			
        private IEnumerator UpdateGoingToDancePosition()
        {
            m_king.SendKingToPosition(m_posicionReyBailando);
            m_king.SetTrigger("Bailar");
            yield return StartCoroutine(GoToPosition(m_posicionReinaBailando));
            m_animator.SetTrigger("Bailar");

            // Comprobamos que el rey ya ha acabado de llegar a su posicion
            while (!m_king.m_isOnPosition) {
                yield return null;
            }

            // Ya puede empezar a bailar la reina y cuando termine empieza a patear
            StartDancing();
        }

        private IEnumerator UpdateDancing() {
            while (m_remainingTimeToStartKicking > 0.0f) {
                m_remainingTimeToStartKicking -= Time.deltaTime;
                yield return null;
            }

            KickKing();
        }

        private IEnumerator UpdateKickingKing() {
            // Mira hacia la cámara para dar la patada a la cámara
            m_king.transform.LookAt(m_king.transform.position + new Vector3(0, 0, -1));
            transform.LookAt(transform.position + new Vector3(0, 0, -1));

            // Dependiendo de la duración de la animación del giro debe de durar lo mismo el update
            m_animator.SetTrigger("GirarSuelo");
            m_king.SetTrigger("RecibirPatada");
            m_king.m_isFlying = true;

            // The countdown runs on Time.deltaTime, so it stretches or shrinks with the time
            // scale.
            while (m_remainingTimeKickKing > 0.0f) {
                // Mientras el tiempo lo reducimos
                m_remainingTimeKickKing -= Time.deltaTime;
                yield return null;
            }

            // Lanzamos el rey por los aires y desplegamos particulas
            Instantiate(m_particulasPatada, m_king.transform.position, Quaternion.identity);
            AudioManager.Instance.Play(this, m_kickKingSound);
            SetState(ReinaBreakState.ST_WAITING_FOR_KING_TO_APPEAR_ON_TARGET);
        }

        private IEnumerator UpdateWaitingForKingToAppearOnTarget() {
            bool isDone = false;
            m_remainingTimeToAppearKingOnTarget = m_kingTimeToAppearOnTarget;
            
            while (!isDone) {
               
                Vector3 temp = m_king.transform.position;
                temp.y += m_kingGoUpSpeed * Time.deltaTime;
                m_king.transform.position = temp;
                m_remainingTimeToAppearKingOnTarget -= Time.deltaTime;

                if (m_remainingTimeToAppearKingOnTarget < 0) {
                    isDone = true;
                }

                yield return null;
            }
            // The king is teleported above the player's x and z at height 5. The fall therefore
            // always starts from y = 5, however high the rise took him.
            m_king.transform.position = new Vector3(GetTargetPlayerPosition(true).x, 5, GetTargetPlayerPosition(true).z);
            
            yield return WaitForSecondsWithPause(2.1f);

            SetState(ReinaBreakState.ST_WAITING_FOR_KING_TO_HIT_TARGET);
        }

        private IEnumerator UpdateWaitingForKingToHitTarget() {
            bool hit = false;
			
            m_king.SetTrigger("Caer");

            while (!hit) {
                // Va foco al suelo mientras baja
                Vector3 temp = m_king.transform.position;
                // Only x follows the player during the fall. The z set by the teleport stays
                // fixed.
                temp.x = GetTargetPlayerPosition(true).x;
                temp.y -= m_kingGoDownSpeed * Time.deltaTime;
                m_king.transform.position = temp;

                // Para cuando llege al suelo
                if (temp.y <= 0.0f) {
                    temp.y = 0;
                    m_king.transform.position = temp;
                    hit = true;
                }
                
                // Y miramos hacia la cámara
                m_king.transform.LookAt(transform.position + new Vector3(0, 0, -1));

                yield return null;
            }
            // Hacemos la trayectoria de bajada
            m_king.SetTrigger("Aterrizar");

            // The king counts as landed from here, so OnDie no longer hides him.
            m_king.m_isFlying = false;

            // Y desplegamos particulas
            Instantiate(m_particulasImpactoRey, m_king.transform.position, Quaternion.identity);

            // Jugamos el sonido del impacto
            AudioManager.Instance.Play(m_king, m_kickImpactSoundFile, true, null, m_king.transform.position);

            // The king stays on the ground for this many seconds before heading back, and this is
            // the window for hurting the boss.
            m_remainingTimeToKingRecover = 2.0f;

            SetState(ReinaBreakState.ST_WAITING_FOR_KING_TO_RECOVER);
        }

        private IEnumerator UpdateWaitingForKingToRecover() {
            // Ahora ya puede recibir daño
            m_canReceiveDamage = true;
			
            Debug.Log("entro en el estado de waitingForKingRecover");

            Debug.Log("aqui paro al rey y espero 2 segundos");

            yield return WaitForSecondsWithPause(m_remainingTimeToKingRecover);

            Debug.Log("lo mando al rey a ir a su sitio");

            // Se vuelve a reanudar el baile
            m_king.SendKingToPosition(m_posicionReyBailando);

            // Comprobamos que el rey ya ha acabado de llegar a su posicion
            while (!m_king.m_isOnPosition) {
                yield return null;
            }

            Debug.Log("cuando llega a su sitio empieza la reina a bailar");

            // Ya puede empezar a bailar la reina y cuando termine empieza a patear
            m_canReceiveDamage = false;
            GoToDancePosition();
        }

        private IEnumerator DieState() {
            // The loop track was started through LevelManager, so it is stopped on that same
            // source.
            AudioManager.Instance.Stop(LevelManager.Instance, m_musicFile);
            m_animator.SetBool("IsDead", true);

            if (m_deathParticles != null)
            {
                Instantiate(m_deathParticles, transform.position, Quaternion.identity);
			}
			
            // The death animation and particles get 2 s of unpaused time before the level ends.
            yield return WaitForSecondsWithPause(2.0f);
            EventManager.Instance.EndLevel();
        }

        private IEnumerator GoToPosition(Vector3 target) {
            
            bool isOnPosition = false;

            m_animator.SetBool("Moviendose", true);

            while (!isOnPosition) {
                //Esto se mete aqui para que el movimiento se quede parado y no se entierre la reina dentro del forjado.
                while (m_isPause.Value) 
                {
                    yield return null;
                }

                transform.LookAt(target);
                transform.position = Vector3.MoveTowards(transform.position, target, 5f * Time.deltaTime);

                // At 5 units per second, MoveTowards lands exactly on the target, so the 0.1
                // tolerance only guards against float error.
                if (Vector3.Distance(m_transform.position, target) < 0.1) {
                    isOnPosition = true;
                }

                yield return null;
            }

            m_animator.SetBool("Moviendose", false);
        }

        /* ST_GOING_TO_DANCE_POSITION */
        private void GoToDancePosition() {
            SetState(ReinaBreakState.ST_GOING_TO_DANCE_POSITION);
        }

        private void StartDancing() {
            // Establecemos el tiempo restante para ejecutar la patada
            m_remainingTimeToStartKicking = 3.0f;
            // Miramos hacia el jugador
            transform.LookAt(m_mainPlayerTransform);
            // Bailamos
            m_king.SetTrigger("Bailar");
            // Miramos hacia el jugador
            m_king.transform.LookAt(m_mainPlayerTransform);
            // Actualizamos estado
            SetState(ReinaBreakState.ST_DANCING);
        }

        private void KickKing() {
            // Miramos hacia la camara
            m_king.transform.LookAt(m_king.transform.position + new Vector3(0, 0, -1));

            // Establezco el tiempo que va a tardar en patear la reina
            m_remainingTimeKickKing = m_frameGolpearAlRey / 30f;

            // Actualizo estado para comenzar la animacion de golpear
            SetState(ReinaBreakState.ST_KICKING_KING);
        }

        /* DIE */
        public void OnDie() {
            m_isDead = true;
            // The same 15000 points are added for index 0 and index 1, without any multiplier.
            ScoreManager.Instance.AddScoreWithoutMultiplier(15000, 0);
            ScoreManager.Instance.AddScoreWithoutMultiplier(15000, 1);

            // Once the state coroutines stop, a king in flight would stay wherever he was in the
            // air, so he is hidden instead. A king on the ground stays visible.
            if (m_king.m_isFlying) {
                m_king.gameObject.SetActive(false);
            }

            // Stopping every coroutine ends whichever state coroutine is running, so no pending
            // SetState restarts the dance cycle after death. It also stops PutBackGroundMusic, so
            // the intro can no longer switch to the loop track after the boss dies.
            StopAllCoroutines();
            StartCoroutine(DieState());
        }
    }
}
