/*
 * Pause-menu main controller that publishes itself through a static Instance, set in Awake after
 * the base controller's Awake has run.
 */
using UnityEngine;
using Velberen.Plugins.Utils;

namespace Velberen.ZPIW.UI
{
    public class UIPauseController : UIMainController
    {
        #region Parameters
        public static UIPauseController Instance;
        #endregion

        #region Logic
        /// <summary>
        /// `new` hides the base Awake, so base.Awake is called explicitly to keep the base setup.
        /// </summary>
        protected new void Awake()
        {
            base.Awake();
            Instance = this;
        }
        #endregion
    }
}
