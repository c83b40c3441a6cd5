/*
 * An asset that holds every Language and answers ids in the language named by m_currentLanguage.
 * Each language builds its dictionary when the asset is enabled, unless m_dontConstructOnEnable is
 * set. In that case ConstructDictionary must be called once the strings are filled in.
 */
using System.Collections.Generic;
using PelvaNix.Multilanguage;
using PelvaNix.Scripts;
using Velberen.Plugins.Utils;
using UnityEngine;

namespace PelvaNix.Multilanguage
{
    [CreateAssetMenu(menuName ="Containers/MultilanguageStringsContainer")]
    public class MultilanguageStringsContainer : ScriptableObject
    {
        //pon esto a true si necesitas crear una lista dinámicamente en tiempo de ejecución sin que llegue a destruirse en el onenable
        public bool m_dontConstructOnEnable;
        public StringVariable m_currentLanguage;
        public List<Language> m_languages;


        void OnEnable()
        {
            if (m_dontConstructOnEnable)
            {
                return;
            }

            for (int i = 0; i < m_languages.Count; i++)
            {
                m_languages[i].ConstructDictionary();
            }
        }

        /// <summary>
        /// Clear empties only the source lists, and the dictionaries keep their entries until
        /// ConstructDictionary runs again.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < m_languages.Count; i++)
            {
                m_languages[i].m_gameStrings.Clear();
            }
        }

        public void ConstructDictionary()
        {
            for (int i = 0; i < m_languages.Count; i++)
            {
                m_languages[i].ConstructDictionary();
            }
        }

        public string GetString(string id)
        {

            // Index 2 is used only if the loop finds no language named en. Example: with languages
            // [es, fr, en] and current "ja", nothing matches, englishIndex becomes 2 and the en
            // table answers.
            int englishIndex = 2;
            for (int i = 0; i < m_languages.Count; i++)
            {
                if (m_languages[i].m_name.Equals("en"))
                {
                    englishIndex = i;
                }
                
                
                if (m_languages[i].m_name.Equals(m_currentLanguage.Value))
                {
                    // When the current language matches, its answer is returned even if the id is
                    // missing there, so that case gets an empty string and no English fallback.
                    return m_languages[i].GetString(id);
                }
               
            }

            return m_languages[englishIndex].GetString(id);
        }
    }
}
