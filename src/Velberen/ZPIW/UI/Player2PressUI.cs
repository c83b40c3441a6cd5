/*
 * Makes the Text on the same object blink by fading its alpha to 0 and back every 1.5 s without
 * end. The tween is built once, paused, in Awake; it is restarted each time the object is enabled
 * and rewound to its starting alpha when disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Velberen.ZPIW.Data;

namespace Velberen.ZPIW.UI
{
    [RequireComponent(typeof(Text))]
    public class Player2PressUI : MonoBehaviour
    {
        #region Private Fields
        private Text m_text;
        private Tween m_fadeTween;

        #endregion
        #region Unity methods
        private void Awake()
        {
            m_text = GetComponent<Text>();
            m_fadeTween = m_text.DOFade(0, 1.5f).SetLoops(-1, LoopType.Yoyo).Pause();
        }

        private void OnEnable()
        {
            m_fadeTween.Restart();
        }

        private void OnDisable()
        {
            m_fadeTween.Rewind();
        }
        #endregion
        #region Public methods
        #endregion
    }
}
