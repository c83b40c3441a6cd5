/*
 * Represents one level on the level-select screen. On focus it fills in the level name, best
 * destruction percentage, best solo and co-op scores, and which of four heroes are marked for the
 * level. It also tweens the shared world and camera to this level's pose and pops the lock icon in
 * or out according to m_unlocked. Confirm on an unlocked level hides the dialog's arrow buttons,
 * resets lives, ammo and score, drops screen focus, and fades to black. When the fade ends, it
 * records the level as next to load and last played, then loads the Loading scene. Losing focus
 * kills the four running tweens.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Velberen.Plugins.Utils;
using UnityEngine.UI;
using Velberen.ZPIW.Data;
using Sirenix.OdinInspector;
using Velberen.Plugins.Data;
using Rewired;

namespace Velberen.ZPIW.UI
{
    public class SelectLevelOption : AUIOption
    {
        [Title("Other")]
        [SerializeField] Transform m_lock;
        [SerializeField] MultilanguageLabel m_levelNameLabel;
        public int m_levelId;
        public string m_multilanguageLevelNameId;
        public FadeTrigger m_fade;
        public GlobalGameStats m_globalGameStats;

        [Title("SO to Restart")]
        [SerializeField] IntVariable m_currentLivesP1;
        [SerializeField] IntVariable m_currentLivesP2;
        [SerializeField] Ammo m_currentGrenadeAmmoP1;
        [SerializeField] Ammo m_currentHeavyMachinegunAmmoP1;
        [SerializeField] Ammo m_currentFlamethrowerAmmoP1;
        [SerializeField] Ammo m_currentGrenadeAmmoP2;
        [SerializeField] Ammo m_currentHeavyMachinegunAmmoP2;
        [SerializeField] Ammo m_currentFlamethrowerAmmoP2;
        [SerializeField] IntVariable m_matchGameCurrentScore;

        [Title("Statistics")]
        [SerializeField] LevelStadistics m_levelStadistics;
        [SerializeField] Text m_destructionText;
        [SerializeField] Text m_individualScoreText;
        [SerializeField] Text m_coopScoreText;

        [Title("Show Level in World")]
        [SerializeField] Transform m_world;
        [SerializeField] Transform m_camera;
        public Vector3 m_worldRotation;
        public Vector3 m_cameraPosition;
        public Vector3 m_cameraRotation;

        /// <summary>
        /// SetStatistics writes indices 0 to 3 of the hero flags unconditionally, so this array
        /// needs at least four entries, in the same order as those flags.
        /// </summary>
        [SerializeField] GameObject[] m_heroesDisplays = new GameObject[4];

        /// <summary>
        /// Written from outside by SelectLevelDialog.Initialize from the saved unlock state, not
        /// set in the inspector.
        /// </summary>
        [HideInInspector] public bool m_unlocked;

        /// <summary>
        /// Cached in Initialize; it is null if the owning navigation screen is not a
        /// SelectLevelDialog.
        /// </summary>
        SelectLevelDialog m_selectLevelDialog;
        /// <summary>
        /// Handles to the running tweens, kept so OnLostFocus can stop them before another option
        /// starts tweens on the shared world and camera.
        /// </summary>
        Tween m_lockTween;
        Tween m_worldTween;
        Tween m_cameraRotationTween;
        Tween m_cameraPositionTween;

        public override void Initialize(UIMainController mainController, UINavigationScreen navigationScreen, int indexOnNavigationScreen)
        {
            base.Initialize(mainController, navigationScreen, indexOnNavigationScreen);
            m_selectLevelDialog = navigationScreen as SelectLevelDialog;
        }

        public override void InitInput()
        {
            for (int i = 0; i < m_navigationScreen.m_playersInput.Count; i++)
            {
                // Registers Confirm for every player on the owning screen, and DisableInput
                // removes the same delegate from each.
                m_navigationScreen.m_playersInput[i].AddInputEventDelegate(Select, UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed, "Confirm");
            }
        }

        public override void DisableInput()
        {
            for (int i = 0; i < m_navigationScreen.m_playersInput.Count; i++)
            {
                m_navigationScreen.m_playersInput[i].RemoveInputEventDelegate(Select);
            }
        }

        protected override void DoSelect(int playerId = 0)
        {
            // A locked level ignores Confirm entirely: the base selection, the reset and the fade
            // are all skipped.
            if (m_unlocked)
            {
                m_selectLevelDialog.SetSelectLevelButtonsState(false);

                base.DoSelect(playerId);
                Debug.Log("Cargando escena " + m_levelId);

                // Lives, ammo and score are reset before the fade starts, so the loaded level
                // begins from starting values.
                RestartValues();
                // Takes focus away from the navigation screen for the two-second fade to black.
                m_navigationScreen.IsFocused = false;
                m_fade.Fade(Color.clear, Color.black, 2f);
                // The handler is attached after Fade is called. It writes the level id as both
                // next-to-load and last-played; SelectLevelDialog.OnFocus later uses last-played
                // to reselect this level.
                m_fade.OnFinishFade += delegate
                {
                    m_globalGameStats.m_currentLevelOrderLine.NextLevelToLoad = m_levelId;
                    m_globalGameStats.m_currentLevelOrderLine.LastLevelPlayed = m_levelId;
                    SceneManager.LoadScene("Loading");
                };
                // Also set inside RestartValues. The dialog's OnFocus checks for this mode before
                // restoring the selection.
                m_globalGameStats.m_currentGameMode = GlobalGameStats.GameMode.ArcadeByLevel;
            }
        }

        protected override void OnFocus()
        {
            SetStatistics();

            // All three tweens last 0.8 seconds and use an exponential ease-out toward this
            // option's stored world rotation and camera pose.
            m_worldTween = m_world.DORotateQuaternion(Quaternion.Euler(m_worldRotation), 0.8f).SetEase(Ease.OutExpo);
            m_cameraRotationTween = m_camera.DORotate(m_cameraRotation, 0.8f).SetEase(Ease.OutExpo);
            m_cameraPositionTween = m_camera.DOMove(m_cameraPosition, 0.8f).SetEase(Ease.OutExpo);
            if (m_unlocked)
            {
                // For an unlocked level, the lock only shrinks if it is still visible. It restarts
                // from full scale and shrinks to zero in 0.5 seconds, while an already hidden lock
                // stays hidden.
                if (m_lock.localScale.x > 0)
                {
                    m_lock.localScale = Vector3.one;
                    m_lockTween = m_lock.DOScale(0f, 0.5f);
                }
            }
            else
            {
                // A locked level always restarts the lock from zero and grows it to full size over
                // 0.7 seconds with an elastic overshoot.
                m_lock.localScale = Vector3.zero;
                m_lockTween = m_lock.DOScale(1f, 0.7f).SetEase(Ease.OutElastic);
            }
        }

        private void RestartValues()
        {
            m_globalGameStats.m_currentGameMode = GlobalGameStats.GameMode.ArcadeByLevel;
            // Both players are given 2 lives, however many are playing.
            m_currentLivesP1.Value = 2;
            m_currentLivesP2.Value = 2;
            m_currentHeavyMachinegunAmmoP1.SetAmmoToDefault();
            m_currentFlamethrowerAmmoP1.SetAmmoToDefault();
            m_currentGrenadeAmmoP1.SetAmmoToDefault();
            m_currentHeavyMachinegunAmmoP2.SetAmmoToDefault();
            m_currentFlamethrowerAmmoP2.SetAmmoToDefault();
            m_currentGrenadeAmmoP2.SetAmmoToDefault();
            // With the debug-cheats flag on, every weapon of both players is switched to infinite
            // ammo after the defaults are applied.
            if (m_globalGameStats.m_debugCheats.Value)
            {
                m_currentHeavyMachinegunAmmoP1.Infinite = true;
                m_currentFlamethrowerAmmoP1.Infinite = true;
                m_currentGrenadeAmmoP1.Infinite = true;
                m_currentHeavyMachinegunAmmoP2.Infinite = true;
                m_currentFlamethrowerAmmoP2.Infinite = true;
                m_currentGrenadeAmmoP2.Infinite = true;
            }
            m_matchGameCurrentScore.Value = 0;
        }

        protected override void OnLostFocus()
        {
            // Stops each tween where it stands, so the next focused option's tweens don't compete
            // over the shared world and camera transforms.
            m_lockTween.Kill();
            m_worldTween.Kill();
            m_cameraRotationTween.Kill();
            m_cameraPositionTween.Kill();
        }

        public void SetStatistics()
        {
            // The label id is swapped before the coroutine runs, so the label resolves this
            // level's localized name.
            m_levelNameLabel.m_labelId = m_multilanguageLevelNameId;
            StartCoroutine(m_levelNameLabel.SetMultilanguageLabel());
            // Stats are rounded to whole numbers. For example, 87.6 shows as "88% ", and 12345.4
            // shows as "12,345", using the current culture's group separator.
            m_destructionText.text = Mathf.RoundToInt(m_levelStadistics.m_maxDestructionPercentage.Value) + "% ";
            m_individualScoreText.text = string.Format("{0:#,##0}", Mathf.RoundToInt(m_levelStadistics.m_maxTotalScore.Value));
            m_coopScoreText.text = string.Format("{0:#,##0}", Mathf.RoundToInt(m_levelStadistics.m_maxTotalScoreMultiplayer.Value));
            // Hero flags are copied into an array sized like the displays, so one loop can switch
            // each display on or off.
            bool[] heroesStates = new bool[m_heroesDisplays.Length];
            heroesStates[0] = m_levelStadistics.m_momotaro.Value;
            heroesStates[1] = m_levelStadistics.m_dorothy.Value;
            heroesStates[2] = m_levelStadistics.m_alicia.Value;
            heroesStates[3] = m_levelStadistics.m_blancanieves.Value;
            for (int i = 0; i < heroesStates.Length; i++)
            {
                if (heroesStates[i])
                {
                    m_heroesDisplays[i].SetActive(true);
                }
                else
                {
                    m_heroesDisplays[i].SetActive(false);
                }
            }
        }
    }
}
