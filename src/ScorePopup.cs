/*
 * Declares the rise distance, the duration and the tween sequence field for a score popup; it
 * defines no methods.
 */
using PelvaNix;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScorePopup : MonoBehaviour
{
    // -----------------------------------------------------------------------
    // Constants
    // -----------------------------------------------------------------------
    private const float UpMovement      = 10f;
    private const float SequenceDuration = 2f;

    private Sequence m_popupSequence;
}
