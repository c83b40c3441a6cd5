/*
 * Gallery arrow option that, on pointer release, switches the gallery's character left or right
 * according to m_changesToLeft, passing a default input event. The base pointer-up handling runs
 * after the switch.
 */
using Velberen.Plugins.Utils;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using Rewired;

namespace Velberen.ZPIW.UI
{
    public class GaleriaChangeCharacterOption : SimpleOption
    {
        [TitleAttribute("Other", null, TitleAlignments.Left, true, true)]
        [SerializeField] private GaleriaDialog m_galeriaDialog = null;

        public bool m_changesToLeft = false;

        /// <summary>
        /// The direction comes only from the serialized flag, so each arrow object is set up once
        /// in the inspector.
        /// </summary>
        private void Change()
        {
            if (m_changesToLeft) m_galeriaDialog.ChangeCharacterLeft(new InputActionEventData());
            else m_galeriaDialog.ChangeCharacterRight(new InputActionEventData());
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            Change();
            base.OnPointerUp(eventData);
        }
    }
}
