/*
 * Runs a charging enemy through repeated laps. It walks at m_speed toward the player, switches to
 * running within m_distanciaParaEmpezarACorrer, and within m_distanciaParaArremeter locks its
 * facing and charges in a straight line. ChargeToAttack lands one melee hit per charge after a
 * timed delay. An exploding enemy dies with that hit; a normal one either fades and dies after
 * m_maxLaps laps or reappears at a configured point for another lap. Running particles come from
 * the object pool and stay parented to the enemy until the charge starts. Settings and per-lap
 * counters live on e.m_currentBehaviour.
 */
using System.Collections;
using UnityEngine;
using Velberen.Plugins.Utils;
using PelvaNix;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Entities;
using DG.Tweening;

[CreateAssetMenu(menuName = "States/Enemies/Arremeter")]
public class ArremeterEnemyState : EnemyState
{
       /// <summary>
       /// Layers passed to DoMeleeDamageToPlayer, for both the explosion and the plain charge hit.
       /// </summary>
       public LayerMask m_layerMask;                                
    /// <summary>
    /// Unit vector and distance to the player, refreshed by UpdateDirectionToPlayer at the start of
    /// every UpdateState.
    /// </summary>
    private Vector3 m_directionToPlayer;
    private float m_distanceToPlayer;

    private float m_reappearDelay = .8F;

    public override void InitializeState(Enemy e)
    {
        e.SetPlayerTransform();
        e.m_animator.SetBool("CanPlayDamageAnimations", e.m_data.m_ia.m_detenerseAlRecibirDanyo);
        e.m_animator.SetBool("IsParado", false);
        e.m_currentBehaviour.InitArremeter(e);
        e.m_chargesToExplosion = false;
        // Resets the charge timer, lap counter and reappear index, so every entry into this state
        // starts from lap zero and the first point; m_maxLaps is drawn once here from the
        // m_numeroDeArremetidas range.
        e.m_currentChargeSteep = 0;
        e.m_currentBehaviour.m_currentReappearIndex = 0;
        e.m_currentBehaviour.m_rotationOffset = 45;
        e.m_currentBehaviour.m_currentLap = 0;
        e.m_currentBehaviour.m_maxLaps = (int)Random.Range(e.m_currentBehaviour.m_numeroDeArremetidas.x, e.m_currentBehaviour.m_numeroDeArremetidas.y);
        e.m_mirarEnDireccion = e.m_currentBehaviour.m_mirarEnDireccion;
        e.m_mirarAlJugador = true;
        e.m_isAiActive = true;
        e.m_canCharge = true;
        e.m_hasCharged = false;

        // The shadow is hidden during the approach and shown again, with a 0.5 s fade, when the
        // charge begins.
        if (e.m_currentBehaviour.m_ocultarSombraAlCargar)
            e.m_shadow.SetVisibility(false, 0.25F, false);

        // If the enemy starts inside running range, it skips the walk: it faces the player at its
        // own height and starts running with particles at once.
        if (Vector3.Distance(e.m_transform.position, e.m_mainPlayerTransform.position) < e.m_currentBehaviour.m_distanciaParaEmpezarACorrer)
        {
            e.m_transform.LookAt(new Vector3(e.m_mainPlayerTransform.position.x, e.transform.position.y, e.m_mainPlayerTransform.position.z));
            e.m_animator.SetBool("IsRunning", true);

            if (e.m_debug) Debug.Log("<color=#ffaf0a>" + e.name + " pasa a correr mientras arremete</color>");

            if (e.m_currentBehaviour.m_particlesWhileRunning != null)
            {
                e.m_currentRunningParticles = ObjectPoolingManager.Instance.GetObject(e.m_currentBehaviour.m_particlesWhileRunning);
                e.m_currentRunningParticles.transform.position = e.transform.position;
                e.m_currentRunningParticles.transform.SetParent(e.transform);
            }
        }
    }

    /// <summary>
    /// Clears the charge flags so UpdateState goes back to approaching and ChargeToAttack can hit
    /// again; unlike InitializeState, it leaves the lap count, reappear index and
    /// m_currentChargeSteep as they are.
    /// </summary>
    public override void ResumeState(Enemy enemy)
    {
        enemy.m_animator.SetBool("IsParado", false);
        enemy.m_animator.SetBool("CanPlayDamageAnimations", enemy.m_data.m_ia.m_detenerseAlRecibirDanyo);

        enemy.m_canCharge = true;
        enemy.m_isCharging = false;
        enemy.m_hasCharged = false;

        enemy.m_mirarAlJugador = true;
        enemy.m_rotationSpeed = 3600;
    }

