/*
 * Handles one hittable body zone of an enemy: damage, hit flash, mesh swap and death fades.
 * TakeDamage subtracts from the zone's shared energy. While energy stays above zero, a hit plays a
 * white flash, a sound, burning and a damage animation. When energy drops below 1, the zone
 * becomes inert, may swap to its burst mesh, and then either kills the enemy or disables attacks
 * that need the zone. InitializeDamageEffects has to run before TakeDamage or EnemyDeathFade,
 * because they use the materials and blink tween it creates. RestartCollisionVolume restores the
 * energy captured in Awake.
 */
namespace Velberen.ZPIW.Entities
{
	using System.Collections;
	using System.Collections.Generic;
	using Velberen.Plugins.Data;
	using Velberen.Plugins.Utils;
	using UnityEngine;
	using DG.Tweening;
	using PelvaNix;
	using Velberen.ZPIW.Data;
	using Sirenix.OdinInspector;
	using Utils;

	/// <summary>
	/// Groups one enemy zone's volume, impact zone and skinned mesh. EnemyHealth reads the impact
	/// zone and mesh from it.
	/// </summary>
	[System.Serializable]
	public class EnemyCollision
	{
		public EnemyCollisionVolume m_volumeCollision;
		public ImpactZoneZombie m_impactZone;
		public SkinnedMeshRenderer m_mesh;
	}

	/// <summary>
	/// The required Collider is disabled when the zone dies and re-enabled by
	/// RestartCollisionVolume.
	/// </summary>
	[RequireComponent(typeof(Collider))]
	public class EnemyCollisionVolume : MonoBehaviour, IDamageable
	{
		public Enemy m_enemy;
		public ImpactZoneZombie m_zone;
		public GameObject m_mesh;
		public GameObject m_meshReventada;
		public GameObject m_particulasAlReventar;
		public AudioData m_specialDeathSound;

		public bool m_particulasInvertidas;
		public bool m_sustituirMeshSiempre;
		/// <summary>
		/// m_isBlinking stops a hit from restarting a blink that is already running. m_blinkAmount
		/// is the value the tween drives into _FlashAmount. m_fadeTweens collects death fades so
		/// Pause and Resume can control them.
		/// </summary>
		protected bool m_isBlinking;
		protected bool m_isDead;
		protected float m_blinkMaxAmount = 1f;
		protected float m_blinkDuration = 0.06f;
		protected int m_blinkLoops = 2;
		protected Sequence m_blinkSequence;
		protected Tween m_blinkTween;
		protected Material[] m_normalMaterials;
		protected Material[] m_destroyedMaterials;
		protected float m_blinkAmount;
		protected float m_alphaAmount;
		protected List<Tween> m_fadeTweens;

		[HideInInspector]
		public int m_initialEnergy;

		protected void Awake()
		{
			// Snapshot of the zone's starting energy. TakeDamage lowers m_zone.m_energy directly,
			// so this is the only way back to the full value.
			this.m_initialEnergy = this.m_zone.m_energy;
		}

		public void InitializeDamageEffects()
		{
			this.m_fadeTweens = new List<Tween>();
			// Renderer.materials gives this renderer its own material instances, so flash and fade
			// changes do not reach other enemies that share the asset.
			this.m_normalMaterials = this.m_mesh.GetComponent<Renderer>().materials;
			for (int i = 0; i < this.m_normalMaterials.Length; i++)
			{
				this.m_normalMaterials[i].SetColor("_FlashColor", Color.white);
				this.m_normalMaterials[i].SetFloat("_FlashAmount", 0f);
			}
			
			if(this.m_meshReventada != null)
			{
				this.m_destroyedMaterials = this.m_meshReventada.GetComponent<Renderer>().materials;
				for (int i = 0; i < m_destroyedMaterials.Length; i++)
				{
					this.m_destroyedMaterials[i].SetColor("_FlashColor", Color.white);
					this.m_destroyedMaterials[i].SetFloat("_FlashAmount", 0f);
				}
			}

			// Tweens m_blinkAmount from its current value up to m_blinkMaxAmount over
			// m_blinkDuration. With the defaults and 2 yoyo loops, it goes 0 to 1 and back to 0 in
			// 0.12 seconds.
			this.m_blinkTween = DOTween.To(() => {
				return m_blinkAmount;
			}, (x) => {
				m_blinkAmount = x;
			}, this.m_blinkMaxAmount, this.m_blinkDuration);



			this.m_blinkTween.OnUpdate(AssignMaterialsCurrentFlash);
			
			this.m_blinkTween.SetLoops(this.m_blinkLoops, LoopType.Yoyo).SetEase(Ease.Linear).OnComplete(new TweenCallback(this.StopBlinking));

			// Auto-kill is off, so Restart and Rewind can reuse this one tween for every hit.
			// Pausing keeps it from flashing the moment it is created.
			this.m_blinkTween.SetAutoKill(false).Pause();
		}

