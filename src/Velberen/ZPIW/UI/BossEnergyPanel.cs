/*
 * Extends the boss energy panel with named alternative vital zones kept in a dictionary. Zones
 * registered as alternative track their own energy. Those whose name contains "cuerpo" also add
 * their maximum to the drawn zone. A hit on an alternative zone is subtracted from that zone,
 * which becomes the drawn zone if its energy is now lower. The base class then redraws without
 * subtracting the hit a second time.
 */
using Velberen.ZPIW.Managers;
using Velberen.Plugins.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace Velberen.ZPIW.UI
{
    public class BossEnergyPanel : BossBaseEnergyPanel
    {
        #region Private Fields
        private bool m_paused;
        private Dictionary<string, VitalZone> m_alternativeVitalZones;
        #endregion
        #region Inherited methods
        public override void Initialize(UIMainController mainController, AUILayerController<IUIScreenController> layerController)
        {
            base.Initialize(mainController, layerController);
            m_alternativeVitalZones = new Dictionary<string, VitalZone>();
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Dictionary.Add throws if an alternative zone with the same name is registered twice.
        /// Non-alternative calls go to the base overload, which adds to the drawn zone's maximum.
        /// </summary>
        public void SetEnergyParameters(string name, int maxEnergy, bool isAlternative = false)
        {
            if (isAlternative)
            {
                VitalZone newVitalZone = new VitalZone {
                    Name = name,
                    MaxEnergy = maxEnergy,
                    CurrentEnergy = maxEnergy
                };
                m_alternativeVitalZones.Add(name, newVitalZone);

                if (name.Contains("cuerpo"))
                {
                    m_vitalZoneDrawn.Name = name;
                    m_vitalZoneDrawn.MaxEnergy += maxEnergy;
                    // Raises current energy by the same amount, so the drawn zone stays full while
                    // body zones are being registered.
                    m_vitalZoneDrawn.CurrentEnergy += maxEnergy;
                }
                return;
            }
            SetEnergyParameters(maxEnergy);

        }

        public override void OnDamageReceived(string zoneName, int zoneCurrentEnergy, int amount,bool changesEnergyBar)
        {
            if (m_alternativeVitalZones.ContainsKey(zoneName))
            {
                // Once a zone has been swapped in, m_vitalZoneDrawn is the same object as the
                // dictionary entry, so later hits to that zone move the bar through the shared
                // reference.
                DetermineCurrentVitalZoneDrawn(zoneName, amount);
                // Passes false so the base class does not subtract the amount from the drawn zone
                // again.
                base.OnDamageReceived(zoneName, zoneCurrentEnergy, amount,false);
                return;
            }
            base.OnDamageReceived(zoneName, zoneCurrentEnergy, amount, changesEnergyBar);
        }
        #endregion

        #region Private Methods
        private void DetermineCurrentVitalZoneDrawn(string zoneName, int amount)
        {
            VitalZone zone = m_alternativeVitalZones[zoneName];
            zone.CurrentEnergy -= amount;
            if (zone.CurrentEnergy < m_vitalZoneDrawn.CurrentEnergy)
            {
                m_vitalZoneDrawn = zone;
            }
        }
        #endregion
    }
}
