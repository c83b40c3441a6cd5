/*
 * Shows edge warnings for enemies that are off to the left or right of the screen, and marks over
 * caught players. Update scans m_currentEnemies each frame unless the game is paused or in a
 * cinematic. A side's mark is then blocked for a cooldown counted only in unpaused time. A caught
 * mark stays up for its fade-in plus visible time, or until its active flag is cleared through the
 * property. LevelManager must sit on the same GameObject, and m_currentEnemies is filled by other
 * code.
 */
using System.Collections;
using System.Collections.Generic;
using PelvaNix.Managers;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Managers;
using Velberen.Plugins.Utils;
using UnityEngine;

namespace Velberen.ZPIW.UI
{
    [RequireComponent(typeof(EnemySpawner))]
    public class SceneMarkManager : MonoBehaviour
    {
        public bool m_debug;

        public EnemyWarningMark m_leftMark;

        public EnemyWarningMark m_rightMark;

        public PlayerCaughtMark m_player1CaughtMark;

        public PlayerCaughtMark m_player2CaughtMark;

        public BoolVariable m_player1Caught;
        public BoolVariable m_player2Caught;
        public BoolVariable m_isPause;
        public BoolVariable m_inCinematicMode;

        /// <summary>
        /// Every entry must have m_data, since the scan reads m_warningOutOfScreen from it.
        /// </summary>
        [HideInInspector]
        public List<Enemy> m_currentEnemies;

        /// <summary>
        /// Fetched in Start; it supplies the player transforms for the caught marks.
        /// </summary>
        private LevelManager m_levelManager;

        /// <summary>
        /// Read once in Start as visible time plus fade-in, for example 2 + 0.5 = 2.5 s, so later
        /// changes to those variables don't apply.
        /// </summary>
        private float m_player1TimeToWait;
        private float m_player2TimeToWait;

        /// <summary>
        /// False from the moment a mark shows until its cooldown coroutine ends.
        /// </summary>
        private bool m_canShowLeftMark  = true;
        private bool m_canShowRightMark = true;

        private bool m_player1CaughtMarkActive;
        private bool m_player2CaughtMarkActive;

        private bool m_enemiesOutScreenLeft;
        private bool m_enemiesOutScreenRight;

        private const float HorizontalLimit = 25f;

        /// <summary>
        /// Other code can set this false to end player 1's mark early. WaitForPlayer1Mark sees
        /// that, exits and stops the mark. Setting it true shows nothing.
        /// </summary>
        public bool Player1CaughtMarkActive
        {
            get => m_player1CaughtMarkActive;
            set
            {
                if (m_debug) Debug.Log("Corta la marca para jugador 1");
                m_player1CaughtMarkActive = value;
            }
        }

        public bool Player2CaughtMarkActive
        {
            get => m_player2CaughtMarkActive;
            set
            {
                if (m_debug) Debug.Log("Corta la marca para jugador 2");
                m_player2CaughtMarkActive = value;
            }
        }

        private void Start()
        {
            m_levelManager = GetComponent<LevelManager>();

            m_player1TimeToWait = m_player1CaughtMark.m_visibleTime.Value +
                                  m_player1CaughtMark.m_fadeInDuration.Value;
            m_player2TimeToWait = m_player2CaughtMark.m_visibleTime.Value +
                                  m_player2CaughtMark.m_fadeInDuration.Value;

            m_leftMark.InitializeEnemyMark();
            m_rightMark.InitializeEnemyMark();
            m_player1CaughtMark.InitializeCaughtMark();
            m_player2CaughtMark.InitializeCaughtMark();
        }

        private void Update()
        {
            if (!m_isPause.Value && !m_inCinematicMode.Value)
                CheckEnemiesOutsideScreen();
        }

        private void CheckEnemiesOutsideScreen()
        {
            // Reset every frame, so a side is flagged only while an enemy is out on it this frame.
            m_enemiesOutScreenRight = false;
            m_enemiesOutScreenLeft  = false;

            for (int index = 0; index < m_currentEnemies.Count; index++)
            {
                // Only enemies whose data asks for a warning are checked.
                if (!m_currentEnemies[index].m_data.m_warningOutOfScreen) continue;

                float screenX = Camera.main.WorldToScreenPoint(
                    m_currentEnemies[index].transform.position).x;

                // At a width of 1280, x above 1255 counts as right and x below 25 as left. Each
                // enemy counts for at most one side.
                if (screenX > Screen.width - HorizontalLimit && !m_enemiesOutScreenRight)
                    m_enemiesOutScreenRight = true;
                else if (screenX < HorizontalLimit && !m_enemiesOutScreenLeft)
                    m_enemiesOutScreenLeft = true;
            }

            if (m_enemiesOutScreenRight || m_enemiesOutScreenLeft)
                ShowMarks(m_enemiesOutScreenLeft, m_enemiesOutScreenRight);
        }

