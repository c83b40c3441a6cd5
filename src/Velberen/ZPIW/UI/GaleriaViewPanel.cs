/*
 * Navigation screen whose input setup and teardown hooks are empty, so it binds no Rewired actions
 * of its own.
 */
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
	public class GaleriaViewPanel : UINavigationScreen
	{
		#region Methods

		protected override void InitInput()
		{
		}

		protected override void DisableInput()
		{
		}
		#endregion
	}
}
