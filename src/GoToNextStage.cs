/*
 * Loads the "Loading" scene as soon as player 0 presses the "Esquiva" action. The handler is
 * registered with Rewired while the component is enabled and removed again on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Rewired;

public class GoToNextStage : MonoBehaviour
{
    private Player m_playerInput;

    private void OnEnable()
    {
        m_playerInput = ReInput.players.GetPlayer(0);

        m_playerInput.AddInputEventDelegate(GoToNext, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Esquiva");
    }

    private void OnDisable()
    {
        m_playerInput.RemoveInputEventDelegate(GoToNext);
    }

    private void GoToNext(InputActionEventData data)
    {
        SceneManager.LoadScene("Loading");
    }
}
