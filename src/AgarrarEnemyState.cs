/*
 * Makes an enemy close in on the player and grab them. The player's
 * PlayerStateManager.m_isBeingPersecuted flag is shared between grabbers: InitValues sets it when
 * an enemy starts chasing, and FinishState clears it. A grabber without m_ignoraOtrosAgarradores
 * holds back while another grabber holds the flag. Once the enemy is within
 * m_distanciaParaAgarrar, PlayerCaught.PlayerGetCaught decides whether the grab happens, and a
 * DOTween move places the enemy at its holding distance.
 */
using DG.Tweening;
using UnityEngine;
using Velberen.ZPIW.Entities;

[CreateAssetMenu(menuName = "States/Enemies/Agarrar")]
public class AgarrarEnemyState : EnemyState
{
    /// <summary>
    /// Scratch values rebuilt in UpdateState before each use; they are stored on the state asset,
    /// not on the enemy.
    /// </summary>
    protected Vector3 m_directionToPlayer;
    protected float m_distanceToPlayer;
    public override void InitializeState(Enemy e)
    {
        e.SetPlayerTransform();
        e.m_isAiActive = true;
        e.m_vaAgarrar = true;
        // Goes on only if this enemy ignores other grabbers or the player is not already being
        // chased; otherwise the chase values stay unset and UpdateState may start the chase later.
        if (!(e.m_currentBehaviour.m_ignoraOtrosAgarradores||(!e.m_currentBehaviour.m_ignoraOtrosAgarradores && !e.m_mainPlayerTransform.GetComponent<PlayerStateManager>().m_isBeingPersecuted))) return;
        InitValues(e);
    }
    public override void ResumeState(Enemy enemy)
    {
    }
    private static void InitValues(Enemy e)
    {
        Debug.Log(e.name + " INICIA LOS VALORES DE SU AGARRE CORRECTAMENTE");
        e.m_animator.SetBool("IsParado", false);
        // Runs only when ignoring other grabbers; otherwise it walks in, which makes UpdateState
        // use m_speed instead of m_runSpeed.
        e.m_animator.SetBool("IsRunning", e.m_currentBehaviour.m_ignoraOtrosAgarradores);
        e.m_animator.SetInteger("WalkMode",0 );
        e.m_mirarAlJugador = true;
        e.m_isPursuingPlayer = true;
        // Claims the player, so grabbers that respect others hold off until FinishState releases
        // the claim.
        e.m_mainPlayerTransform.GetComponent<PlayerStateManager>().m_isBeingPersecuted = true;
    }
    public override void UpdateState(Enemy e)
    {
        if (!e.m_currentBehaviour.m_ignoraOtrosAgarradores && !e.m_isPursuingPlayer)
        {
            // A stopped grabber stays idle while another enemy holds the claim, and takes it over
            // through InitValues once the claim is released.
            if (e.m_animator.GetBool("IsParado") && e.m_mainPlayerTransform.GetComponent<PlayerStateManager>().m_isBeingPersecuted) return;
            if (e.m_animator.GetBool("IsParado") && !e.m_mainPlayerTransform.GetComponent<PlayerStateManager>().m_isBeingPersecuted)
            {
            InitValues(e);
            }
        }
        // While holding the player or dead, it does not approach: it either walks off along -x or
        // keeps facing the player.
        if (e.m_isAgarrando || e.m_isDead)
        {

            if (e.m_isGoingAway)
            {
                e.m_transform.position += Vector3.left * e.m_currentIaData.m_runSpeed * Time.deltaTime;
                e.m_transform.LookAt(e.m_transform.position + Vector3.left);
            }
            else if (e.m_isAgarrando && !e.m_isDead && e.m_mirarAlJugador)
            {
                e.transform.LookAt(e.m_mainPlayerTransform.position);
            }

            return;
        }

        m_directionToPlayer = e.m_mainPlayerTransform.position - e.m_transform.position;
        m_distanceToPlayer = m_directionToPlayer.magnitude;
        // Dividing by the distance leaves a unit vector, so the speeds below are in units per
        // second.
        m_directionToPlayer /= m_distanceToPlayer;

        if (e.m_animator.GetBool("IsRunning"))
            e.m_transform.position += m_directionToPlayer * e.m_currentIaData.m_runSpeed * Time.deltaTime;
        else
            e.m_transform.position += m_directionToPlayer * e.m_currentIaData.m_speed * Time.deltaTime;


        // Checked after this frame's move, so a step that crosses the threshold can grab in the
        // same frame.
        if (Vector3.Distance(e.m_transform.position, e.m_mainPlayerTransform.position) < e.m_currentBehaviour.m_distanciaParaAgarrar)
        {
            // Grabbers that ignore others try the grab even when m_canReact is false.
            if(e.m_mainPlayerTransform.GetComponent<PlayerCaught>().m_canReact.Value||e.m_currentBehaviour.m_ignoraOtrosAgarradores)
            {
                // Frame counts are converted to seconds assuming 60 frames per second, e.g. 30
                // frames gives 0.5 s.
                e.m_isAgarrando = e.m_mainPlayerTransform.GetComponent<PlayerCaught>().PlayerGetCaught(e.m_transform, e.m_currentBehaviour.m_frameParaAgarrar / 60f);
                if (e.m_isAgarrando)
                {
                    e.m_animator.SetBool("IsRunning", false);

                    e.m_animator.SetTrigger("Grab");

                    e.m_currentBehaviour.m_currentFrameToCatch = 0;

                    // Tweens to a point m_distanciaAgarrando back from the player along the
                    // approach line, over the same duration given to PlayerGetCaught; e.g. coming
                    // from the player's -x side with a distance of 1, the enemy ends 1 unit on
                    // that side of the player.
                    e.m_transform.DOMove(e.m_mainPlayerTransform.position + m_directionToPlayer.normalized * -e.m_currentBehaviour.m_distanciaAgarrando, e.m_currentBehaviour.m_frameParaAgarrar / 60f);
                }
            
            }
            
        }
    }
    public override void FinishState(Enemy e)
    {
        // Releases the player's claim if this enemy was grabbing, chasing or not stopped, so a
        // waiting grabber can take over.
        if(e.m_isAgarrando || !e.m_animator.GetBool("IsParado") || e.m_isPursuingPlayer)
        {
            if(e.m_debug) Debug.Log(e.name + " estaba persiguiendo o agarrando al jugador; Marca al jugador como libre de persecutores");
            e.m_mainPlayerTransform.GetComponent<PlayerStateManager>().m_isBeingPersecuted = false;
        }
    }

    
    public void LookToPlayerWhileGrabbing()
    {
    }
}
