using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.UI;
using Velberen.ZPIW.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
/// <summary>
/// Option on the gallery screen; selecting it turns the character and the camera back to the start.
/// </summary>
public class GaleriaSetToOriginOption :SimpleOption {
	private GaleriaDialog m_galeriaDialog;


	#region Methods
	public override void Initialize(UIMainController mainController, UINavigationScreen navigationScreen, int indexOnNavigationScreen)
	{
		base.Initialize(mainController, navigationScreen, indexOnNavigationScreen);
		// Null when the owning screen is not a GaleriaDialog.
		this.m_galeriaDialog = this.m_navigationScreen as GaleriaDialog;
	}
	#endregion
	
	protected override void DoSelect(int playerId = 0)
	{
		m_galeriaDialog.SetToOrigin();
	}

}

}