    public override void UpdateState(Enemy e)
    {
        // Refreshed before the m_canCharge check, so the direction stays current even while the
        // enemy is held still.
        UpdateDirectionToPlayer(e);

        if (!e.m_canCharge) return;

        if (e.m_isCharging)
        {
            // During a charge the direction to the player is ignored: ChargeToAttack moves along
            // the facing locked when the charge began.
            ChargeToAttack(e);
        }
        else if (e.m_animator.GetBool("IsRunning"))
        {
            // Carga
            e.m_transform.position += m_directionToPlayer * e.m_currentIaData.m_runSpeed * Time.deltaTime;

            if (Vector3.Distance(e.m_transform.position, e.m_mainPlayerTransform.position) < e.m_currentBehaviour.m_distanciaParaArremeter)
            {
                // Both look modes are turned off so the rotation set below stays fixed for the
                // whole charge; the player's height is dropped, so the charge runs flat.
                e.m_mirarEnDireccion = false;
                e.m_mirarAlJugador = false;
                Vector3 posicion = e.m_mainPlayerTransform.position;
                posicion.y = e.transform.position.y;
                posicion -= e.transform.position;
                Vector3 direction = posicion.normalized;
                e.transform.rotation = Quaternion.LookRotation(direction);


                e.m_animator.SetTrigger("Charge");
                e.m_targetMovement = e.m_mainPlayerTransform.position;
                e.m_isCharging = true;

                if (e.m_currentBehaviour.m_soundAtCharge != null)
                    AudioManager.Instance.Play(e, e.m_currentBehaviour.m_soundAtCharge, true, e.transform, Vector3.up * 0.5F);

                // Copied when each charge begins, so ChargeToAttack chooses between exploding and
                // a plain hit per charge.
                e.m_chargesToExplosion = e.m_currentBehaviour.m_explota;

                // Detaches the particles before disabling them, and clears the reference so the
                // running branch can take new particles on a later lap.
                if (e.m_currentRunningParticles != null)
                {
                    e.m_currentRunningParticles.transform.SetParent(null);
                    e.m_currentRunningParticles.GetComponent<ParticleSystemInstance>().DisableParticles();
                    e.m_currentRunningParticles = null;
                }

                if (e.m_currentBehaviour.m_ocultarSombraAlCargar)
                    e.m_shadow.SetVisibility(true, 0.5F, true);

                if (e.m_debug) Debug.Log("<color=#ffaf0a>" + e.name + " comienza a cargar contra el jugador</color>");
            }
            else if (e.m_currentBehaviour.m_particlesWhileRunning != null && e.m_currentRunningParticles == null)
            {
                e.m_currentRunningParticles = ObjectPoolingManager.Instance.GetObject(e.m_currentBehaviour.m_particlesWhileRunning);
                e.m_currentRunningParticles.transform.position = e.transform.position;
                e.m_currentRunningParticles.transform.SetParent(e.transform);
            }
        }
        else
        {
            // Movimiento hacia el jugador
            e.m_transform.position += m_directionToPlayer * e.m_currentIaData.m_speed * Time.deltaTime;

            if (Vector3.Distance(e.m_transform.position, e.m_mainPlayerTransform.position) < e.m_currentBehaviour.m_distanciaParaEmpezarACorrer)
            {
                // Same switch to running as in InitializeState, but without turning to face the
                // player.
                e.m_animator.SetBool("IsRunning", true);

                if (e.m_debug) Debug.Log("<color=#ffaf0a>" + e.name + " pasa a correr mientras arremete</color>");

                if (e.m_currentBehaviour.m_particlesWhileRunning != null)
                {
                    e.m_currentRunningParticles = ObjectPoolingManager.Instance.GetObject(e.m_currentBehaviour.m_particlesWhileRunning);
                    e.m_currentRunningParticles.transform.position = e.transform.position;
                    e.m_currentRunningParticles.transform.SetParent(e.transform);
                }
            }
        }
    }

    private void UpdateDirectionToPlayer(Enemy e)
    {
        m_directionToPlayer = e.m_mainPlayerTransform.position - e.m_transform.position;
        // With m_rotarHorizontalAlMirarAlJugador off, the height difference is dropped; e.g. an
        // offset of (3, 2, 4) becomes (3, 0, 4), giving a distance of 5 and a direction of (0.6,
        // 0, 0.8).
        if (!e.m_data.m_ia.m_rotarHorizontalAlMirarAlJugador)
            m_directionToPlayer.y = 0;

        m_distanceToPlayer = m_directionToPlayer.magnitude;
        m_directionToPlayer /= m_distanceToPlayer;
    }

