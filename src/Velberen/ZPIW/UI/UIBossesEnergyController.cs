/*
 * Exposes itself through a static Instance set in Initialize, and pauses or resumes the tweens of
 * every screen it holds. Each screen is cast to BossEnergyPanel, so every screen returned by
 * GetAllScreens must be one; for any other type the cast gives null and the call throws.
 */
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using PelvaNix.Scripts;
using System.Collections.Generic;
using UnityEngine;

namespace Velberen.ZPIW.UI
{
    public class UIBossesEnergyController : UIMainController
    {
        public static UIBossesEnergyController Instance;

        #region Inherited methods
        protected override void Initialize()
        {
            base.Initialize();
            // If more than one controller is initialized, the last one overwrites Instance.
            Instance = this;
        }
        #endregion


        public void PausePanels()
        {
            List<AUIScreenController<IScreenProperties>> currentPanels = GetAllScreens();
            for (int i = 0; i < currentPanels.Count; i++)
            {
                (currentPanels[i] as BossEnergyPanel).PauseTweens();
            }
        }

        public void UnpausePanels()
        {
            List<AUIScreenController<IScreenProperties>> currentPanels = GetAllScreens();
            for (int i = 0; i < currentPanels.Count; i++)
            {
                (currentPanels[i] as BossEnergyPanel).UnpauseTweens();
            }
        }
    }
}
