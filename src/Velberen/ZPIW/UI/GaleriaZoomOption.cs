/*
 * Holding the pointer on this option zooms the gallery camera continuously: a press sets m_inUse,
 * Update then calls ZoomIn or ZoomOut every frame, and release stops it.
 */
using Velberen.Plugins.Utils;
using Velberen.ZPIW;
using Velberen.ZPIW.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.UI
{
	public class GaleriaZoomOption : SimpleOption
	{
		#region Fields
		[TitleAttribute("Other", null, TitleAlignments.Left, true, true)]
		[SerializeField]
		private GaleriaDialog m_galeriaDialog;
		/// <summary>
		/// Picks the direction: true calls ZoomIn, false ZoomOut.
		/// </summary>
		public bool m_zoomsIn;
		private bool m_inUse;
		#endregion

		#region Methods
		/// <summary>
		/// Runs every frame, but Zoom does nothing unless the pointer is held.
		/// </summary>
		private void Update()
		{
			this.Zoom();
		}

		private void Zoom()
		{
			if (this.m_inUse)
			{
				if (this.m_zoomsIn)
				{
					this.m_galeriaDialog.ZoomIn();
					return;
				}
				this.m_galeriaDialog.ZoomOut();
			}
		}
		#endregion 

		public override void OnPointerDown(PointerEventData eventData)
		{
			this.m_inUse = true;
			base.OnPointerDown(eventData);
		}

		public override void OnPointerUp(PointerEventData eventData)
		{
			this.m_inUse = false;
			base.OnPointerUp(eventData);
		}
	}
}
