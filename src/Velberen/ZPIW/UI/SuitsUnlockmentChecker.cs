/*
 * On Start, finds the UIMainController among its parents and walks the character suit states in
 * array order. The first state flagged to announce new unlocks has its flag cleared and opens the
 * suits-unlocked announcement screen.
 */
using UnityEngine;
using Velberen.ZPIW.Data;
using Velberen.Plugins.Utils;

namespace Velberen.ZPIW.UI
{
    public class SuitsUnlockmentChecker : MonoBehaviour
    {
        [SerializeField] CharacterSuitsState[] m_characterSuitsStates;
        [SerializeField] LevelStadistics[] m_levelStadistics;

        void Start()
        {
            AdvertiseIfNewSuitsUnlocked(GetComponentInParent<UIMainController>());
        }

        void UnlockSuitsIfNecessary()
        {
            bool alliHaveMomotaro = true;
            bool alliHaveDorothy = true;
            bool alliHaveBlancanieves = true;
            for (int i = 0; i < m_levelStadistics.Length; i++)
            {
                if (!m_levelStadistics[i].m_momotaro.Value)
                {
                    alliHaveMomotaro = false;
                }
                if (!m_levelStadistics[i].m_dorothy.Value)
                {
                    alliHaveDorothy = false;
                }
                if (!m_levelStadistics[i].m_blancanieves.Value)
                {
                    alliHaveBlancanieves = false;
                }
            }

            if (alliHaveMomotaro)
            {
                for (int i = 0; i < m_characterSuitsStates[0].m_suits.Count; i++)
                {
                    if (!m_characterSuitsStates[0].m_suits[i].m_unlocked)
                    {

                    }
                }
            }
        }

        void AdvertiseIfNewSuitsUnlocked(UIMainController mainController)
        {
            for (int i = 0; i < m_characterSuitsStates.Length; i++)
            {
                // Returns after the first flagged state, so at most one announcement opens per
                // Start. Any later flagged states keep their flag for the next time.
                if (m_characterSuitsStates[i].m_mustAdvertiseUnlockment)
                {
                    // The flag is cleared before the screen is shown, so each flagged state
                    // triggers the announcement only once.
                    m_characterSuitsStates[i].m_mustAdvertiseUnlockment = false;
                    mainController.ShowScreen("SuitsUnlockedAnnouncementPanel");
                    return;
                }
            }
        }
    }
}
