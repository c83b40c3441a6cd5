using UnityEngine;
using Velberen.Plugins.Utils;
using Velberen.ZPIW;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Managers;
using PelvaNix;
using Velberen.ZPIW.Entities.Enemies;
using Velberen.ZPIW.UI;
using Velberen.Plugins.Data;
using DG.Tweening;

/// <summary>
/// Hit volume for one tower; a dead tower is reported to its queen by m_towerId, which must match
/// the index into her tower list.
/// </summary>
public class ReinaTorreCollisionVolume : EnemyCollisionVolume
{
    /// <summary>
    /// La reina a la que pertenece la torre
    /// </summary>
    public Velberen.ZPIW.Entities.Enemies.ReinaTorres m_reina;
    /// <summary>
    /// Indice de la torre a la que pertenece dentro del vector
    /// </summary>
    public int m_towerId;

    public GameObject m_particulasAlSpawnear;

    public AudioData m_sonidoReventar;

    #region Propiedades
    private BossEnergyPanel m_reinaEnergyPanel;
    #endregion

    #region Métodos
    private void Start()
    {
        this.m_reinaEnergyPanel = UIBossesEnergyController.Instance.GetScreen("ReinaEnergyPanel") as BossEnergyPanel;
    }

    /// <summary>
    /// Runs every time the object is enabled, not just the first time, so each reactivation spawns
    /// fresh particles.
    /// </summary>
    private void OnEnable()
    {
        //No usamos la pool por que estamos en en un prefab que si tiene pool
        Instantiate(m_particulasAlSpawnear, transform.position, Quaternion.identity);
    }

    public override void TakeDamage(DamageType type, int amount, float pushAmount = 0, int attackerId = 0)
    {
        if (!this.m_enemy.CanRecieveDamage(type, this.m_zone, amount))
        {
            return;
        }

        // The queen locks every tower while she attacks, jumps or a tower falls; hits during those
        // windows are ignored with no energy lost.
        if (!m_reina.m_canTowersReceiveDamage)
        {
            return;
        }

        this.m_zone.m_energy -= amount;
        // The bar is the queen's own, sized when her next phase shows it: a tower's hit does not lower it.
        this.m_reinaEnergyPanel.OnDamageReceived(name, this.m_zone.m_energy, amount, false);

        // El enemigo muere
        if (this.m_zone.m_energy <= 0)
        {
            // Disabling the collider first means OnTowerDestroyed is reached only once per tower.
            GetComponent<Collider>().enabled = false;

            this.m_blinkTween.Rewind(true);
            this.m_blinkAmount = 0;
            AssignMaterialsCurrentFlash();


            // The queen stops all her coroutines here and picks what happens next.
            m_reina.OnTowerDestroyed(m_towerId);

            AudioManager.Instance.Play(this, m_sonidoReventar);
        }
        else
        {
            RecieveImpactEffect();

            // Play impact sound
            if (this.m_enemy.m_data.m_sounds.m_sonidosDeImpacto.Length > 0)
            {
                AudioManager.Instance.PlayOneShot(this, this.m_enemy.m_data.m_sounds.m_sonidosDeImpacto[Random.Range(0, this.m_enemy.m_data.m_sounds.m_sonidosDeImpacto.Length)]);
            }  
        }
    }

    /// <summary>
    /// Replaces the base impact effect with a blink restart that only fires when no blink is
    /// running, so repeated hits do not restart it.
    /// </summary>
    protected override void RecieveImpactEffect()
    {
        // Iniciar efecto ELECTRICO si no lo esta haciendo ya
        if (!this.m_isBlinking)
        {
            this.m_isBlinking = true;
            this.m_blinkTween.Restart(true);
        }
    }
    #endregion
}
