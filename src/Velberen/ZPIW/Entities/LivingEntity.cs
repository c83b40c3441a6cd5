/*
 * Base for damageable entities: it tracks health, death, vulnerability and invincibility, and
 * gives hit feedback. TakeDamage subtracts health and calls Die once health drops below 1.
 * Otherwise it plays a random damage clip and runs HitEffect, which starts a horizontal Shake
 * coroutine and a blink tween. The tween animates m_currentBlinkAmount and writes it to
 * _FlashAmount on every material gathered by InitializeMaterials. Subclasses call
 * InitializeLivingEntity to build those materials and the tween before damage arrives.
 */
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using DG.Tweening;
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Velberen.ZPIW.Entities {
	[RequireComponent(typeof(AudioSource))]
	public abstract class LivingEntity : MonoBehaviour, IDamageable {

		[FoldoutGroup("Living Entity")]
		public IntReference m_initialHealth;

		[FoldoutGroup("Living Entity")]
		public FloatReference m_shakeDuration;

		[FoldoutGroup("Living Entity")]
		public FloatReference m_shakeAmount;

		[FoldoutGroup("Living Entity")]
		public FloatReference m_blinkingDuration;

		[FoldoutGroup("Living Entity")]
		public IntReference m_numberOfBlinks;

		[FoldoutGroup("Living Entity")]
		public FloatReference m_timeToDestroy;

		[FoldoutGroup("Living Entity")]
		public AudioData[] m_damageAudioClip;

		[FoldoutGroup("Living Entity")]
		public AudioData m_deathAudioClip;

		[FoldoutGroup("Living Entity")]
		public GameObject m_deathEffect;

		protected float m_currentBlinkAmount = 0f;
		protected float m_blinkMaxAmount = 0.5f;

		protected int m_currentHealth;
		[FoldoutGroup("Living Entity")]
		public bool m_invincible = false;
		protected bool m_isDead = false;
		protected bool m_isShaking = false;
		protected bool m_isBlinking = false;
		[FoldoutGroup("Living Entity")]
		public bool m_vulnerable = true;

		protected DG.Tweening.Tween m_blinkTween;

		protected SkinnedMeshRenderer[] m_renderers;

		protected List<List<Material>> m_originalMaterials;

		public int CurrentHealth { get => m_currentHealth; set => m_currentHealth = value; }
		public bool IsDead { get => m_isDead; set => m_isDead = value; }
		public bool Vulnerable { get => m_vulnerable; set => m_vulnerable = value; }
		public bool Invincible { get => m_invincible; set => m_invincible = value; }

		/// <summary>
		/// Nothing happens while the entity is not vulnerable or is already dead. An invincible
		/// entity loses no health and never dies here, but still gets the sound and hit effect.
		/// E.g. health 3 and amount 3 leave 0, which is below 1, so Die runs and no hit effect
		/// plays.
		/// </summary>
		public virtual void TakeDamage(DamageType type, int amount, float pushAmount = 0f, int attackerId = 0) {
			if (m_vulnerable && !m_isDead) {
				if (!m_invincible) {
					m_currentHealth -= amount;
				}
				if (m_currentHealth < 1 && (!m_invincible)) {
					Die();
					return;
				}

				// An empty array, as the engine serializes one with no clips, plays nothing.
				if (m_damageAudioClip != null && m_damageAudioClip.Length > 0) {
					AudioManager.Instance.Play(this, m_damageAudioClip[Random.Range(0, m_damageAudioClip.Length)]);
				}

				HitEffect();
			}
		}

		/// <summary>
		/// Setting m_isDead first makes TakeDamage ignore hits during the m_timeToDestroy delay
		/// before the object is destroyed.
		/// </summary>
		public virtual void Die() {
			m_isDead = true;

			if (m_deathAudioClip) {
				AudioManager.Instance.Play(this, m_deathAudioClip);
			}
			if (m_deathEffect) {
				Instantiate(m_deathEffect, transform.position, Quaternion.identity);
			}

			Destroy(gameObject, m_timeToDestroy.Value);
		}

		// Inicializo todo lo referente a efectos, En caso de querer reutilizar las
		// mismas entidades este metodo debería ser llamado en el OnEnable.
		protected virtual void InitializeLivingEntity() {
			// Only the flags and effects are reset; health is not.
			m_isDead = false;
			m_vulnerable = true;
			InitializeMaterials();
			InitializeBlinkEffect(m_blinkingDuration.Value);
		}

		// Efecto de flash de los materiales para SkinnedMeshRenderers
		protected virtual void InitializeMaterials() {
			// Renderer.materials gives per-renderer material instances, so flash values set on
			// them change only this entity.
			m_renderers = GetComponentsInChildren<SkinnedMeshRenderer>();

			m_originalMaterials = new List<List<Material>>();
			foreach (SkinnedMeshRenderer renderer in m_renderers) {
				m_originalMaterials.Add(renderer.materials.ToList());
			}

			// configura el color por defecto y resetea a la posición inicial
			for (int i = 0; i < m_originalMaterials.Count; i++) {
				for (int j = 0; j < m_originalMaterials[i].Count; j++) {
					m_originalMaterials[i][j].SetColor("_FlashColor", new Color32(255, 25, 25, 255));
					m_originalMaterials[i][j].SetFloat("_FlashAmount", 0f);
				}
			}
		}

		// Inicializa el efecto de blink usando tweenings (DOTween)
		protected virtual void InitializeBlinkEffect(float duration) {
			// Each loop lasts duration divided by the blink count. E.g. 1 second and 4 blinks give
			// 0.25 s per loop, so with Yoyo the amount goes 0 to 0.5 and back twice. StartBlinking
			// skips a count of 0.
			float interval = duration / m_numberOfBlinks.Value;
			m_blinkTween = DG.Tweening.DOTween.To(() => { return m_currentBlinkAmount; }, x => m_currentBlinkAmount = x, m_blinkMaxAmount, interval);
			// SetAutoKill(false) keeps the tween alive after it completes, so StartBlinking can
			// Restart it on every hit.
			m_blinkTween.OnUpdate(UpdateMaterials).OnComplete(StopBlinking)
			.SetLoops(m_numberOfBlinks.Value, DG.Tweening.LoopType.Yoyo).SetEase(DG.Tweening.Ease.Linear)
			.SetAutoKill(false).Pause();
		}

		// Aplica o desactiva el efecto de shake y flash
		protected virtual void HitEffect() {
			// A shake already in progress is not restarted, and a duration of 0 turns shaking off.
			if (!m_isShaking && m_shakeDuration.Value > 0) {
				StartCoroutine(Shake());
			}

			StartBlinking();
		}

		protected void StartBlinking() {
			if (!m_isBlinking && m_numberOfBlinks.Value > 0) {
				m_isBlinking = true;
				m_blinkTween.Restart();
			}
		}

		/// <summary>
		/// Only the blink is paused; a running Shake coroutine keeps going.
		/// </summary>
		public void PauseDamageEffects() {
			if (m_isBlinking) {
				m_blinkTween.Pause();
			}
		}

		public void ResumeDamageEffects() {
			if (m_isBlinking) {
				m_blinkTween.Play();
			}
		}

		/// <summary>
		/// The tween calls this on completion. Clearing the flag lets the next hit blink again, and
		/// resetting the materials zeroes the flash even when an odd loop count ends at the peak.
		/// </summary>
		protected void StopBlinking() {
			if (m_isBlinking) {
				m_isBlinking = false;
				ResetMaterials();
			}
		}

		protected void UpdateMaterials() {
			for (int i = 0; i < m_originalMaterials.Count; i++) {
				for (int j = 0; j < m_originalMaterials[i].Count; j++) {
					m_originalMaterials[i][j].SetFloat("_FlashAmount", m_currentBlinkAmount);
				}
			}
		}

		protected void ResetMaterials() {
			for (int i = 0; i < m_originalMaterials.Count; i++) {
				for (int j = 0; j < m_originalMaterials[i].Count; j++) {
					m_originalMaterials[i][j].SetFloat("_FlashAmount", 0);
				}
			}
		}

		/// <summary>
		/// Moves the entity along x ten times, m_shakeDuration/10 apart, alternating sides with
		/// shrinking offsets, then restores its starting position. E.g. amount 0.1 gives -1.0,
		/// +0.9, -0.8 … +0.1.
		/// </summary>
		protected virtual IEnumerator Shake() {
			m_isShaking = true;

			WaitForSeconds shakeInterval = new WaitForSeconds(m_shakeDuration.Value / 10);

			Vector3 originalPosition = transform.position;
			float trembleValue = m_shakeAmount.Value * 10f;
			int sign = -1;

			for (int i = 0; i < 10; i++) {
				// Resetting each step keeps the offsets from adding up; any other movement of the
				// entity during the shake is overwritten.
				transform.position = originalPosition;
				float randomTremble = sign * trembleValue;
				transform.position = transform.position + Vector3.right * randomTremble;
				sign *= -1;
				trembleValue -= m_shakeAmount.Value;

				yield return shakeInterval;
			}

			m_isShaking = false;
			transform.position = originalPosition;

			yield return null;
		}
	}
}
