/*
 * Fills a Unity Text with a localized string looked up by m_labelId, optionally in upper case, and
 * can also swap its font and line up icons to its right. Awake caches the Text and picks the font
 * when m_changeFont is set. It then starts the SetMultilanguageLabel coroutine, which writes the
 * text at once and places the icons one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using PelvaNix.Multilanguage;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.UI
{
    [RequireComponent(typeof(Text))]
    public class MultilanguageLabel : MonoBehaviour
    {
        #region Public Variables
        
        public MultilanguageStringsContainer m_dialogueContainer;
        [ShowIf("m_changeFont")] public LocalizationFontContainer m_localizationFontContainer;
        [ShowIf("m_changeFont")] public LocalizationFontContainer.TypeOfText m_typeOfText;
        public bool m_changeFont = true;
        [ShowIf("m_changeFont")]public Font m_japaneseFont;
        
        public string m_labelId;
        public bool m_forceUpper;
        #region Icons Fields
        
        public bool m_adaptIcon;
        [ShowIf("m_adaptIcon")] public RectTransform[] m_dependentIcons;
        [ShowIf("m_adaptIcon")] public float m_iconMargin;
        [ShowIf("m_adaptIcon")] public Vector2 m_forcedOffset;

        #endregion
        #endregion

        #region Private Variables
        /// <summary>
        /// El componente de Text que tiene esta etiqueta que depende del idioma.
        /// </summary>
        private Text m_text = null;
        #endregion

        private void Awake()
        {
            m_text = GetComponent<Text>();

            if (m_changeFont)
            {
                SetFont();
            }

            StartCoroutine(SetMultilanguageLabel());
        }

        private void SetFont()
        {
            // A font container takes priority. Only without one is m_japaneseFont used, and only
            // for the "ja" language; other languages keep the current font.
            if (m_localizationFontContainer != null)
            {
                m_text.font = m_localizationFontContainer.GetFont(m_typeOfText);
                return;
            }
            if (m_dialogueContainer.m_currentLanguage.Value.Equals("ja"))
            {
                m_text.font = m_japaneseFont;
            }
        }
        
        /// <summary>
        /// Returns the raw localized string, without the upper-casing the label may apply.
        /// </summary>
        public string GetText()
        {
            return m_dialogueContainer.GetString(m_labelId);
        }
        
        
        public IEnumerator SetMultilanguageLabel()
        {
            #region Force Letter Sizes
            if (m_forceUpper)
            {
                m_text.text = m_dialogueContainer.GetString(m_labelId).ToUpper();
            }
            else
            {
                m_text.text = m_dialogueContainer.GetString(m_labelId);
            }
            #endregion
            
            #region Icon Positions
            // Icon placement waits one frame, so it reads the label's RectTransform width after
            // that frame rather than during Awake.
            yield return null;

            if (m_adaptIcon)
            {
                Debug.Log(name + ": " + m_text.preferredWidth);
                // When m_adaptIcon is set, m_dependentIcons needs at least one entry. The first
                // icon's centre sits past the label width by the margin plus half its own width,
                // and then m_forcedOffset is added. With width 200, margin 8 and a 20-wide icon, x
                // is 218.
                m_dependentIcons[0].anchoredPosition = new Vector2(GetComponent<RectTransform>().sizeDelta.x + m_iconMargin + m_dependentIcons[0].sizeDelta.x * 0.5f,0f) + m_forcedOffset;
                
                for (int i = 1; i < m_dependentIcons.Length; i++)
                {
                    // Each further icon keeps the previous icon's y and moves right by half the
                    // previous width, a quarter of the margin and half its own width. Continuing
                    // the example with another 20-wide icon, x is 218 + 10 + 2 + 10 = 240.
                    m_dependentIcons[i].anchoredPosition = m_dependentIcons[i-1].anchoredPosition + new Vector2(m_dependentIcons[i-1].sizeDelta.x * 0.5f + m_iconMargin * 0.25f + m_dependentIcons[i].sizeDelta.x * 0.5f,0f);

                }
            }
            #endregion
        }
    }
}
