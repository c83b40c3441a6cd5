/*
 * Shows floating score numbers on screen. Each one is a pooled text object per player, placed over
 * a world point, then risen and faded by a DOTween sequence. Every live sequence is kept in a list
 * so Pause and Resume can act on all of them, and each sequence removes itself and deactivates its
 * popup when it completes. Awake must run InitializeScorePopupManager before ShowScorePopup is
 * called, or the list is null.
 */
using System.Collections.Generic;
using DG.Tweening;
using PelvaNix;
using Velberen.Plugins.Utils;
using UnityEngine;
using UnityEngine.UI;

public class ScorePopupManager : MonoBehaviour
{
    /// <summary>
    /// This is set in InitializeScorePopupManager, so the most recently initialized manager wins.
    /// </summary>
    [HideInInspector]
    public static ScorePopupManager Instance;

    public BoolVariable m_isPaused;

    public GameObject m_player1ScorePopup;
    public GameObject m_player2ScorePopup;

    /// <summary>
    /// Holds only the sequences still running; each one is removed in its own onComplete.
    /// </summary>
    private List<Sequence> m_currentSequencies;

    private const float WidthReference        = 1280f;
    /// <summary>
    /// Vertical distances are authored for this screen height. At 1080 px the ratio is 1.5, so the
    /// 200 px margin becomes 300 and the 120 px rise becomes 180.
    /// </summary>
    private const float HeightReference       = 720f;
    private const float VerticalMarginDistance = 200f;
    private const float HorizontalMarginDistance = 50f;
    private const float UpMovementDistance    = 120f;
    private const float SequenceDuration      = 1f;

    private bool m_sequenceIsPaused;

    private void Awake()
    {
        InitializeScorePopupManager();
    }

    public void InitializeScorePopupManager()
    {
        Instance = this;
        m_currentSequencies = new List<Sequence>();
    }

    public void ShowScorePopup(int score, int playerId, Vector3 worldPosition)
    {
        // Zero or negative scores show nothing and take no object from the pool.
        if(score <= 0) return;

        GameObject scorePopupInstance;

        // Converting to Vector2 drops the depth, keeping only the pixel x and y.
        Vector2 screenPos = Camera.main.WorldToScreenPoint(worldPosition);

        // Clamp horizontal
        if(screenPos[0] > Screen.width - HorizontalMarginDistance)
            screenPos[0] = Screen.width - HorizontalMarginDistance;
        else if(screenPos[0] < HorizontalMarginDistance)
            screenPos[0] = HorizontalMarginDistance;

        // Vertical offset relative to current resolution
        float verticalRatio  = Screen.height / HeightReference;
        float verticalMOffset = VerticalMarginDistance * verticalRatio;
        float upMoveOffset   = UpMovementDistance * verticalRatio;

        screenPos[1] += verticalMOffset;

        // A playerId of 0 or less uses the player 1 prefab; any value of 1 or more uses the player
        // 2 prefab.
        if(playerId < 1)
            scorePopupInstance = ObjectPoolingManager.Instance.GetObject(m_player1ScorePopup, true);
        else
            scorePopupInstance = ObjectPoolingManager.Instance.GetObject(m_player2ScorePopup, true);

        if(scorePopupInstance == null)
        {
            Debug.Log("Instancia de score pop up nula; Jugador " + playerId + ", puntuacion " + score);
            return;
        }

        scorePopupInstance.transform.SetParent(this.transform, false);

        RectTransform rectTransform = scorePopupInstance.GetComponent<RectTransform>();
        rectTransform.position = screenPos;

        Text scorePopup = scorePopupInstance.GetComponent<Text>();
        // A reused instance finished its last run at alpha 0, so its alpha is reset to 1 at once.
        scorePopup.DOFade(1f, 0f);
        scorePopup.text = score.ToString();

        Sequence scorePopupSequence = DOTween.Sequence();
        // Both tweens are inserted at time 0, so the rise and the fade run together over one
        // second.
        scorePopupSequence.Insert(0f,
            rectTransform.transform
                .DOMoveY(screenPos.y + upMoveOffset, SequenceDuration));

        scorePopupSequence.Insert(0f,
            scorePopup.DOFade(0f, SequenceDuration)
                .SetEase(Ease.InCubic));

        m_currentSequencies.Add(scorePopupSequence);

        scorePopupSequence.onComplete = delegate ()
        {
            scorePopupInstance.SetActive(false);
            m_currentSequencies.Remove(scorePopupSequence);
        };

        // A new sequence starts playing even during a pause, so every tracked sequence is paused
        // again right after it is added.
        if(m_isPaused.Value)
            Pause();
    }

    public void Pause()
    {
        // Sequences that are no longer active are skipped; the same check guards Resume.
        for(int index = 0; index < m_currentSequencies.Count; index++)
        {
            if(m_currentSequencies[index].IsActive())
                m_currentSequencies[index].Pause();
        }
    }

    public void Resume()
    {
        for(int index = 0; index < m_currentSequencies.Count; index++)
        {
            if(m_currentSequencies[index].IsActive())
                m_currentSequencies[index].Play();
        }
    }
}
