using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using PelvaNix;
using Velberen.ZPIW.Managers;
using DG.Tweening;
using Sirenix.OdinInspector;
using System.Collections;
using UnityEngine;

namespace Velberen.ZPIW.Entities {
	/// <summary>
	/// Base pickup: hops to a spot near a player, bobs and spins while enabled, and turns itself
	/// off after a pause-aware lifetime.
	/// </summary>
	public abstract class Item : MonoBehaviour {

		[FoldoutGroup("Base Item")]
		public IntReference m_score;

		[FoldoutGroup("Base Item")]
		public FloatReference m_probabilidadAparicion;

		[FoldoutGroup("Base Item")]
		public FloatReference m_distanceToPlayer;

		[FoldoutGroup("Base Item")]
		public FloatReference m_lifetime;

		[FoldoutGroup("Base Item")]
		public FloatReference m_maxJump;

		[FoldoutGroup("Base Item")]
		public FloatReference m_jumpDuration;

		[FoldoutGroup("Base Item")]
		public FloatVariable m_player1DirectionFactor;

		[FoldoutGroup("Base Item")]
		public FloatVariable m_player2DirectionFactor;

		[FoldoutGroup("Base Item")]
		public Vector3Variable m_nextItemTargetPosition;

		[FoldoutGroup("Base Item")]
		public GameObject m_itemMesh;

		[FoldoutGroup("Base Item")]
		public GameObject m_getItemParticles;

		[FoldoutGroup("Base Item")]
		public GameObject m_dissapearParticles;

		[FoldoutGroup("Base Item")]
		public AudioData m_appearItemAudioData;

		[FoldoutGroup("Base Item")]
		public AudioData m_getItemAudioData;

		[FoldoutGroup("Base Item")]
		public LayerMask m_layerMask;

		[FoldoutGroup("Base Item")]
		public BoolReference m_isPaused;

		private DG.Tweening.Tween m_rotationTween;

		private DG.Tweening.Tween m_movingTween;

		private DG.Tweening.Tween m_jumpingTween;

		private bool m_wasBeingSpawnedBeforePause = false;

		protected Coroutine m_lifetimeCoroutine;

		private float m_directionFactor;

		private const float MaxMargin = 0.5f;
		private const float MaxRayDistance = 6f;
		private const float TargetCorrection = 0.85f;
		private const float StaticAnimationInterval = 1f;
		private const float StaticAnimationHeight = 0.2f;

		/// <summary>
		/// Tweens are built once, paused, and reused on every pooled enable; OnEnable restarts them
		/// and OnDisable rewinds them.
		/// </summary>
		private void Awake() {
			// Animacion estatica
			m_movingTween = m_itemMesh.transform.DOLocalMoveY(StaticAnimationHeight, 1f).SetLoops(-1, DG.Tweening.LoopType.Yoyo).SetEase(DG.Tweening.Ease.InOutQuad).Pause();
			m_rotationTween = transform.DOLocalRotate(new Vector3(0, 360, 0), 2f, DG.Tweening.RotateMode.WorldAxisAdd).SetLoops(-1, DG.Tweening.LoopType.Incremental).SetEase(DG.Tweening.Ease.Linear).Pause();
		}

		private void OnEnable() {
			// Animacion estatica
			m_movingTween.Restart();
			m_rotationTween.Restart();
		}

		private void OnDisable() {
			m_movingTween.Rewind();
			m_rotationTween.Rewind();
		}

		/// <summary>
		/// Places the item on the far side of the player from its direction factor, keeps it within
		/// the scene X bounds, then jumps it there.
		/// </summary>
		public virtual void InstantiateItem(int playerId) {
			//Calculo target de spawn
			//Empiezo creando el vector con la altura ideal, y delante del player
			Vector3 targetPosition = new Vector3(0, 0, LevelManager.Instance.m_playerDistance.Value);
			//Chequeo de que jugador está más atrás para calcular de qué lado es el spawn, y la corrección de posición dependiendo de en que plano (x) esté
			//porque hay algunos planos largos y en "C" que pueden generarme problemas.

			float currentPlayerXPosition;
			float xMin = LevelManager.Instance.m_currentsceneXMin;
			float xMax = LevelManager.Instance.m_currentsceneXMax;

			// Corrijo la posición del player, en caso de estar lejos del centro, puedo pasarme
			// del mundo y spawnear items fuera de cámara.
			if (playerId < 1) {
				currentPlayerXPosition = LevelManager.Instance.m_player1.transform.position.x;
				m_directionFactor = m_player1DirectionFactor.Value;
			} else {
				currentPlayerXPosition = LevelManager.Instance.m_player2.transform.position.x;
				m_directionFactor = m_player2DirectionFactor.Value;
			}

			// A positive factor puts the target behind the player; if it lands past xMin it is
			// pulled back inside by MaxMargin, e.g. xMin -10, target -11 gives -9.5.
			if (m_directionFactor > 0) {
				targetPosition[0] = currentPlayerXPosition - m_distanceToPlayer.Value;
				if (targetPosition.x < xMin) {
					targetPosition[0] += xMin - targetPosition.x + MaxMargin;
				}
			} else {
				targetPosition[0] = currentPlayerXPosition + m_distanceToPlayer.Value;
				if (targetPosition.x > xMax) {
					targetPosition[0] -= targetPosition.x - xMax + MaxMargin;
				}
			}

			//Corrección de posición de spawn en caso de estar yendo hacia el borde de la plataforma,
			//para evitar que aparezda fuera de la plataforma y se pierda
			targetPosition = CorrectTargetPosition(targetPosition);

			//Animacion Jump y Pulsate
			m_jumpingTween = transform.DOJump(targetPosition, m_maxJump.Value, 1, m_jumpDuration.Value).SetEase(DG.Tweening.Ease.Linear).OnComplete(StartLifeCountdown);

			//Musiquita
			if (m_appearItemAudioData != null) {
				AudioManager.Instance.Play(this, m_appearItemAudioData);
			}
		}