        private void CheckIfPlayersAreCaught()
        {
            TryToShowPlayer1CaughtMark();
            TryToShowPlayer2CaughtMark();
        }

        public void TryToShowPlayer2CaughtMark()
        {
            // The mark shows only when the player is caught and the mark is neither visible nor
            // active. Setting the flag first stops a second call from starting another coroutine.
            if (m_player2Caught.Value && !m_player2CaughtMark.m_isVisible && !m_player2CaughtMarkActive)
            {
                if (m_debug) Debug.Log("Enseña marca de agarre para jugador 2");
                m_player2CaughtMarkActive = true;
                m_player2CaughtMark.ShowMark(m_levelManager.m_player2.transform.position);
                StartCoroutine(WaitForPlayer2Mark());
            }
        }

        public void TryToShowPlayer1CaughtMark()
        {
            if (m_player1Caught.Value && !m_player1CaughtMark.m_isVisible && !m_player1CaughtMarkActive)
            {
                if (m_debug) Debug.Log("Enseña marca de agarre para jugador 1");
                m_player1CaughtMarkActive = true;
                m_player1CaughtMark.ShowMark(m_levelManager.m_player1.transform.position);
                StartCoroutine(WaitForPlayer1Mark());
            }
        }

        public void ShowMarks(bool showLeft, bool showRight)
        {
            // Left and right are handled on their own, so both can show in the same call.
            if (showLeft && m_canShowLeftMark && !m_leftMark.m_isVisible)
            {
                m_leftMark.ShowMark();
                m_canShowLeftMark = false;
                StartCoroutine(WaitForLeftMark());
            }

            if (showRight && m_canShowRightMark && !m_rightMark.m_isVisible)
            {
                m_rightMark.ShowMark();
                m_canShowRightMark = false;
                StartCoroutine(WaitForRightMark());
            }
        }

        private IEnumerator WaitForLeftMark()
        {
            // The cooldown covers the whole mark cycle. For example, wait 1 + visible 2 +
            // transition 0.5 × 2 gives 4 s of unpaused time.
            float totalTime = m_leftMark.m_timeToWaitToShow.Value +
                              m_leftMark.m_visibleTime.Value +
                              m_leftMark.m_transitionDuration.Value * 2f;

            // Yielding the returned Coroutine waits until PauseRoutine finishes.
            yield return WaitForSecondsWithPause(totalTime);
            m_canShowLeftMark = true;
        }

        private IEnumerator WaitForRightMark()
        {
            float totalTime = m_rightMark.m_timeToWaitToShow.Value +
                              m_rightMark.m_visibleTime.Value +
                              m_rightMark.m_transitionDuration.Value * 2f;

            yield return WaitForSecondsWithPause(totalTime);
            m_canShowRightMark = true;
        }

        private IEnumerator WaitForPlayer1Mark()
        {
            float steep = 0f;
            // Time only builds up while the game is not paused. The loop also ends as soon as the
            // active flag is cleared.
            while (steep < m_player1TimeToWait && m_player1CaughtMarkActive)
            {
                if (!m_isPause.Value)
                    steep += Time.deltaTime;
                yield return null;
            }

            if (m_debug) Debug.Log("Quita la marca para jugador 1");
            // Reached on both exits, so the flag is cleared and the mark stopped whether it timed
            // out or was cut short.
            m_player1CaughtMarkActive = false;
            m_player1CaughtMark.StopMark();
        }

        private IEnumerator WaitForPlayer2Mark()
        {
            float steep = 0f;
            while (steep < m_player2TimeToWait && m_player2CaughtMarkActive)
            {
                if (!m_isPause.Value)
                    steep += Time.deltaTime;
                yield return null;
            }

            if (m_debug) Debug.Log("Quita la marca para jugador 2");
            m_player2CaughtMarkActive = false;
            m_player2CaughtMark.StopMark();
        }

        /// <summary>
        /// Returns the coroutine handle so callers can yield on it.
        /// </summary>
        public Coroutine WaitForSecondsWithPause(float time)
        {
            return StartCoroutine(PauseRoutine(time));
        }

        public IEnumerator PauseRoutine(float time)
        {
            // A time of zero or less skips the loop entirely. Otherwise at least one frame passes
            // before anything is subtracted.
            while (time > 0f)
            {
                yield return null;
                if (!m_isPause.Value)
                    time -= Time.deltaTime;
            }

            // Adds one more wait, until the end of the frame, after the countdown.
            yield return new WaitForEndOfFrame();
        }
    }
}
