/*
 * Runs a three-tower boss as a chain of coroutines. SetState records the state and starts one
 * coroutine, and every state coroutine except QueenFalling ends by entering another state:
 * startQueen leads to Idle, and Idle leads to a tower change (Moving) or an attack (Attacking),
 * both of which return to Idle through GoToIdle. The towers' collision volumes read
 * m_canTowersReceiveDamage and call OnTowerDestroyed. That method stops all running coroutines,
 * removes the tower from m_availableTowerIds and starts TowerFalling, or QueenFalling when none
 * remain. QueenFalling spawns m_nextEnemy and destroys this object. Tower ids serve both as
 * indices into m_towers and as the animator's tower integers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using Velberen.Plugins.Data;
using Velberen.ZPIW.Utils;
using Velberen.ZPIW.Managers;
using PelvaNix;
using Velberen.ZPIW.Entities.Enemies;
using Velberen.Plugins.Utils;
using System.Linq;

namespace Velberen.ZPIW.Entities.Enemies
{
    public class ReinaTorres : Enemy
    {
        /// <summary>
        /// Each value maps to one coroutine in SetState. ST_START_QUEEN runs the intro wait before
        /// the first idle.
        /// </summary>
        public enum ReinaTorresState
        {
            ST_IDLE,            // Esta de forma inmóvil

            ST_MOVING,          // Esta girando a otra localizacion. Acaba esta movimiento y pasa automaticamente a IDLE
            ST_ATTACKING,       // Lanza el ataque de la zona pertinente. Acaba y pasa a idle

            ST_TOWER_FALLING,   // Referente a cuando la torre se esta cayendo al haber sido destruida. Acaba y pasa a IDLE
            ST_QUEEN_FALLING,    // La torre en la que estaba la reina ha sido destruida y por tanto la reina cae y pasa a la siguiente fase

            ST_START_QUEEN
        }

        public Vector3 m_posicionCamara;
        public Vector3 m_objetivoCamara;

        public GameObject m_attackParticles;
        public GameObject m_idleParticles;
        public GameObject m_endIdleParticles;
        public GameObject m_takeOffParticles;
        public GameObject m_landedParticles;
        public GameObject m_fallParticles;
        public Transform m_fallParticlesOrigin;
        public Transform m_attackParticlesOrigin;
        public Transform m_idleParticlesOrigin;
        public Transform m_takeOffParticlesOrigin;
        public Transform m_landedParticlesOrigin;
        public GameObject m_impactCoreParticles;

        /// <summary>
        /// Tower the queen starts on. Awake copies it to m_currentTowerId and to the animator's
        /// currentTower.
        /// </summary>
        public int m_initialTOwerId;

        public int m_attackZonesCount;

        /// <summary>
        /// QueenFalling spawns this at m_idleParticlesOrigin just before this object is destroyed.
        /// </summary>
        public GameObject m_nextEnemy;


        [Title("Sonidos", null, TitleAlignments.Left, true, true)]
        public AudioData m_takeOffSound;
        public AudioData m_landSound;
        public AudioData m_spinKingSoundFile;
        public AudioData m_kingAttackSoundFile;
        public AudioData m_aparecerTorreIzquierda;
        public AudioData m_aparecerTorreDerecha;
        public AudioData m_torreCentralAsomarseUnPoco;
        public AudioData m_torreCentralAsomarseUnPocoSonidoPolvo;
        public AudioData m_torreCentralAlCrecerConReinaEncima;
        public AudioData m_aparicionDelRey;
        public AudioData m_choqueDelReyConElSuelo;
        public AudioData m_bajadaDelTrono;
        public AudioData m_impactoTronoConTorreCentral;
        public AudioData m_saltoDeLaReinaATorreCentral;
        public AudioData m_reinaAlLLegarATorreCentral;

        /// <summary>
        /// Camera orientation applied when the last tower falls.
        /// </summary>
        public CameraOrientationEvent m_orientationBreakDance;

        /// <summary>
        /// Indexed by tower id. m_availableTowerIds, m_currentTowerId and m_lastTowerDestroyed all
        /// index into this list, so a tower's position in it must match its id.
        /// </summary>
        public List<QueenTowerData> m_towers;

        /// <summary>
        /// Written by SetState. Read only by ChangeToAnotherTower, so that a second Moving
        /// coroutine is not started.
        /// </summary>
        private ReinaTorresState m_currentQueenState;

        // Torres disponibles -> Las ids de volumen y torre de las torres que aun están levantadas
        private List<int> m_availableTowerIds;

        private ReinaTorresState m_currentReinaState;
        /// <summary>
        /// Tower the queen stands on. After a jump only UpdateCurrentTowerWithDelay changes it, a
        /// few frames later, so during those frames it still names the tower being left.
        /// </summary>
        private int m_currentTowerId;
        private float m_remainingTimeToTakeOffParticles;
        private float m_remainingTimeToLandedParticles;
        /// <summary>
        /// Seconds left in Idle before the next action. Reset to 3 by GoToIdle and at the end of
        /// Idle.
        /// </summary>
        private float m_remainingTimeToDoAction;
        /// <summary>
        /// Seconds from the start of an attack until its impact effects; set by DoAttack.
        /// </summary>
        private float m_remainingTimeToImpact;
        private float m_remainingTimeToFallTower;
        private float m_remainingTimeToFallingParticles;
        /// <summary>
        /// Length of the Moving state in seconds, taken from the chosen transition.
        /// </summary>
        private float m_remainingTimeToFinalizeMovement;

        /// <summary>
        /// How long TowerFalling waits before swapping in the broken tower mesh.
        /// </summary>
        private float m_currentFallingTowerDeathDuration;

        private float m_xMin;
        private float m_xMax;

        /// <summary>
        /// Set after a tower change so that the next Idle attacks, which rules out two changes in a
        /// row.
        /// </summary>
        private bool m_lastWasChangeTower;

        /// <summary>
        /// Pooled idle effect parented to m_attackParticlesOrigin. Null when none is playing.
        /// </summary>
        private GameObject m_currentIdleParticles;
        private Vector3 m_idleOrientedPoint;
        private Vector3 m_attackOrientedPoint;
        private Vector3 m_takeOffOrientedPoint;
        private Vector3 m_landedOrientedPoint;
        private Vector3 m_fallOrientedPoint;
        private int m_currentDestroyTowerId;
        /// <summary>
        /// Each tower's collision volume reads this before applying damage. It is true in the intro
        /// and in Idle, and cleared when an attack, a tower change or a tower destruction starts.
        /// </summary>
        [HideInInspector]
        public bool m_canTowersReceiveDamage;
        /// <summary>
        /// Torre destruida con id de la torre (no del volumen)
        /// </summary>
        private int m_lastTowerDestroyed;

        /// <summary>
        /// Found on the main camera or its parents in Awake. Used for camera events and
        /// orientations.
        /// </summary>
        private CameraOrientation m_cameraOrientation;

        private void Awake()
        {
            base.Awake();
            m_canTowersReceiveDamage = true;
            // Stays -1 until a tower falls. QueenFalling and TowerFalling index m_towers with it,
            // and they only start after OnTowerDestroyed has set it.
            m_lastTowerDestroyed = -1;

            m_currentTowerId = m_initialTOwerId;

            // The animator starts on the same tower as m_currentTowerId.
            // UpdateCurrentTowerWithDelay keeps the two in step afterwards.
            m_animator.SetInteger("currentTower", m_currentTowerId);
            // startQueen enters ST_IDLE directly rather than through GoToIdle, so this is the
            // timer for the first idle.
            m_remainingTimeToDoAction = 3;
            m_remainingTimeToTakeOffParticles = 0;
            m_remainingTimeToLandedParticles = 0;
            m_lastWasChangeTower = false;

            m_cameraOrientation = Camera.main.GetComponentInParent<CameraOrientation>();
            
            // Añadimos las torres activas

            m_availableTowerIds = new List<int>();
            // Ids 0, 1 and 2 are fixed here, so m_towers needs at least three entries. This order
            // also decides GetTowerToGoWhenDerrumbe's choice.
            m_availableTowerIds.Add(0);
            m_availableTowerIds.Add(1);
            m_availableTowerIds.Add(2);
            //PARTE DE INTRO
            AudioManager.Instance.PlayDelayed(this.m_towers[0].m_mesh, m_aparecerTorreIzquierda, 5.5f, true, null, this.m_towers[0].m_mesh.transform.position);
            // Intro sounds are scheduled from Awake with delays in seconds, so they share their
            // start with startQueen's 8.6 + 2 second wait. Tower sounds play at each tower mesh's
            // position.
            AudioManager.Instance.PlayDelayed(this.m_towers[2].m_mesh, m_aparecerTorreDerecha, 4.5f, true, null, this.m_towers[2].m_mesh.transform.position);
            AudioManager.Instance.PlayDelayed(this.m_towers[1].m_mesh, m_torreCentralAsomarseUnPoco, 1.6666666f, true, null, this.m_towers[1].m_mesh.transform.position);
            AudioManager.Instance.PlayDelayed(this.m_towers[1].m_mesh, this.m_torreCentralAsomarseUnPocoSonidoPolvo, 1.6666666f, true, null, this.m_towers[1].m_mesh.transform.position);
            AudioManager.Instance.PlayDelayed(this, this.m_torreCentralAlCrecerConReinaEncima, 7.266667f, true, null, this.m_towers[1].m_mesh.transform.position);
            AudioManager.Instance.PlayDelayed(this, m_aparicionDelRey, 2.2666667f);
            AudioManager.Instance.PlayDelayed(this, m_choqueDelReyConElSuelo, 2.5333333f);
            AudioManager.Instance.PlayDelayed(this.m_towers[1].m_mesh, m_bajadaDelTrono, 3.3333333f, true, null, this.m_towers[1].m_mesh.transform.position);
            AudioManager.Instance.PlayDelayed(this.m_towers[1].m_mesh, m_impactoTronoConTorreCentral, 3.6666667f, true, null, this.m_towers[1].m_mesh.transform.position);
            AudioManager.Instance.PlayDelayed(this, m_saltoDeLaReinaATorreCentral, 6.5f);
            AudioManager.Instance.PlayDelayed(this, m_reinaAlLLegarATorreCentral, 6.8f, true, null, this.m_towers[1].m_mesh.transform.position + Vector3.up);        
            // Starts the intro. Nothing else acts until it enters ST_IDLE after at least 10.6
            // seconds of unpaused time.
            this.SetState(ReinaTorresState.ST_START_QUEEN);
        }

        public override void Start()
        {
            base.Start();

            m_xMin = LevelManager.Instance.m_levelData.m_sceneXMin;
            m_xMax = LevelManager.Instance.m_levelData.m_sceneXMax;

            // The boss root sits at the world origin, so its children keep their prefab offsets
            // from that point.
            transform.position = new Vector3(0, 0, 0);
        }


        /// <summary>
        /// Example: the queen is on tower 1 and the list is [0,1,2]. Tower 1 falls and the list
        /// becomes [0,2]. GetTowerToGoWhenDerrumbe picks 0, the queen jumps there, and
        /// ST_TOWER_FALLING waits the destroyed-tower transition time before idling on tower 0.
        /// </summary>
        public void OnTowerDestroyed(int towerJustDestroyedID)
        {
            // Blocks further tower damage until GoToIdle, so a second tower cannot fall while this
            // one is collapsing.
            m_canTowersReceiveDamage = false;
            bool success = false;

            // Cancels the running state coroutine and any pending delayed camera, particle or
            // current-tower update, because this method chooses the next state itself.
            this.StopAllCoroutines();

            if (m_debug)
            {
                Debug.Log("<color=#FF857B>¡Se acaba de destruir la torre " + towerJustDestroyedID + "!</color>");

                Debug.Log("La lista esta: \n");

                foreach (var igual in m_availableTowerIds)
                {
                    Debug.Log(igual + "\n");
                }
            }



            // Recorremos la lista buscando la id de la torre destruida y la eliminamos

            for (int i = 0; i < m_availableTowerIds.Count; i++)
            {
                // Removes only the first match; the list holds each id once.
                if (towerJustDestroyedID == m_availableTowerIds[i])
                {
                    Debug.Log("Borro la posicion de las disponibles " + i + " que es donde esta el m_available:" + m_availableTowerIds[i]);

                    m_availableTowerIds.RemoveAt(i);
                    success = true;
                    break;
                }

            }
            Debug.Log("La lista se queda: \n");
            foreach (var igual in m_availableTowerIds)
            {
                Debug.Log(igual + "\n");
            }

            // An id not in the list, such as a second report for the same tower, returns here
            // without touching the animator or the state.
            if (!success)
            {
                Debug.LogError("Se esta queriendo destruir una torre que no esta entre las torres disponibles");
                return;
            }

            Debug.Log("Seteo el integer del animator del currentDestroyTower a " + towerJustDestroyedID);
            // Tells the animator which tower collapses. m_lastTowerDestroyed keeps the same id for
            // the falling coroutines.
            m_animator.SetInteger("CurrentDestroyTower", towerJustDestroyedID);
            m_lastTowerDestroyed = towerJustDestroyedID;

            bool isInCurrentTower = false;
            bool isCurrentTowerTheDestroyed = m_currentTowerId == towerJustDestroyedID;
            // True once the list is empty, that is when the third tower has fallen.
            bool isLastTowerDestroyed = !m_availableTowerIds.Any();
            // Stays the queen's tower unless she must jump, so the lookups below use her own tower
            // when she stays.
            int nextTower = m_currentTowerId;

            if (isCurrentTowerTheDestroyed)
            {
                if (m_debug)
                {
                    Debug.Log("<color=#FF857B>¡SE HA DESTRUIDO LA TORRE EN LA QUE ESTA LA REINA!</color>");
                }

                AudioManager.Instance.Stop(this, m_spinKingSoundFile);
                // The destroyed tower was removed above, so GetTowerToGoWhenDerrumbe returns the
                // first tower left in list order.
                if (!isLastTowerDestroyed)
                {
                    //Tengo que saltar a una de las torres que aun queden
                    nextTower = GetTowerToGoWhenDerrumbe();

                    if (m_debug)
                    {
                        Debug.Log("Peor aun queda al menos otra torre asi que salto a una de ellas, la " + nextTower);
                    }

                    m_animator.SetInteger("NextTower", nextTower);
                    TransicionQueenTower transition;

                    // Each tower's m_transiciones holds one entry per other tower. Entry 0 is used
                    // when its m_desde is the tower being left, otherwise entry 1. Example: when
                    // jumping from 1 to 0, tower 0's entry 0 is used if its m_desde is 1.
                    if (m_towers[nextTower].m_transiciones[0].m_desde == m_currentTowerId)
                    {
                        transition = m_towers[nextTower].m_transiciones[0];
                    }
                    else
                    {
                        transition = m_towers[nextTower].m_transiciones[1];
                    }

                    // The camera switches halfway through the jump animation.
                    StartCoroutine(SetCameraWithDelay(transition.m_tiempoAnimacionCambio / 2, m_towers[nextTower].m_camara));
                }
                // Also set when this was the last tower, where the branch below returns before it
                // is read.
                isInCurrentTower = true;

                //Si estaba en idle (que ahora no)
                StopIdleParticles(true);
            }
            else
            {
                if (m_debug)
                {
                    Debug.Log("No se ha destruido la torre de la reina");
                }
                isInCurrentTower = false;

                // Whichever tower falls, the spin sound started in Idle is stopped.
                AudioManager.Instance.Stop(this, m_spinKingSoundFile);
                StopIdleParticles();

            }
            TransicionQueenTower tr; 

                // The same transition choice is made again for every case. When the queen stays,
                // nextTower is her own tower.
                if (m_towers[nextTower].m_transiciones[0].m_desde == m_currentTowerId)
                {
                    tr = m_towers[nextTower].m_transiciones[0];
                }
                else
                {
                    tr = m_towers[nextTower].m_transiciones[1];
                }
                Debug.Log("la transicion es por tanto desde " + tr.m_desde + " hasta " + m_towers[nextTower].m_id);

            // El final
            if (isLastTowerDestroyed)
            {

                if (m_debug)
                {
                    Debug.Log("<color=#8AFFAA>La reina pasa al estado de BreakDance al no quedar mas torres, se activa el estado de queen falling y su evento</color>");
                }

                //Se activa el evento correspondiente
                m_cameraOrientation.OrientateCamera(this.m_orientationBreakDance);

                // The state-change event comes from nextTower, which here is still the queen's
                // tower because no jump was chosen.
                EventManager.Instance.SearchForEvent(this.m_towers[nextTower].m_eventoCambioEstado);

                m_animator.SetTrigger("Caer");
                // QueenFalling replaces this boss with m_nextEnemy after 3 seconds.
                this.SetState(ReinaTorresState.ST_QUEEN_FALLING);

                return;
            }
            else //Aun quedan torres
            {
                if (m_debug)
                {
                    Debug.Log("Aun quedan torres, no se pasa a la siguiente fase");
                }
                if (isInCurrentTower)
                {
                    if (m_debug)
                    {
                        Debug.Log("Como es la torre en la que estaba la reina, tengo que hacer el cambio. actualizo el current tower 2 frames despues");
                    }
                    // Se arregla el current tower un par de frames despues
                    StartCoroutine(this.UpdateCurrentTowerWithDelay(nextTower));
                    // Destroyed-tower frame counts are divided by 30, while a normal jump uses 60.
                    // For example, a value of 45 lands the particles after 1.5 seconds.
                    StartCoroutine(InstantiateWithDelay(tr.m_frameParticulasAterrizarAlSerDestruido / 30, this.m_landedParticles, this.m_landedParticlesOrigin));
                    StartCoroutine(InstantiateWithDelay(tr.m_frameParticulasSaltarAlSerDestruido / 30, this.m_takeOffParticles, this.m_takeOffParticlesOrigin));

                    // TowerFalling waits this long, so the mesh swap and the next idle come at the
                    // end of the jump.
                    m_currentFallingTowerDeathDuration = tr.m_tiempoAnimacionCambioAlSerDestruido;
                }
                else
                {
                    // When the queen stays, the collapse wait is a fixed 2.65 seconds.
                    m_currentFallingTowerDeathDuration = 2.65f;
                }

                // Only Moving reads this value. TowerFalling uses
                // m_currentFallingTowerDeathDuration instead.
                this.m_remainingTimeToFinalizeMovement = tr.m_tiempoAnimacionCambioAlSerDestruido;
                m_animator.SetTrigger("DerrumbarTorre");
                this.SetState(ReinaTorresState.ST_TOWER_FALLING);
                return;
            }
        }

        /// <summary>
        /// Returns the first listed tower other than the current one, so the choice follows list
        /// order and is not random. Returns -1 when none is left. OnTowerDestroyed only calls it
        /// while a tower remains.
        /// </summary>
        private int GetTowerToGoWhenDerrumbe()
        {
            for (int i = 0; i < m_availableTowerIds.Count; i++)
            {
                if (m_availableTowerIds[i] != m_currentTowerId)
                {
                    return m_availableTowerIds[i];
                }
            }        
            Debug.LogError("Estoy pidiendo que la reina se pase de torre pero no queda ninguna");
            return -1;
        }

        /// <summary>
        /// More than one standing tower means there is somewhere to jump.
        /// </summary>
        private bool CanChangeToAnotherTower()
        {
            return m_availableTowerIds.Count > 1;
        }

        /// <summary>
        /// Starts a random jump to another standing tower. With fewer than two towers it returns
        /// false and changes nothing, and Idle then attacks instead.
        /// </summary>
        private bool ChangeToAnotherTower()
        {
            // Seleccionar torre a la cual saltar y tomar posición
            int anotherTowerId = GetAnotherTowerToGo();
            if (anotherTowerId < 0)
            {
                return false;
            }
           
            TransicionQueenTower t;

            if (m_towers[anotherTowerId].m_transiciones[0].m_desde == m_currentTowerId)
            {
                t = m_towers[anotherTowerId].m_transiciones[0];
            }
            else
            {
                t = m_towers[anotherTowerId].m_transiciones[1];
            }

            m_animator.SetInteger("NextTower", anotherTowerId);
            m_animator.SetTrigger("CambioTorre");

            // Ajustar la camara
            StartCoroutine(SetCameraWithDelay(t.m_tiempoAnimacionCambio / 2, m_towers[anotherTowerId].m_camara));

            // Se arregla el current tower un par de frames despues
            StartCoroutine(UpdateCurrentTowerWithDelay(anotherTowerId));

            // Inicia las partículas de la torre en la que cae
            StartCoroutine(InstantiateWithDelay(t.m_frameParticulasAterrizar / 60, this.m_landedParticles, this.m_landedParticlesOrigin));
            // Normal-jump frame counts are converted at 60 per second. For example,
            // m_frameParticulasAterrizar 90 plays the landing particles and sound at 1.5 seconds.
            AudioManager.Instance.PlayDelayed(this, m_landSound, t.m_frameParticulasAterrizar / 60);


            // Inicia las partículas de la torre en la que esta cuando salta (tarda mas pq se cae mientras hace la animación)
            StartCoroutine(InstantiateWithDelay(t.m_frameParticulasSaltar / 60, this.m_takeOffParticles, this.m_takeOffParticlesOrigin));
            // The take-off particles and sound share the same delay.
            AudioManager.Instance.PlayDelayed(this, m_takeOffSound, t.m_frameParticulasSaltar / 60);

            // Cambio de estado
            if (this.m_currentQueenState != ReinaTorresState.ST_MOVING)
            {
                // When already moving, no second Moving coroutine is started and its timer is left
                // alone.
                this.m_remainingTimeToFinalizeMovement = t.m_tiempoAnimacionCambio;
                this.SetState(ReinaTorresState.ST_MOVING);

                // Efectos particulas
                StopIdleParticles(true);
            }
            // Damage stays off for the whole jump. GoToIdle at the end of Moving turns it back on.
            this.m_canTowersReceiveDamage = false;
            AudioManager.Instance.Stop(this, m_spinKingSoundFile);
            return true;
        }

        /// <summary>
        /// Waits with pauses taken into account, then runs the named camera event.
        /// </summary>
        public IEnumerator SetCameraWithDelay(float time, string cameraName)
        {
            yield return this.WaitForSecondsWithPause(time);
            m_cameraOrientation.CheckEvent(cameraName);
        }

        /// <summary>
        /// Waits out any pause, then three more frames, before moving m_currentTowerId and the
        /// animator to the new tower.
        /// </summary>
        public IEnumerator UpdateCurrentTowerWithDelay(int newTower)
        {
            while (m_isPause.Value)
            {
                yield return null;
            }
            yield return null;
            yield return null;
            yield return null;

            if (m_debug)
            {
                Debug.Log("Seteo el current tower a " + newTower);
            }
            
            m_currentTowerId = newTower;
            m_animator.SetInteger("currentTower", newTower);
        }

        /// <summary>
        /// Uses Instantiate rather than the pool. The origin's position is read when the wait ends.
        /// </summary>
        public IEnumerator InstantiateWithDelay(float time, GameObject objectToInstantiate, Transform originTransform)
        {
            yield return this.WaitForSecondsWithPause(time);
            Instantiate(objectToInstantiate, originTransform.position, Quaternion.identity);
        }

        /// <summary>
        /// Draws random ids until one differs from the current tower. For example, with the list
        /// [0,2] while on tower 2, it repeats until it draws 0.
        /// </summary>
        private int GetAnotherTowerToGo()
        {
            if (m_availableTowerIds.Count < 2)
            {
                Debug.LogError("no hay al menos 2 torres levantadas y no deberia llamarse a este metodo de 'GetAnotherTowerToGo'");
                return -1;
            }

            int nextTowerPosition;
            do
            {
                nextTowerPosition = m_availableTowerIds[Random.Range(0, m_availableTowerIds.Count)];
            }
            while (nextTowerPosition == m_currentTowerId);

            return nextTowerPosition;
        }

        /// <summary>
        /// Picks the attack zone from the target player's x: below -1.75 is zone 0, below 1.75 is
        /// zone 1, and anything else is zone 2. For example, x = 0.5 gives zone 1.
        /// </summary>
        private void DoAttack()
        {
            m_canTowersReceiveDamage = false;
            // Elegir zona para empezar el ataque
            AudioManager.Instance.Stop(this, m_spinKingSoundFile);
            int zone = 0;
            if (GetTargetPlayerPosition(true).x < -1.75f)
            {
                zone = 0;
            }
            else
            {
                if (GetTargetPlayerPosition(true).x < 1.75f)
                {
                    zone = 1;
                }
                else
                {
                    zone = 2;
                }

            }

            // The zone also indexes the current tower's m_ataques, so each tower needs entries 0
            // to 2 there.
            m_animator.SetInteger("NumeroAtaque", zone);
            m_animator.SetTrigger("Ataque");

            // Inicia las partículas de ataque
            if (m_debug)
            {
                Debug.Log("<color=#FF994E>¡Reina Torre comienza su ataque!</color> Zona " + zone + System.String.Empty);
            }
            // Attack particles replace the idle effect, with no end-idle burst.
            StopIdleParticles();

            GameObject attackParticles;


            attackParticles = ObjectPoolingManager.Instance.GetObject(this.m_attackParticles);
                

            attackParticles.transform.position = this.m_attackParticlesOrigin.position;
            attackParticles.transform.rotation = Quaternion.identity;


            // Tiempo estimado a que llegue el ataque y explote
            this.m_remainingTimeToImpact = m_towers[m_currentTowerId].m_ataques[zone].m_frameDeAtaque / 30;

            // Attacking waits m_frameDeAtaque / 30 seconds before the impact; 45 frames gives 1.5
            // seconds.
            this.SetState(ReinaTorresState.ST_ATTACKING);
        }

        /// <summary>
        /// Shared exit of Moving, Attacking and TowerFalling. It re-enables tower damage and
        /// restarts the 3-second action timer.
        /// </summary>
        private void GoToIdle()
        {
            m_canTowersReceiveDamage = true;
            this.m_remainingTimeToDoAction = 3;
            this.SetState(ReinaTorresState.ST_IDLE);
        }

        /// <summary>
        /// Skips the idle effect when none is active. Clearing the reference makes repeat calls
        /// skip it too.
        /// </summary>
        private void StopIdleParticles(bool endIdle = false)
        {

            if (m_currentIdleParticles != null)
            {
                // Unparented so it stops following the origin.
                m_currentIdleParticles.transform.SetParent(null);
                m_currentIdleParticles.GetComponent<ParticleSystemInstance>().DisableParticles();
                m_currentIdleParticles = null;
            }

            // endIdle adds a pooled end-of-idle burst at the idle origin, used when the queen
            // leaves her tower.
            if (endIdle && m_endIdleParticles != null)
            {
                GameObject endIdleParticles;

                endIdleParticles = ObjectPoolingManager.Instance.GetObject(this.m_endIdleParticles);
                    

                endIdleParticles.transform.position = this.m_idleParticlesOrigin.position;
            }
        }

        /// <summary>
        /// Starts a new coroutine without stopping the previous one. Callers only enter a state at
        /// the end of another state's coroutine, from Awake, or after StopAllCoroutines.
        /// </summary>
        private void SetState(ReinaTorresState newState)
        {
            this.m_currentQueenState = newState;
            if (m_debug)
            {
                Debug.Log("<color=#AC88FF>Reina Torres ---- CAMBIO ESTADO A: </color>" + newState);
            }

            switch (newState)
            {
                case ReinaTorresState.ST_IDLE:
                    this.StartCoroutine(Idle());
                    break;
                case ReinaTorresState.ST_MOVING:
                    this.StartCoroutine(Moving());
                    break;
                case ReinaTorresState.ST_ATTACKING:
                    this.StartCoroutine(Attacking());
                    break;
                case ReinaTorresState.ST_TOWER_FALLING:
                    this.StartCoroutine(TowerFalling());
                    break;
                case ReinaTorresState.ST_QUEEN_FALLING:
                    this.StartCoroutine(QueenFalling());
                    break;
                case ReinaTorresState.ST_START_QUEEN:
                    this.StartCoroutine(startQueen());
                    break;
            }
        }

        /// <summary>
        /// Waits 3 seconds, swaps the last destroyed tower for its broken mesh, spawns m_nextEnemy
        /// at the idle origin and destroys this boss.
        /// </summary>
        private IEnumerator QueenFalling()
        {
            AudioManager.Instance.Stop(this, m_spinKingSoundFile);
            yield return this.WaitForSecondsWithPause(3);
            m_towers[m_lastTowerDestroyed].m_mesh.SetActive(false);
            Instantiate(m_towers[m_lastTowerDestroyed].m_meshDestruida, m_towers[m_lastTowerDestroyed].m_volume.transform.position, Quaternion.identity);
            Instantiate(m_nextEnemy, this.m_idleParticlesOrigin.position, Quaternion.identity);

            GameObject.Destroy(this.gameObject);

        }

        /// <summary>
        /// Waits the collapse time set by OnTowerDestroyed, then replaces the fallen tower's mesh
        /// with its broken version at its volume's position.
        /// </summary>
        private IEnumerator TowerFalling()
        {
            yield return this.WaitForSecondsWithPause(m_currentFallingTowerDeathDuration);

            m_towers[m_lastTowerDestroyed].m_mesh.SetActive(false);

            Instantiate(m_towers[m_lastTowerDestroyed].m_meshDestruida, m_towers[m_lastTowerDestroyed].m_volume.transform.position, Quaternion.identity);

            this.GoToIdle();
        }

        /// <summary>
        /// Impact effects come m_remainingTimeToImpact after DoAttack, then a further 3 seconds
        /// pass before idling.
        /// </summary>
        private IEnumerator Attacking()
        {
            yield return this.WaitForSecondsWithPause(m_remainingTimeToImpact);
            if (m_debug)
            {
                Debug.Log("Se instancian efectos del ataque con el rey");
            }
            GameObject attackImpactParticles;


            attackImpactParticles = ObjectPoolingManager.Instance.GetObject(this.m_impactCoreParticles);
                

            attackImpactParticles.transform.position = this.m_attackParticlesOrigin.position;
            attackImpactParticles.transform.rotation = Quaternion.identity;
            AudioManager.Instance.Play(this, m_kingAttackSoundFile);
            yield return this.WaitForSecondsWithPause(3);
            this.GoToIdle();
        }

        private IEnumerator Moving()
        {
            yield return this.WaitForSecondsWithPause(m_remainingTimeToFinalizeMovement);
            this.GoToIdle();
        }

        private IEnumerator Idle()
        {
            if (m_debug)
            {
                Debug.Log("Se instancian los efectos de Idle");
            }

            


            // The idle effect follows m_attackParticlesOrigin until StopIdleParticles detaches it.
            m_currentIdleParticles = ObjectPoolingManager.Instance.GetObject(this.m_idleParticles);
            m_currentIdleParticles.transform.SetParent(this.m_attackParticlesOrigin);
            m_currentIdleParticles.transform.localPosition = Vector3.zero;
            m_currentIdleParticles.transform.localRotation = Quaternion.identity;
            AudioManager.Instance.Play(this, m_spinKingSoundFile, true, this.m_attackParticlesOrigin);
            // The timer only drops while the game is not paused, so pauses lengthen the idle.
            while (this.m_remainingTimeToDoAction > 0f)
            {
                if (!m_isPause.Value)
                    this.m_remainingTimeToDoAction -= Time.deltaTime;

                yield return null;
            }

            this.m_remainingTimeToDoAction = 3;

            // A change needs three things: the previous action was not a change, a 50% roll
            // succeeds, and at least two towers stand. Otherwise the queen attacks and the flag
            // clears.
            if (!m_lastWasChangeTower && Random.value < .5 && this.CanChangeToAnotherTower())
            {
                if (this.ChangeToAnotherTower())
                {
                    m_lastWasChangeTower = true;
                }
                else
                {
                    // Ha fallado, atacar
                    this.DoAttack();
                }
            }
            else
            {
                this.DoAttack();
                m_lastWasChangeTower = false;
            }
        }

        /// <summary>
        /// After 8.6 seconds the camera event of tower 1 runs, and 2 seconds later the first idle
        /// starts.
        /// </summary>
        private IEnumerator startQueen()
        {
            yield return this.WaitForSecondsWithPause(8.6f);

            m_cameraOrientation.CheckEvent(this.m_towers[1].m_camara);

            yield return this.WaitForSecondsWithPause(2);

            this.SetState(ReinaTorresState.ST_IDLE);
        }

    }

    /// <summary>
    /// Per-tower settings, stored in m_towers at the index equal to the tower's id.
    /// </summary>
    [System.Serializable]
    public class QueenTowerData
    {
        public int m_id;
        /// <summary>
        /// Only its position is read here, as the spawn point of m_meshDestruida.
        /// </summary>
        public EnemyCollisionVolume m_volume;
        public GameObject m_mesh;
        public GameObject m_particulasCaerSuelo;
        /// <summary>
        /// Camera event name run when the queen jumps to this tower.
        /// </summary>
        public string m_camara;
        public string m_eventoAlDestruirse;
        /// <summary>
        /// Event searched for when the last tower falls with the queen on this tower.
        /// </summary>
        public string m_eventoCambioEstado;
        public GameObject m_meshDestruida;
        public float m_frameParticulasAlCaerAlSuelo;

        /// <summary>
        /// One entry per other tower, told apart by m_desde.
        /// </summary>
        public List<TransicionQueenTower> m_transiciones;
        public List<AtaqueQueenTower> m_ataques;
    }

    /// <summary>
    /// Timing of a jump into the owning tower from m_desde. Normal-jump frame values are divided by
    /// 60 and destroyed-tower ones by 30. The two animation times are in seconds.
    /// </summary>
    [System.Serializable]
    public class TransicionQueenTower
    {
        public int m_desde;
        public float m_frameParticulasSaltar;
        public float m_frameParticulasSaltarAlSerDestruido;
        public float m_tiempoAnimacionCambio;
        public float m_frameParticulasAterrizar;
        public float m_frameParticulasAterrizarAlSerDestruido;
        public float m_tiempoAnimacionCambioAlSerDestruido;
    }

    /// <summary>
    /// One attack per zone, indexed by zone number in m_ataques. m_frameDeAtaque is converted at 30
    /// frames per second.
    /// </summary>
    [System.Serializable]
    public class AtaqueQueenTower
    {
        public int m_zona;
        public float m_frameDeAtaque;
        public GameObject m_particulasDeAtaque;
        public GameObject m_particulasDeImpacto;
    }
}