		public void Pause() {
			if (m_movingTween.IsActive()) {
				m_movingTween.Pause();
			}

			if (m_rotationTween.IsActive()) {
				m_rotationTween.Pause();
			}

			// Only a jump that is actually playing is marked, so Resume does not start one that
			// has finished.
			if (m_jumpingTween.IsActive() && m_jumpingTween.IsPlaying()) {
				m_jumpingTween.Pause();
				m_wasBeingSpawnedBeforePause = true;
			}
		}

		public void Resume() {
			if (m_movingTween.IsActive()) {
				m_movingTween.Play();
			}

			if (m_rotationTween.IsActive()) {
				m_rotationTween.Play();
			}

			// The flag is never cleared here, so a later Resume still replays an active jump.
			if (m_wasBeingSpawnedBeforePause && m_jumpingTween.IsActive()) {
				m_jumpingTween.Play();
			}
		}

		/// <summary>
		/// Steps along the direction factor while the downward ray hits the mask, then keeps the
		/// spot away from the last item's target.
		/// </summary>
		protected Vector3 CorrectTargetPosition(Vector3 originalTargetPosition) {

			bool foundCorrectedPosition = false;

			Vector3 currentCorrectedPosition = originalTargetPosition;

			// Loops with no step cap; it ends only when a probe finds no hit, and stays stuck if
			// the factor is zero.
			while (!foundCorrectedPosition) {
				// The ray starts 5 units above the target and reaches 6 down, so it probes 1 unit
				// below the target.
				if (Physics.Raycast(currentCorrectedPosition + Vector3.up * (MaxRayDistance - 1), Vector3.down, MaxRayDistance, m_layerMask)) {
					//Desplazo el target para que no falle el raycast de abajo.
					currentCorrectedPosition[0] += TargetCorrection * m_directionFactor;
				} else {
					//En caso de estar saliendo de la plataforma, lo hago volver para dentro:
					if (Mathf.Abs(currentCorrectedPosition.x - m_nextItemTargetPosition.Value.x) <= TargetCorrection) {
						// Within 0.85 of the previous item's X, this shifts once more so two items
						// do not stack.
						currentCorrectedPosition.x += TargetCorrection * m_directionFactor;
					}

					//Una vez corregido, asigno la posición al constant, para que los otros items que están apareciendo lo usen de referencia
					m_nextItemTargetPosition.Value = currentCorrectedPosition;

					//Salgo del while
					return currentCorrectedPosition;
				}
			}

			return currentCorrectedPosition;
		}

		protected void StartLifeCountdown() {
			// The jump can finish after the item was collected and disabled; starting a coroutine
			// then would throw.
			if (gameObject.activeSelf) {
				m_lifetimeCoroutine = StartCoroutine(LifeCountdown());

				//Tutorial actions
				if (GetComponent<TutorialItem>() != null) {
					GetComponent<TutorialItem>().DoTutorialActions();
				}
			}
		}

		protected void OnTriggerEnter(Collider other) {
			if (other.CompareTag("Player")) {
				// Dead players cannot collect items.
				if (!other.GetComponent<PlayerHealthManager>().m_playerIsDead.Value) {
					GetItem(other.gameObject, other.GetComponent<PlayerStateManager>().m_playerNumber.Value);
				}
			}
		}

		protected virtual void GetItem(GameObject player, int playerId) {
			//Musiquita
			AudioManager.Instance.Play(this, m_getItemAudioData);

			// Apago el item.
			gameObject.SetActive(false);
		}

		protected IEnumerator LifeCountdown() {
			// Pause-aware wait: time only counts down while not paused.
			yield return WaitForSecondsWithPause(m_lifetime.Value);

			// Fin del tiempo. Hago desaparecer el objeto.
			//Particulas
			if (m_dissapearParticles != null) {
				GameObject effect = ObjectPoolingManager.Instance.GetObject(m_dissapearParticles);
				effect.transform.position = transform.position;
				effect.transform.rotation = Quaternion.identity;
			}

			if (GetComponent<TutorialItem>() != null) {
				GetComponent<TutorialItem>().DisableTutorialItem();
			}

			// Y lo apago.
			gameObject.SetActive(false);
		}

		public Coroutine WaitForSecondsWithPause(float time) {
			return StartCoroutine(PauseRoutine(time));
		}

		/// <summary>
		/// Subtracts a frame's delta only on unpaused frames, checking after each yield, so a frame
		/// spent paused adds no time.
		/// </summary>
		public IEnumerator PauseRoutine(float time) {
			while (time > 0) {
				yield return null;
				if (!m_isPaused.Value) {
					time -= Time.deltaTime;
				}
			}

			yield return new WaitForEndOfFrame();
		}

	}
}
