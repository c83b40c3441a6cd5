/*
 * Holds one language's id-to-text table. ConstructDictionary copies the serialized list of
 * GameString pairs into a dictionary, and it must run before GetString, which looks ids up only in
 * that dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PelvaNix.Multilanguage
{
    [System.Serializable]
    public class Language
    {
        public string m_name;

        [System.Serializable]
        public struct GameString
        {
            public string m_id;
            public string m_value;
        }

        public List<GameString> m_gameStrings;


        private Dictionary<string, string> m_dictionary;

        public Language(string name)
        {
            m_name = name;
            m_gameStrings = new List<GameString>();
        }

        public void ConstructDictionary()
        {
            m_dictionary = new Dictionary<string, string>();

            for (int i = 0; i < m_gameStrings.Count; i++)
            {
                
                // Dictionary.Add throws on a duplicate id, so each id may appear only once in
                // m_gameStrings.
                m_dictionary.Add(m_gameStrings[i].m_id, m_gameStrings[i].m_value);
                
            }
        }

        public string GetString(string id)
        {
            string gameString;
            if (m_dictionary.TryGetValue(id, out gameString))
            {
                return gameString;
            }

            Debug.LogWarning("No se ha encontrado el string con id " + id);

            // A missing id logs a warning and returns an empty string instead of throwing.
            return string.Empty;
        }

    }


}
