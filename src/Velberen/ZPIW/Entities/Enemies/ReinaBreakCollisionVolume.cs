/*
 * A damageable body zone of the ReinaBreakDance boss that fetches the boss energy panel itself in
 * Start, so no separate registration call is needed before hits arrive. Each accepted hit lowers
 * the zone's energy and is reported to the panel. A surviving hit notifies the boss with
 * OnShotReceived and plays impact feedback. An emptying hit disables the collider and calls the
 * boss's OnDie.
 */
using DG.Tweening;
using Velberen.ZPIW;
using Velberen.ZPIW.Entities.Enemies;
using Velberen.ZPIW.UI;
using Velberen.Plugins.Utils;
using UnityEngine;

namespace Velberen.ZPIW.Entities.Enemies {
public class ReinaBreakCollisionVolume : EnemyCollisionVolume
{
    public ReinaBreakDance m_reina;

    private BossEnergyPanel m_reinaEnergyPanel;

    void Start()
    {
        m_reinaEnergyPanel = UIBossesEnergyController.Instance.GetScreen("ReinaEnergyPanel") as BossEnergyPanel;
    }

    public override void TakeDamage(DamageType type, int amount, float pushAmount = 0.0f, int attackerId = 0)
    {
        // Refused hits return before any energy change or notification.
        if (!m_enemy.CanRecieveDamage(type, m_zone, amount)) return;

        m_zone.m_energy -= amount;
        m_reinaEnergyPanel.OnDamageReceived(name, m_zone.m_energy, amount, true);

        if (m_zone.m_energy <= 0)
        {
            // Without disabling the collider, a dead zone could keep taking hits and call OnDie
            // again.
            GetComponent<Collider>().enabled = false;

            // Resetting the blink keeps the final material out of its flash state.
            m_blinkTween.Rewind();
            m_blinkAmount = 0;
            AssignMaterialsCurrentFlash();

            m_reina.OnDie();
        }
        else
        {
            // Tells the boss about every surviving hit before the impact effects play.
            m_reina.OnShotReceived();

            RecieveImpactEffect();

            if (m_enemy.m_data.m_sounds.m_sonidosDeImpacto.Length > 0) AudioManager.Instance.PlayOneShot(this, m_enemy.m_data.m_sounds.m_sonidosDeImpacto[Random.Range(0, m_enemy.m_data.m_sounds.m_sonidosDeImpacto.Length)]);

           // Burning starts only for fire damage, and only if the enemy is not already burning.
           if (type == DamageType.Fire && !m_enemy.m_isBurning) m_enemy.TryStartBurning(attackerId);
        }
    }

    protected override void RecieveImpactEffect()
    {
        // Hits that arrive while a blink is running do not restart it.
        if (!m_isBlinking)
        {
            m_isBlinking = true;
            m_blinkTween.Restart();
        }
    }
}
}
