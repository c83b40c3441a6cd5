/*
 * A damageable body zone of the PrincipeEnfadado boss that reports its hits to a shared boss
 * energy panel. AddEnergyToBar must run before the first TakeDamage, because it fetches the panel
 * that TakeDamage writes to. When the zone's energy reaches zero, the zone disables its collider,
 * clears its flash and hands the panel to the boss's OnDie.
 */
using DG.Tweening;
using Velberen.Plugins.Utils;
using PelvaNix;
using Velberen.ZPIW;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Entities.Enemies;
using Velberen.ZPIW.UI;
using UnityEngine;

public class PrincipeEnfadadoCollisionVolume : EnemyCollisionVolume
{
    public PrincipeEnfadado m_principe;
    private BossEnergyPanel m_principeEnergyPanel;
    /// <summary>
    /// Passed to the panel on every hit as its last argument.
    /// </summary>
    public bool m_changesEnergyBar;
    
    public void AddEnergyToBar()
    {
        Debug.Log(name + "." + m_principe.name + " añade " + m_initialEnergy);
        m_principeEnergyPanel = UIBossesEnergyController.Instance.GetScreen("PrincipeEnergyPanel") as BossEnergyPanel;
        // Registers this zone on the panel under its GameObject name, the same key that
        // OnDamageReceived uses later.
        m_principeEnergyPanel.SetEnergyParameters(name, m_zone.m_energy, false);
    }

    public override void TakeDamage(DamageType type, int amount, float pushAmount = 0.0f, int attackerId = 0)
    {
        // A refused hit returns here, so it changes no energy, plays no effect and starts no
        // burning.
        if (!m_enemy.CanRecieveDamage(type, m_zone, amount)) return;

        m_zone.m_energy -= amount;
        m_principeEnergyPanel.OnDamageReceived(name, m_zone.m_energy, amount, m_changesEnergyBar);

        if (m_zone.m_energy <= 0)
        {
            // Disabling the collider keeps a dead zone from taking more hits and calling OnDie
            // again.
            GetComponent<Collider>().enabled = false;

            // Rewinding the blink and zeroing its amount keeps the dead zone from staying frozen
            // mid-flash.
            m_blinkTween.Rewind();
            m_blinkAmount = 0;
            AssignMaterialsCurrentFlash();

            m_principe.OnDie(m_principeEnergyPanel);
        }
        else
        {
            RecieveImpactEffect();

            // The integer Random.Range excludes its upper bound, so three clips give an index from
            // 0 to 2. The length check keeps an empty array from being indexed.
            if (m_enemy.m_data.m_sounds.m_sonidosDeImpacto.Length > 0) AudioManager.Instance.PlayOneShot(this, m_enemy.m_data.m_sounds.m_sonidosDeImpacto[Random.Range(0, m_enemy.m_data.m_sounds.m_sonidosDeImpacto.Length)]);

            if (type == DamageType.Fire && !m_enemy.m_isBurning) m_enemy.TryStartBurning(attackerId);
        }
    }

    protected override void RecieveImpactEffect()
    {
        // While a blink is running, further hits do not restart it.
        if (!m_isBlinking)
        {
            m_isBlinking = true;
            m_blinkTween.Restart();
        }
    }
}