		public virtual void TakeDamage(DamageType type, int amount, float pushAmount = 0f, int attackerId = 0)
		{
			if(!this.m_enemy.CanRecieveDamage(type, this.m_zone, amount) || this.m_isDead) return;

			this.m_zone.m_energy -= amount;

			if(this.m_enemy.m_data.m_weapons.abortaLanzamientoAlRecibirDisparo) this.m_enemy.AbortAttack();

			// Energy of 0 or less means the zone is dead. For example, energy 3 hit for 5 becomes
			// -2.
			if (this.m_zone.m_energy < 1)
			{
				this.m_isDead = true;

				this.GetComponent<Collider>().enabled = false;
				// Resets the flash to zero so a dying zone is not left half white.
				this.m_blinkTween.Rewind(true);
				m_blinkAmount = 0f;
				AssignMaterialsCurrentFlash();

				if(this.m_specialDeathSound != null)
					AudioManager.Instance.PlayOneShot(this.m_enemy, this.m_specialDeathSound, true, transform);

				// Bomb damage keeps the intact mesh unless m_sustituirMeshSiempre forces the swap.
				if(type == DamageType.Normal || type == DamageType.Fire || m_sustituirMeshSiempre)
				{
					SubstituirMesh();
				}

				if (this.m_zone.m_isVital)
				{
					this.KillEnemy(type, attackerId);
				}
				else
				{
					this.CheckDisableAttack();
				}
			}
			else
			{
				this.RecieveImpactEffect();
				if(this.m_enemy.m_data.m_sounds.m_sonidosDeImpacto.Length > 0)
				{
					// The integer Random.Range excludes its upper bound, so any index of the
					// impact sound array can be picked.
					AudioManager.Instance.PlayOneShot(this, this.m_enemy.m_data.m_sounds.m_sonidosDeImpacto[Random.Range(0, this.m_enemy.m_data.m_sounds.m_sonidosDeImpacto.Length)], true, transform);
				}

				if(type == DamageType.Fire && !this.m_enemy.m_isBurning)
					this.m_enemy.TryStartBurning(attackerId);

				if(m_zone.m_reproduceImpactAnimation && !m_enemy.m_isAgarrando && !m_enemy.m_isDead)
				{
					m_enemy.m_animator.SetBool("HeadDamage", m_zone.m_collisionVolume.Contains("cabeza"));

					// IsPlayingDamageAnimation is set true below. While it stays true, further
					// hits do not retrigger a damage animation.
					if(!m_enemy.m_animator.GetBool("IsPlayingDamageAnimation") && m_enemy.m_animator.GetBool("CanPlayDamageAnimations"))
					{
						if (!string.IsNullOrEmpty(m_zone.m_impactAnimationFile))
						{
							this.m_enemy.m_animator.SetTrigger("Damage");
						}
						else
						{
							this.m_enemy.m_animator.SetTrigger("ReceiveShot");
						}

						this.m_enemy.m_animator.SetBool("IsPlayingDamageAnimation", true);

						if(m_enemy.m_debug)
							Debug.Log("<color=#FF857B>" + m_enemy + " reproduce animacion de daño en " + m_zone.m_collisionVolume + "</color>");
					

						if(m_enemy.m_data.m_ia.m_detenerseAlRecibirDanyo)
							StartCoroutine(StopIAWhenRecieveShot());
					}
					
				}
			}
		}

