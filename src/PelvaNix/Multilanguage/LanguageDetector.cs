/*
 * At start, this component reads the game language that Steam reports, maps it to one of the
 * game's language codes and writes that code into the shared m_currentLanguage variable. Any value
 * it doesn't recognise falls back to English. When m_doNotDetectLanguage is set, it returns at
 * once and leaves the variable unchanged. The mapping is an exact, case-sensitive comparison of
 * strings.
 */
using Velberen.Plugins.Utils;
using Steamworks;
using UnityEngine;

namespace PelvaNix.Multilanguage
{
    public class LanguageDetector : MonoBehaviour
    {
        public bool m_doNotDetectLanguage;
        public StringVariable m_currentLanguage;

        void Start()
        {
	        if (m_doNotDetectLanguage)
	        {
		        return;
	        }

	        string currentLanguage = string.Empty;

	        currentLanguage = SteamApps.GetCurrentGameLanguage();
	        

	        bool IsOurStats = SteamUserStats.RequestCurrentStats();

	        Debug.Log("***********************************************STEAM ME DICE QUE SOY: " + currentLanguage);

	        // Each branch accepts Steam's language names as well as ISO-style codes, so "schinese"
	        // and "zh-CN" both give ch_simple.
	        if (currentLanguage.Equals("zh") || currentLanguage.Equals("zh-CN") || currentLanguage.Equals("zh-Hans") || currentLanguage.Equals("schinese"))
	        {
		        m_currentLanguage.Value = "ch_simple";
	        }
	        else if (currentLanguage.Equals("zho") || currentLanguage.Equals("zh-TW") || currentLanguage.Equals("zh-Hant") || currentLanguage.Equals("tchinese"))
	        {
		        m_currentLanguage.Value = "ch_traditional";
	        }
	        else if (currentLanguage.Equals("ko") || currentLanguage.Equals("koreana"))
	        {
		        m_currentLanguage.Value = "ko";
	        }
	        else if (currentLanguage.Equals("japanese") || currentLanguage.Equals("ja"))
	        {
		        m_currentLanguage.Value = "ja";
	        }
	        else if (currentLanguage.Equals("en-GB") || currentLanguage.Equals("en-UK") || currentLanguage.Equals("en-US") || currentLanguage.Equals("english") || currentLanguage.Equals("en"))
	        {
		        m_currentLanguage.Value = "en";
	        }
	        else if (currentLanguage.Equals("spanish") || currentLanguage.Equals("es"))
	        {
		        m_currentLanguage.Value = "es";
	        }
	        else if (currentLanguage.Equals("french") || currentLanguage.Equals("fr"))
	        {
		        m_currentLanguage.Value = "fr";
	        }
	        else
	        {
		        // Example: if Steam reports "german", no branch matches and the code ends here
		        // with en.
		        m_currentLanguage.Value = "en";
	        }

	        Debug.Log("Desired: " + currentLanguage + "; Idioma final: " + m_currentLanguage.Value);

        }

    }
}
