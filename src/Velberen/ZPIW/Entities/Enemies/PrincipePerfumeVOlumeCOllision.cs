/*
 * A damageable body zone of the PrincipePerfume boss that mirrors its hits on the boss energy
 * panel. AddEnergyToBar, called for every zone through PrincipePerfume.AddEnergyToBar, must run
 * before TakeDamage because it fetches the panel. A hit that leaves the zone with little energy
 * enables the boss's dwarf-ball attack. A hit that empties it disables the zone and calls the
 * boss's OnDie.
 */
using DG.Tweening;
using PelvaNix;
using Velberen.ZPIW;
using Velberen.ZPIW.Entities.Enemies;
using Velberen.ZPIW.UI;
using Velberen.Plugins.Utils;
using UnityEngine;

namespace Velberen.ZPIW.Entities.Enemies {
public class PrincipePerfumeVOlumeCOllision : EnemyCollisionVolume
{
    public PrincipePerfume m_principe;
    private BossEnergyPanel m_principeEnergyPanel;

    public void AddEnergyToBar()
    {
        Debug.Log(name + "." + m_principe.name + " añade " + m_initialEnergy);
        m_principeEnergyPanel = UIBossesEnergyController.Instance.GetScreen("PrincipeEnergyPanel") as BossEnergyPanel;
        // Uses the GameObject name as the panel key, and OnDamageReceived reports under the same
        // key.
        m_principeEnergyPanel.SetEnergyParameters(name, m_zone.m_energy, false);
    }

    public override void TakeDamage(DamageType type, int amount, float pushAmount = 0.0f, int attackerId = 0)
    {
        if (!m_enemy.CanRecieveDamage(type, m_zone, amount)) return;

        m_zone.m_energy -= amount;
        // Always passes true, so every hit on this zone is reported with its last argument set.
        m_principeEnergyPanel.OnDamageReceived(name, m_zone.m_energy, amount, true);

        if (m_zone.m_energy <= 0)
        {
            // Disabling the collider prevents further hits and a second OnDie call after death.
            GetComponent<Collider>().enabled = false;

            m_blinkTween.Rewind();
            m_blinkAmount = 0;
            AssignMaterialsCurrentFlash();

            m_principe.OnDie();
        }
        else
        {
            // With 100 initial energy, the first surviving hit that leaves less than 20 sets the
            // flag. The boss adds the ball attack only at its next lottery reshuffle.
            if(m_zone.m_energy < m_initialEnergy * 0.2f && !m_principe.m_canAttackWithDwarfsBall)
            {
                m_principe.m_canAttackWithDwarfsBall = true;
            }

            RecieveImpactEffect();

            // The integer Random.Range excludes its upper bound, which keeps the index inside the
            // array. The length check prevents indexing an empty array.
            if (m_enemy.m_data.m_sounds.m_sonidosDeImpacto.Length > 0) AudioManager.Instance.PlayOneShot(this, m_enemy.m_data.m_sounds.m_sonidosDeImpacto[Random.Range(0, m_enemy.m_data.m_sounds.m_sonidosDeImpacto.Length)]);

            if (type == DamageType.Fire && !m_enemy.m_isBurning) m_enemy.TryStartBurning(attackerId);
        }
    }

    protected override void RecieveImpactEffect()
    {
        // A hit during a running blink does not restart it.
        if (!m_isBlinking)
        {
            m_isBlinking = true;
            m_blinkTween.Restart();
        }
    }
}
}