    private void ChargeToAttack(Enemy e)
    {
        // Moves along the facing set when the charge started, so the enemy runs through the spot
        // where the player was.
        e.m_transform.position += e.m_transform.forward * e.m_currentIaData.m_runSpeed * Time.deltaTime;
        e.m_currentChargeSteep += Time.deltaTime;

        // The hit lands after twice m_frameParaGolpear, counted at 60 frames per second; e.g. 30
        // frames gives 1 s of charging. m_hasCharged keeps it to one hit while the forward motion
        // goes on.
        if (e.m_currentChargeSteep >= (e.m_currentBehaviour.m_frameParaGolpear / 60f) * 2 && !e.m_hasCharged)
        {
            e.m_hasCharged = true;

            if (e.m_chargesToExplosion)
            {
                if (e.m_currentBehaviour.m_soundAtExplosion != null)
                    AudioManager.Instance.Play(e, e.m_currentBehaviour.m_soundAtExplosion);

                if (e.m_currentBehaviour.m_particlesAtExplosion != null)
                {
                    GameObject p = ObjectPoolingManager.Instance.GetObject(e.m_currentBehaviour.m_particlesAtExplosion);
                    p.transform.position = e.transform.position;
                }

                e.DoMeleeDamageToPlayer(e.m_currentBehaviour.m_radioDeDanyo, m_layerMask, e.m_currentBehaviour.m_soundAtAttack);
                if (e.m_debug) Debug.Log("<color=#ffaf0a>¡" + e.name + " ataca explotando con un radio de ataque de " + e.m_currentBehaviour.m_radioDeDanyo + "m !</color>");

                // An exploding enemy dies with its hit; clearing the flag keeps a later charge
                // from exploding unless the next charge copies the setting again.
                e.KillEnemy(false);
                e.m_chargesToExplosion = false;
            }
            else
            {
                if (e.m_debug) Debug.Log("<color=#ffaf0a>¡" + e.name + " ataca al arremeter con un radio de ataque de " + e.m_currentBehaviour.m_radioDeDanyo + "m !</color>");
                e.DoMeleeDamageToPlayer(e.m_currentBehaviour.m_radioDeDanyo, m_layerMask, e.m_currentBehaviour.m_soundAtAttack);

                // Only plain hits count as laps; m_arremetidasInfinitas makes the enemy keep
                // reappearing whatever the count.
                e.m_currentBehaviour.m_currentLap += 1;

                if (e.m_currentBehaviour.m_currentLap >= e.m_currentBehaviour.m_maxLaps && !e.m_currentBehaviour.m_arremetidasInfinitas)
                {
                    e.StartCoroutine(FadeAfterAttack(e));
                }
                else
                {
                    // Reads the point at m_currentReappearIndex in m_puntosDeRenacimiento; the
                    // point gives a world position, not one relative to the player.
                    IAZombieReappearPoint point = e.m_currentBehaviour.m_puntosDeRenacimiento[e.m_currentBehaviour.m_currentReappearIndex];

                    // No es la pos relativa al player, es la pos con respecto al mundo
                    Vector3 posicionDondeAparecer = point.m_posicion;
                    // The x of the point is mirrored before use, and the yaw offset follows the
                    // sign of the mirrored x; e.g. a point at x = -2 becomes x = 2 and gets +45
                    // degrees on top of m_initialDegreesOffset, while x = 0 adds no offset.
                    posicionDondeAparecer.x *= -1;

                    if (posicionDondeAparecer.x > 0)
                    {
                        e.m_currentBehaviour.m_rotationOffset = 45;
                    }
                    else if (posicionDondeAparecer.x < 0)
                    {
                        e.m_currentBehaviour.m_rotationOffset = -45;

                    }
                    else
                    {
                        e.m_currentBehaviour.m_rotationOffset = 0;

                    }
                    // The enemy reappears after m_tiempoParaEmpezarADesvanecerse, with the point's
                    // own animation length.
                    e.ReappearInTime(posicionDondeAparecer, Quaternion.Euler(new Vector3(0, e.m_initialDegreesOffset + e.m_currentBehaviour.m_rotationOffset, 0)), e.m_currentBehaviour.m_tiempoParaEmpezarADesvanecerse, point.m_duracionAnimacion);

                    if (e.m_debug) Debug.Log(e.name + " para de arremeter y se espera " + point.m_duracionAnimacion + " segundos con indice " + e.m_currentBehaviour.m_currentReappearIndex);
                }
            }
        }
    }

    /// <summary>
    /// Runs through the enemy's StartCoroutine, because the state asset is not a MonoBehaviour. It
    /// waits with the pause-aware wait, starts a 0.5 s mesh fade, then kills the enemy.
    /// </summary>
    IEnumerator FadeAfterAttack(Enemy e)
    {
        yield return e.WaitForSecondsWithPause(e.m_currentBehaviour.m_tiempoParaEmpezarADesvanecerse);
        e.FadeMeshes(0.5F, false);
        e.KillEnemy(false);
    }
}
