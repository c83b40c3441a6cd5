/*
 * Asset that maps language codes to a set of fonts, with one font for each kind of text. Lookups
 * compare each entry's code with the current language variable, take the first match and fall back
 * to the default entry. SetLocalizationFont replaces a language's cinematic, event and UI fonts
 * with dynamic fonts built from operating-system fonts matched by exact name.
 */
using System;
using System.Collections.Generic;
using Velberen.Plugins.Utils;
using UnityEngine;

namespace Velberen.ZPIW.UI
{
    [CreateAssetMenu(menuName="Containers/LocalizationFontContainer")]
    public class LocalizationFontContainer : ScriptableObject
    {
        public StringVariable m_currentLanguage;
        public List<LocalizationFont> m_localizationFonts;
        public LocalizationFont m_defaultLocalizationFont;

        public LocalizationFont GetCurrentLocalizationFont()
        {
            foreach (LocalizationFont font in m_localizationFonts)
            {
                // String equality here is exact and case-sensitive. When codes repeat, the first
                // matching entry wins.
                if (font.m_languageCode == m_currentLanguage.Value)
                {
                    return font;
                }
            }

            return m_defaultLocalizationFont;
        }

        public Font GetFont(TypeOfText typeOfText)
        {
            foreach (LocalizationFont font in m_localizationFonts)
            {
                if (font.m_languageCode == m_currentLanguage.Value)
                {
                    switch (typeOfText)
                    {
                        case TypeOfText.UI:
                            return font.m_uiFont;
                        case TypeOfText.Cinematic:
                            return font.m_cinematicFont;
                        case TypeOfText.Event:
                            return font.m_eventFont;
                        // Leyenda text uses the label font.
                        case TypeOfText.Leyenda:
                            return font.m_labelFont;
                        default:
                            // Only a value outside the four enum members reaches this, for example
                            // (TypeOfText)7.
                            throw new ArgumentOutOfRangeException(nameof(typeOfText), typeOfText, null);
                    }
                }
            }
            
            // When no entry matches the current language, the default entry's fonts are used.
            switch (typeOfText)
            {
                case TypeOfText.UI:
                    return m_defaultLocalizationFont.m_uiFont;
                case TypeOfText.Cinematic:
                    return m_defaultLocalizationFont.m_cinematicFont;
                case TypeOfText.Event:
                    return m_defaultLocalizationFont.m_eventFont;
                case TypeOfText.Leyenda:
                    return m_defaultLocalizationFont.m_labelFont;
                default:
                    throw new ArgumentOutOfRangeException(nameof(typeOfText), typeOfText, null);
            }
        }

        public enum TypeOfText
        {
            UI, Cinematic, Event, Leyenda
        }

        public void SetLocalizationFont(string language, string cinematicFontName, string eventFontName, string uiFontName)
        {
            foreach (LocalizationFont font in m_localizationFonts)
            {
                if(font.m_languageCode == language)
                {
                    Debug.Log("SE VAN A IMPORTAR NUEVAS FUENTES");
                    // Only names that appear exactly in the installed font list are replaced. A
                    // name that is not found leaves the existing font in place.
                    string[] fontList = Font.GetOSInstalledFontNames();
                    foreach (string t in fontList)
                    {
                        if (t == cinematicFontName)
                        {
                            Debug.Log("Encontrada fuente cinematica: " + t);
                            // Each font is created at size 16. The three checks are independent,
                            // so one name given for two kinds creates a separate font for each.
                            font.m_cinematicFont = (Font)Font.CreateDynamicFontFromOSFont(t, 16);
                        }
                        if (t == eventFontName)
                        {
                            Debug.Log("Encontrada fuente de evento: " + t);
                            font.m_eventFont = (Font)Font.CreateDynamicFontFromOSFont(t, 16);
                        }
                        if (t == uiFontName)
                        {
                            Debug.Log("Encontrada fuente de UI: " + t);
                            font.m_uiFont = (Font)Font.CreateDynamicFontFromOSFont(t, 16);
                        }
                    }
                    // Stops after the first entry whose code matches.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// One language's fonts, stored in the container's list and matched by m_languageCode.
    /// </summary>
    [Serializable]
    public class LocalizationFont
    {
        public string   m_languageCode;
        public Font     m_cinematicFont;
        public Font     m_eventFont;
        public Font     m_uiFont;
        public Font     m_labelFont;
    }
}