		/// <summary>
		/// Resets the flash, then fades the alpha of whichever meshes are active. A fade-in runs
		/// over the full duration. A fade-out holds for half the duration, then fades over the
		/// other half; with a duration of 2 that is 1 second visible, then 1 second of fading. A
		/// duration of 0 or less sets the alpha at once.
		/// </summary>
		public void EnemyDeathFade(float duration, bool fadeIn = false)
		{
			this.m_blinkTween.Rewind(true);
			m_blinkAmount = 0f;
			AssignMaterialsCurrentFlash();
			if(this.m_mesh.activeSelf)
			{
				for (int i = 0; i < this.m_normalMaterials.Length; i++)
				{
					if(duration > 0f)
					{
						if(fadeIn)
							this.m_fadeTweens.Add(this.m_normalMaterials[i].DOFade(1f, duration).SetEase(Ease.InOutSine).SetAutoKill(true));
						else
							this.m_fadeTweens.Add(this.m_normalMaterials[i].DOFade(0f, duration*0.5f).SetEase(Ease.InOutSine).SetDelay(duration*0.5f).SetAutoKill(true));
					}
					else
					{
						if(fadeIn)
						{
							Color newColor = this.m_normalMaterials[i].color;
							newColor.a = 1f;
							this.m_normalMaterials[i].color = newColor;
						}
						else
						{
							Color newColor = this.m_normalMaterials[i].color;
							newColor.a = 0f;
							this.m_normalMaterials[i].color = newColor;
						}
					}
				}
			}
			// m_destroyedMaterials exists only when m_meshReventada was assigned before
			// InitializeDamageEffects ran.
			if(this.m_meshReventada != null && this.m_meshReventada.activeSelf)
			{
				for (int i = 0; i < this.m_destroyedMaterials.Length; i++)
				{
					if(duration > 0f)
					{
						if(fadeIn)
							this.m_fadeTweens.Add(this.m_destroyedMaterials[i].DOFade(1f, duration).SetEase(Ease.InOutSine).SetAutoKill(true));
						else
							this.m_fadeTweens.Add(this.m_destroyedMaterials[i].DOFade(0f, duration*0.5f).SetEase(Ease.InOutSine).SetDelay(duration*0.5f).SetAutoKill(true));
					}
					else
					{
						if(fadeIn)
						{
							Color newColor = this.m_destroyedMaterials[i].color;
							newColor.a = 1f;
							this.m_destroyedMaterials[i].color = newColor;
						}
						else
						{
							Color newColor = this.m_destroyedMaterials[i].color;
							newColor.a = 0f;
							this.m_destroyedMaterials[i].color = newColor;
						}
					}
				}
			}
		}
		
		public void RestartCollisionVolume()
		{
			this.m_zone.m_energy = this.m_initialEnergy;
			this.m_isDead = false;
			this.GetComponent<Collider>().enabled = true;
		}

		/// <summary>
		/// Affects only the death fade tweens, not the blink tween.
		/// </summary>
		public void Pause()
		{
			foreach (Tween tween in this.m_fadeTweens)
			{
				tween.Pause();
			}
		}

		public void Resume()
		{
			foreach (Tween tween in this.m_fadeTweens)
			{
				tween.Play();
			}
		}

		/// <summary>
		/// Compares each zone the weapon needs against this zone's mesh. A match turns attacking
		/// off and aborts any attack already in progress.
		/// </summary>
		protected void CheckDisableAttack()
		{
			for (int i = 0; i < this.m_enemy.m_data.m_weapons.m_zonasDeImpactoNecesariasParaDisparar.Length; i++)
			{
				if(this.m_enemy.m_data.m_weapons.m_zonasDeImpactoNecesariasParaDisparar[i].Equals(this.m_zone.m_mesh))
				{
					if(m_enemy.m_debug)
						Debug.Log("Se deshabilita el ataque de " + this.m_enemy.name);

					this.m_enemy.m_canAttack = false;
					this.m_enemy.AbortAttack();
				}
			}
		}

