/*
 * Plays the game-over clip at Start, waits 4 s and fades an image to full opacity over 1.5 s.
 * After the fade it prepares the level order for a return to the main menu and loads the Loading
 * scene, about 5.5 s after Start.
 */
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.Data;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Velberen.ZPIW.UI
{
    public class GameOverMessage : MonoBehaviour
    {
        public AudioData m_gameOverClip;
        [SerializeField]
        private GlobalGameStats m_globalGameStats;
        [SerializeField]
        private Image m_fade;
        private void Start()
        {
            AudioManager.Instance.Play(this, m_gameOverClip);
            Tween fadeTween = m_fade.DOFade(1, 1.5f).SetDelay(4);
            fadeTween.onComplete = () =>
            {
                Debug.Log("<color=#25FF7E>ToDo: guardar la partida teniendo en cuenta el modo</color>");

                m_globalGameStats.m_currentLevelOrderLine.PrepareForReturnToMainMenu();
                SceneManager.LoadScene("Loading");
            };
        }
    }
}
