/*
 * Drives a thrown egg that flies to a ground point, waits out a timer, and then hatches into an
 * enemy unless it is broken first. Launch sets the target, attaches a pooled trail, prepares a
 * reusable flash tween and starts a coroutine that shakes the egg shortly before hatching.
 * Updating moves the egg each frame, handles landing and counts down the lifetime to the hatch.
 * TakeDamage uses and kills the tweens that Launch creates, so Launch has to run before any hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG;
using DG.Tweening;
using DG.Tweening.Core;
using Sirenix.OdinInspector;
using Velberen.Plugins.Utils;
using Velberen.Plugins.Data;
using PelvaNix;

namespace Velberen.ZPIW.Entities
{
  public class HuevoFaisan : CustomMonoBehaviour, IDamageable
  {
    /// <summary>
    /// Seconds until hatching; Launch adds its extraLifetime to this before the shake delay is
    /// computed from it.
    /// </summary>
    public float m_lifetime = 3f;
    public GameObject m_enemyToSpawnGameObject;
    public GameObject m_particulasTrayecto;
    public GameObject m_particulasAterrizaje;
    public GameObject m_particulasAlAbrirse;
    public GameObject m_particulasMorir;
    /// <summary>
    /// Hits needed to break the egg: with 3, the first two hits only flash it and the third
    /// destroys it.
    /// </summary>
    public int m_energy = 3;
    public BoolReference m_isPause;
    public GameObject m_mesh;
    public AudioData m_sonidoMuerte;
    public AudioData m_sonidoAterrizaje;

    private Vector3 m_target;
    private float m_speed = 20f;
    private bool m_isInMovement = false;
    private Tween m_shakeTween;
    private Tween m_blinkTween;
    protected Material[] m_normalMaterials;
    protected Material[] m_destroyedMaterials;
    private GameObject m_currentTrajectoryParticles;

    protected float m_blinkAmount;
    protected float m_alphaAmount = 0f;
    protected float m_blinkMaxAmount = 1f;
    protected float m_blinkDuration = 0.06f;
    protected int m_blinkLoops = 2;
    protected bool m_isBlinking;

    public void Launch(Vector3 target, float speed, float extraLifetime)
    {
      m_target = target;
      // The target is flattened to ground height so the landing test in Updating, which waits for
      // y to reach 0, is met when the egg arrives.
      m_target.y = 0f;
      m_speed = speed;
      m_isInMovement = true;
      m_lifetime += extraLifetime;

      // Standard gameobject trail particle
      if (m_particulasTrayecto != null)
      {
        m_currentTrajectoryParticles = ObjectPoolingManager.Instance.GetObject(m_particulasTrayecto, true);
        m_currentTrajectoryParticles.transform.position = transform.position;
        m_currentTrajectoryParticles.transform.localScale = Vector3.one;
        m_currentTrajectoryParticles.transform.SetParent(transform);
      }

      // Renderer.materials returns per-renderer instances, so the flash settings below affect only
      // this egg.
      m_normalMaterials = m_mesh.GetComponent<Renderer>().materials;
      for (int i = 0; i < m_normalMaterials.Length; i++)
      {
        m_normalMaterials[i].SetColor("_FlashColor", Color.white);
        m_normalMaterials[i].SetFloat("_FlashAmount", 0f);
      }
      // Ramps m_blinkAmount to 1 in 0.06 s; with two Yoyo loops it goes up then back down, one
      // flash of about 0.12 s, and each update writes the value to _FlashAmount.
      m_blinkTween = DOTween.To(() => m_blinkAmount, (x) => m_blinkAmount = x, m_blinkMaxAmount, m_blinkDuration);
      m_blinkTween.OnUpdate(AssignMaterialsCurrentFlash).SetLoops(m_blinkLoops, LoopType.Yoyo).SetEase(Ease.Linear).OnComplete(StopBlinking);
      // Paused and not auto-killed so TakeDamage can Restart the same tween on every hit.
      m_blinkTween.SetAutoKill(false).Pause();

      StartCoroutine(ShakeToWarning());
    }

    protected void AssignMaterialsCurrentFlash()
    {
      for (int i = 0; i < m_normalMaterials.Length; i++)
      {
        m_normalMaterials[i].SetFloat("_FlashAmount", m_blinkAmount);
      }
    }

    protected void StopBlinking()
    {
      m_isBlinking = false;
    }

    public override void Updating ()
    {
      if (m_isInMovement)
      {
        transform.position = Vector3.MoveTowards(transform.position, m_target, m_speed * Time.deltaTime);

        // Landing is detected by height alone; the egg is clamped to y 0 and movement stops, so
        // this branch runs once.
        if (transform.position.y <= 0)
        {
          transform.position = new Vector3 (transform.position.x, 0f, transform.position.z); 
          m_isInMovement = false;
          AudioManager.Instance.Play (this, m_sonidoAterrizaje);

          // Disable trail particles
          if (m_currentTrajectoryParticles != null) 
          {
            // Unparented before disabling so the trail stays at the landing spot instead of going
            // away with the egg when it is destroyed.
            m_currentTrajectoryParticles.transform.SetParent(null);
            ParticleSystemInstance particleInstance = m_currentTrajectoryParticles.GetComponent<ParticleSystemInstance>();
            particleInstance.DisableParticles();
            // Landing particle
            if (m_particulasAterrizaje != null) 
            {
              GameObject particles = ObjectPoolingManager.Instance.GetObject(m_particulasAterrizaje, true);
              particles.transform.position = transform.position;
              particles.transform.localScale = Vector3.one;
            }
          }
        }
      }

      m_lifetime -= Time.deltaTime;
      if (m_lifetime < 0)
      {
        // The shake and blink tweens are not auto-killed, so they must be killed before the object
        // goes away.
        m_shakeTween.Kill();
        m_blinkTween.Kill();
        Instantiate(m_enemyToSpawnGameObject, transform.position, Quaternion.identity);
        Instantiate(m_particulasAlAbrirse, transform.position, Quaternion.identity);
        AudioManager.Instance.Play(this, m_sonidoMuerte);
        Destroy(gameObject);
      }
    }

    private IEnumerator ShakeToWarning()
    {
      // Waits the lifetime minus 0.5 s of unpaused time, so with 3 + 1 extra seconds the shake
      // starts after 3.5 s, half a second before the hatch.
      yield return WaitForSecondsWithPause(m_lifetime - 0.5f);
      m_shakeTween = transform.DOShakePosition(1f, new Vector3(0.2f, 0.1f, 0.1f), 10, 25f, false, true);
      m_shakeTween.SetAutoKill(false).Restart();
    }

    public Coroutine WaitForSecondsWithPause (float time)
    {
      return this.StartCoroutine (PauseRoutine (time));
    }

    public IEnumerator PauseRoutine (float time)
    {
      // Counts down only on frames where m_isPause is false, so pausing stretches the wait.
      while (time > 0)
      {
        yield return null;
        if (!m_isPause.Value)
        {
          time = time - Time.deltaTime;
        }
      }
      yield return new WaitForEndOfFrame();
    }

    public void TakeDamage(DamageType type, int amount, float pushAmount = 0f, int attackerId = 0)
    {
      m_energy--;
      if (m_energy < 1)
      {
        m_blinkTween.Rewind();
        m_blinkTween.Kill();
        // The shake tween only exists once the warning coroutine has fired, so it may still be
        // null here.
        if (m_shakeTween != null)
        {
          m_shakeTween.Kill();
        }
        // A trail still parented during flight is detached so it returns to the pool intact.
        if (m_isInMovement && m_currentTrajectoryParticles != null)
        {
          m_currentTrajectoryParticles.transform.SetParent(null);
          m_currentTrajectoryParticles.GetComponent<ParticleSystemInstance>().DisableParticles();
        }
        //particle
        Instantiate(m_particulasMorir, transform.position, Quaternion.identity);
        AudioManager.Instance.Play (this, m_sonidoMuerte);
        Destroy(gameObject);
      }
      else
      {
        // A surviving hit replays the flash from the start, even if an earlier flash is still
        // running.
        m_blinkTween.Restart();
      }
    }
  }
}
