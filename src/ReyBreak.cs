/*
 * Drives a character's Animator and walks it to a target point, freezing both while the shared
 * m_isPause flag is set. Update uses m_alreadyPaused so the Animator is disabled once when pause
 * begins and re-enabled once when it ends. SendKingToPosition clears m_isOnPosition and starts
 * GoToPosition, which moves at 4 units per second until within 0.1 of the target, then turns to
 * face the world origin.
 */
using System.Collections;
using UnityEngine;
using Sirenix.OdinInspector;
using DG.Tweening;
using UnityEngine.Playables;
using UnityEngine.Events;
using Velberen.Plugins.Utils;

public class ReyBreak : MonoBehaviour
{
    public BoolReference m_isPause;
    Animator m_animator;

    bool m_alreadyPaused = false;

    public bool m_isOnPosition;
    [HideInInspector] public bool m_isFlying;
    private void Awake()
    {
        m_isOnPosition = false;
        m_animator = GetComponent<Animator>();
        m_animator.SetBool("Corriendo", true);
    }

    private void Update()
    {
        if (m_isPause.Value)
        {
            if (!m_alreadyPaused)
            {
                m_alreadyPaused = true;
                m_animator.enabled = false;
            }
        }
        else if (m_alreadyPaused)
        {
            m_alreadyPaused = false;
            m_animator.enabled = true;
        }
    }

    IEnumerator GoToPosition(Vector3 target)
    {
        m_animator.SetBool("Moviendose", true);
        while (!m_isOnPosition)
        {
            while (m_isPause.Value)
            {
                yield return null;
            }
            transform.LookAt(target);
            // At 4 units per second and 60 frames per second each step is about 0.067 units, so a
            // 2-unit walk takes roughly 30 frames.
            transform.position = Vector3.MoveTowards(transform.position, target, 4 * Time.deltaTime);
            if (Vector3.Distance(transform.position, target) < 0.1)
            {
                m_isOnPosition = true;
            }
            yield return null;
        }
        m_animator.SetBool("Moviendose", false);
        transform.LookAt(Vector3.zero);
    }

    public void SendKingToPosition(Vector3 target)
    {
        // Cleared before starting, or a previous arrival would end the coroutine's loop at once.
        m_isOnPosition = false;
        StartCoroutine(GoToPosition(target));
    }

    public void SetTrigger(string trigger)
    {
        m_animator.SetTrigger(trigger);
    }
}