		/// <summary>
		/// Turns the AI off, lets one frame pass after the damage trigger, then waits for the
		/// length of the animator's current layer 0 state. That wait uses the enemy's pause-aware
		/// timer. The AI is switched back on afterwards.
		/// </summary>
		protected IEnumerator StopIAWhenRecieveShot()
		{
			if(m_enemy.m_debug)
				Debug.Log("<color=#FF857B>" + m_enemy + " se detiene al recibir daño</color>");

			this.m_enemy.m_isAiActive = false;
			yield return null;
			yield return this.m_enemy.WaitForSecondsWithPause(this.m_enemy.m_animator.GetCurrentAnimatorStateInfo(0).length);
			this.m_enemy.m_isAiActive = true;
		}

		/// <summary>
		/// Picks the death animation from the damage type. Any type without a case here starts no
		/// death.
		/// </summary>
		protected virtual void KillEnemy(DamageType type, int attackerId = 0)
		{
			switch (type)
			{
				case DamageType.BombFrontal:
					this.m_enemy.BeginDie("DieExplosionFront", attackerId, true);
				break;

				case DamageType.BombRear:
					this.m_enemy.BeginDie("DieExplosionRear", attackerId, true);
				break;

				case DamageType.Fire:
				case DamageType.Normal:
					if(!string.IsNullOrEmpty(m_zone.m_brokeImpactAnimationFile))
					{
						// A broken-zone animation counts as a body death if the volume's name or
						// the animation file's name contains "cuerpo". Otherwise it plays as a
						// head death.
						if(this.m_zone.m_collisionVolume.Contains("cuerpo") || this.m_zone.m_brokeImpactAnimationFile.Contains("cuerpo"))
						{
							this.m_enemy.BeginDie("BodyDie", attackerId);
						}
						else
						{
							this.m_enemy.BeginDie("HeadDie",attackerId);
						}
					}
					else
					{
						this.m_enemy.BeginDie("Die", attackerId);
					}
					break;
			}
		}
		
		/// <summary>
		/// Hides the intact mesh, shows the burst mesh if there is one, and places pooled particles
		/// at this volume. m_particulasInvertidas turns the particles 180 degrees about Y. Looping
		/// is then switched off on the particles.
		/// </summary>
		public void SubstituirMesh()
		{
			m_mesh.SetActive(false);
			if(m_meshReventada != null)
				m_meshReventada.SetActive(true);

			if(m_particulasAlReventar != null)
			{
				GameObject sangre = ObjectPoolingManager.Instance.GetObject(m_particulasAlReventar, true);
				sangre.transform.position = transform.position;

				if(m_particulasInvertidas)
				{
					sangre.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
				}
				else
				{
					sangre.transform.rotation = Quaternion.identity;
				}

				sangre.GetComponent<ParticleSystemInstance>().m_looping = false;
			}
		}

		/// <summary>
		/// The blink restarts only when none is running; StopBlinking, called from the tween's
		/// OnComplete, clears the flag. The shake request happens on every hit.
		/// </summary>
		protected virtual void RecieveImpactEffect()
		{
			if(!this.m_isBlinking)
			{
				this.m_isBlinking = true;
				this.m_blinkTween.Restart(true);
			}
			this.m_enemy.TryShaking();
		}

		protected void StopBlinking()
		{
			this.m_isBlinking = false;
		}

		/// <summary>
		/// Only the intact mesh's materials follow the flash. The burst mesh's materials stay at
		/// the 0 set during initialization.
		/// </summary>
		protected void AssignMaterialsCurrentFlash()
		{
			for (int i = 0; i < this.m_normalMaterials.Length; i++)
			{
				this.m_normalMaterials[i].SetFloat("_FlashAmount", this.m_blinkAmount);
			}
		}
		
		/// <summary>
		/// Inspector button that deals 1 point of Normal damage to this zone.
		/// </summary>
		[ButtonAttribute("DoDamage")]
		public void DoEditorDamage()
		{
			TakeDamage(DamageType.Normal, 1);
		}
	}
}
