/*
 * Activates the entries of m_characters equal to the given character and deactivates all others;
 * if it is not in the array, all are hidden.
 */
using UnityEngine;

namespace Velberen.ZPIW.UI
{
    public class SelectCharacterObjects : MonoBehaviour
    {
        [SerializeField]
        GameObject[] m_characters;

        public void ShowCharacter(GameObject character)
        {
            for (int i = 0; i < m_characters.Length; i++)
            {
                if (m_characters[i] == character)
                {
                    m_characters[i].SetActive(true);
                    continue;
                }
                m_characters[i].SetActive(false);

            }
        }
    }
}
