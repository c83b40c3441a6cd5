using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.Utils;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.UI;

namespace PelvaNix.Managers
{
    /// <summary>
    /// Esta clase se encarga de generar los enemigos de la escena, recorriendo los grupos
    /// de spawners y sus tiempos, gestionando los activadores y desactivadores destructibles,
    /// los spawners cíclicos y el progreso de limpieza necesario para terminar el nivel.
    /// </summary>
    [RequireComponent(typeof(LevelManager))]
    [RequireComponent(typeof(EventManager))]
    public class EnemySpawner : MonoBehaviour
    {
        #region Public Fields 

        /// <summary>
        /// Objetivo de puntos de limpieza para superar el nivel
        /// </summary>
        [HideInInspector]
        public float m_cleanUpTarget;
        /// <summary>
        /// Para acceder a la escena actual
        /// </summary>
        [HideInInspector]
        public LevelManager m_levelManager;
        /// <summary>
        /// Referencia al manejador de destructibles de la escena
        /// </summary>
        public DestructibleElementManager m_destructibleElementManager;
        /// <summary>
        /// Cantidad de puntos que llevo actualmente para superar el nivel
        /// </summary>
        public FloatVariable m_currentCleanUpScore;
        /// <summary>
        /// Porcentaje que llevo de completar el nivel
        /// </summary>
        public FloatVariable m_currentCleanUpPercentage;
        /// <summary>
        /// ¿El juego está pausado?
        /// </summary>
        public BoolVariable m_isPaused;
        /// <summary>
        /// Variable para activar/desactivar los enemigos que se generan en esta escena
        /// </summary>
        public BoolVariable m_canSpawnEnemies;
        /// <summary>
        /// para debuggear las variables en todo el proyecto.
        /// </summary>
        public bool m_debug = false;
        /// <summary>
        /// Datos de los enemigos que se van a instanciar en esta escena
        /// </summary>
        public Velberen.ZPIW.Data.EnemyGenerator m_spawnerData;
        /// <summary>
        /// En que grupo de spawners empezamos, útil para hacer pruebas en ciertos niveles puntuales
        /// </summary>
        public int m_startingGroup = 0;
        /// <summary>
        /// Evento para anunciar que hemos pasado a un nuevo grupo
        /// </summary>
        public GameEvent m_newEnemyGroup;
        /// <summary>
        /// Evento para actualizar el UI de cuanto nos queda para terminar el nivel
        /// </summary>
        public GameEvent m_updateCleanUpUI;
        /// <summary>
        /// Lista provisional para almacenar los spawners inactivos
        /// </summary>
        public List<SpawnerInstance> m_listOfInactives;
        /// <summary>
        /// Lista provisional para almacenar los spawners que se cicla en su repetición
        /// </summary>
        public List<SpawnerInstance> m_listOfLoopingSpawners;
        /// <summary>
        /// Lista de enemigos instanciados el cual se actualiza en el InstantiateEnemy
        /// </summary>
        public List<Enemy> m_currentEnemies;
        /// <summary>
        /// Lista de elementos destructibles que puedes activar (usado para hacer destructible interactivas)
        /// </summary>
        public List<DestructibleActivator> m_destructibleActivators;

        #endregion

        #region Cache Fields

        /// <summary>
        /// referencia al manejador de los proyectiles de la escena
        /// </summary>
        private ProjectilesManager m_projectilesManager;
        /// <summary>
        /// Este es el grupo actualmente en el que estamos, nos servira para hacer las comprobaciones
        /// </summary>
        private EnemyGroup m_currentGroup;
        /// <summary>
        /// variable con todos los eventos de cada escena
        /// </summary>
        private EventManager m_eventManager;
        /// <summary>
        /// indica en que grupo vamos en la lista del enemigo manager
        /// </summary>
        private int m_currentIndexGroup;
        /// <summary>
        /// indica la posición del spawner en la lista del grupo de enemigos actual. Nos servira para ir pasando levres
        /// </summary>
        private int m_currentSpawnerIndex = 0;
        /// <summary>
        /// Tiempo que ha pasado desde que se ha instanciado el nivel
        /// variable respecto a la cual se comprueban spawners
        /// </summary>
        private float m_currentTime;
        /// <summary>
        /// para comprobar si ya se inicializó algún nivel
        /// </summary>
        private bool m_spawnerInitialized;
        /// <summary>
        /// Indica si puedo volver a respawnear enemigos que sean cíclicos
        /// </summary>
        private bool m_canRespawnLoopingEnemies;
        /// <summary>
        /// determina si estamos en el lineal o se decide el ramdonness
        /// </summary>
        private bool m_isInRandomessGroup = false;
        /// <summary>
        /// el grupo ha terminado su ciclo...
        /// </summary>
        private bool m_groupHasEnded;
        /// <summary>
        /// variable provisional para recoger la posición de nuestro spawner
        /// </summary>
        private Vector3 m_enemyPosition;
        /// <summary>
        /// provisional para almacenar el prefab de enemigo que buscamos durante la instanciación
        /// </summary>
        private GameObject m_tempElement;
        /// <summary>
        /// variable temporal para guardarme aquí el el enemigo instanciado y scriptearlo durante la instanciación
        /// </summary>
        private Enemy m_enemyTemp;
        /// <summary>
        /// Usado para guardar los spawners que estamos comprbando en cada momento durante el spawner se haya ciclico
        /// </summary>
        private SpawnerInstance m_currentSpawner;
        /// <summary>
        /// Usado para guardar la referencia de las coroutines de los looping spawners
        /// </summary>
        private List<Coroutine> m_loopingSpawnerCoroutines;
        /// <summary>
        /// Usado para guardarme la referencia mientras se comprueba los eventos
        /// </summary>
        private string[] m_stringArray;
        /// <summary>
        /// Para pasar el porcentaje a una cantidad legible
        /// </summary>
        private const float Percentage = 100f;

        #endregion

        #region Main Loop

        /// <summary>
        ///	Se inicializan los spawners de la escena, llamado desde GameManager
        /// </summary>
        public void InitializeEnemySpawner()
        {
            m_levelManager = GetComponent<LevelManager>();
            m_projectilesManager = GetComponent<ProjectilesManager>();
            m_eventManager = GetComponent<EventManager>();
            m_destructibleElementManager.RegisterDestructibleActivators();
            m_listOfInactives = new List<SpawnerInstance>();
            m_groupHasEnded = false;
            m_canRespawnLoopingEnemies = true;
            m_isInRandomessGroup = false;
            // Starts one before the chosen group, so the increment in PassNextLinealGroup lands
            // exactly on m_startingGroup. PassNextGroup also compares against this value to tell
            // that no group has run yet.
            m_currentIndexGroup = m_startingGroup - 1;
            m_currentSpawnerIndex = 0;
            m_currentCleanUpScore.Value = 0;
            m_currentCleanUpPercentage.Value = 0;
            // Always a new list per level. The same instance is handed to SceneMarkManager and to
            // every spawned Enemy, so they all see one shared collection.
            m_currentEnemies = new List<Enemy>();

            if (GetComponent<SceneMarkManager>() != null)
            {
                // Passes the list reference rather than a copy, so enemies added later also show
                // up for SceneMarkManager.
                GetComponent<SceneMarkManager>().m_currentEnemies = m_currentEnemies;
            }

            // Loads the first group before m_spawnerInitialized is set. Update stays idle until
            // both have happened.
            PassNextGroup();
            // The timer starts negative so the group's first spawner waits out the data's starting
            // delay. It is set after PassNextGroup, which resets it to 0 when it accepts a group.
            m_currentTime = -m_spawnerData.m_segundoInicial;
            m_spawnerInitialized = true;
        }

        /// <summary>
        /// Controlamos todo el sistema de spawneo. 
        /// Se va iterando por la lista de spawners del grupo en la que estemos.
        /// </summary>
        private void Update()
        {
            // Any of these conditions freezes the group timer as well as spawning, so paused time
            // never counts toward spawner times.
            if (m_isPaused.Value || m_groupHasEnded || !m_canSpawnEnemies.Value || !m_spawnerInitialized)
            {
                return;
            }

            m_currentTime += Time.deltaTime;

            if (m_currentGroup != null)
            {
                if (m_currentGroup.m_spawners.Length > 0)
                {
                    // Only the spawner at m_currentSpawnerIndex is looked at. Spawners fire
                    // strictly in array order, one per frame at most, so a spawner with an earlier
                    // m_time still waits for the ones before it in the array.
                    if (m_currentGroup.m_spawners[m_currentSpawnerIndex].CheckIfCanActivate(m_destructibleActivators))
                    {
                        // A strict comparison, so a spawner with time 0 fires on the first frame
                        // in which the timer is above 0.
                        if (m_currentTime > m_currentGroup.m_spawners[m_currentSpawnerIndex].m_time)
                        {
                            m_currentSpawner = m_currentGroup.m_spawners[m_currentSpawnerIndex];

                            if (m_debug)
                            {
                                Debug.Log(m_currentSpawnerIndex + " > El spawner actual es '" + m_currentSpawner.m_name + "' del grupo '" + m_currentGroup.m_name + "'" + "\nTiempo actual: " + m_currentTime);
                            }

                            // The state must be set before the branch below, because it decides
                            // between spawning, parking the spawner, or skipping it.
                            SetSpawnerState(m_currentSpawner);

                            if (m_currentSpawner.m_currentState == SpawnerState.Activo)
                            {
                                InstantiateEnemy(m_currentSpawner);
                            }
                            else if (m_currentSpawner.m_currentState == SpawnerState.Inactivo)
                            {
                                // Inactive spawners are kept so that OnActivatorTriggered and
                                // OnDesactivatorTriggered can find them by name later. A
                                // Desactivado spawner is only skipped.
                                m_listOfInactives.Add(m_currentSpawner);
                            }
                            // Advances whatever the state was, so one spawner is never
                            // re-evaluated on later frames.
                            PassNextSpawner();
                        }
                    }
                    else
                    {
                        if (m_debug)
                        {
                            Debug.Log(m_currentSpawnerIndex + " > <color=#89d0df>El spawner '" + m_currentGroup.m_spawners[m_currentSpawnerIndex].m_name + "' del grupo '" + m_currentGroup.m_name + "' no puede activarse en escena</color>;\nDesactivadores: " + m_currentGroup.m_spawners[m_currentSpawnerIndex].m_desactivador);
                        }

                        // A spawner that cannot activate is skipped for good in this pass through
                        // the group. It is not added to the inactive list.
                        PassNextSpawner();
                    }
                }
                else
                {
                    if (m_debug)
                    {
                        Debug.Log("<color=yellow>El grupo '" + m_currentGroup.m_name + "' no tiene spawners!</color>");
                    }
                    // With an empty group the index goes from 0 to 1, which is at or past the
                    // length of 0, so the group ends right away.
                    PassNextSpawner();
                }
            }
        }

        /// <summary>
        /// Comprueba si un spawner puede spawnear o está inactivo/activo
        /// dependiendo de esto el spawner puede ser directamente desactivado
        /// al ignorar la instanciación y pasar directamente al siguiente
        /// </summary>
        /// <param name="spawner"></param>
        private void SetSpawnerState(SpawnerInstance spawner)
        {
            // A spawner without a story prefab is always Desactivado, even if it has an arcade
            // override prefab.
            if (spawner.m_enemyPrefab == null)
            {
                if (m_debug)
                {
                    Debug.Log("<color=red>¡" + spawner.m_name + " no tiene prefab de enemigo!</color>");
                }

                spawner.m_currentState = SpawnerState.Desactivado;
                return;
            }

            // With no deactivator, the spawner waits (Inactivo) while any of its activators is
            // still in the scene. Otherwise it spawns at once.
            if (string.IsNullOrEmpty(spawner.m_desactivador))
            {
                if (spawner.AreAnyActivatorInScene(m_destructibleActivators))
                {
                    spawner.m_currentState = SpawnerState.Inactivo;
                }
                else
                {
                    spawner.m_currentState = SpawnerState.Activo;
                }

                return;
            }

            bool deactivatorsInScene = spawner.AreDeactivatorsInScene(m_destructibleActivators);

            // Both activators and deactivators are present, so the spawner waits for one of them
            // to be triggered.
            if (spawner.AreAnyActivatorInScene(m_destructibleActivators) && deactivatorsInScene)
            {
                spawner.m_currentState = SpawnerState.Inactivo;
                return;
            }

            // When the activator and deactivator names match, the spawner is treated as active.
            if (spawner.m_activador.Equals(spawner.m_desactivador))
            {
                spawner.m_currentState = SpawnerState.Activo;
                return;
            }

            // A spawner that names deactivators but does not have all of them in the scene is
            // switched off.
            if (!deactivatorsInScene)
            {
                if (m_debug)
                {
                    Debug.Log("<color=yellow>¡" + spawner.m_name + " no tiene todos sus desactivadores en escena!</color>");
                }
                spawner.m_currentState = SpawnerState.Desactivado;
                return;
            }

            spawner.m_currentState = SpawnerState.Activo;
        }

        /// <summary>
        /// Instanciamos enemigos que puede ser cíclicos o algún objeto en escena
        /// Y modificamos los datos del enemigo y añadiendo la referencia del spawner para 
        /// poder volver a spawnearle.
        /// </summary>
        /// <param name="spawner"></param>
        private void InstantiateEnemy(SpawnerInstance spawner)
        {
            if(m_eventManager.m_levelEnded.Value)
            {
                return;
            }

            GameObject selectedEnemyPrefab;

            // The override applies in every mode other than Story, and only when the spawner asks
            // for it. The same test is repeated for position and event below, so prefab, position
            // and event always come from the same mode.
            if (m_levelManager.m_globalGameStats.m_currentGameMode != GlobalGameStats.GameMode.Historia && spawner.m_overridesInArcadeMode)
            {
                selectedEnemyPrefab = spawner.m_overrideEnemyPrefab;
            }
            else
            {
                selectedEnemyPrefab = spawner.m_enemyPrefab;
            }

            // An override spawner with no arcade prefab produces nothing. The state already set by
            // the caller stays as it is.
            if (selectedEnemyPrefab == null)
            {
                return;
            }

            if (m_levelManager.m_globalGameStats.m_currentGameMode != GlobalGameStats.GameMode.Historia && spawner.m_overridesInArcadeMode)
            {
                m_enemyPosition = spawner.m_arcadePosition;
            }
            else
            {
                m_enemyPosition = spawner.m_position;
            }

            // -1 on X axis because OBM_EnemySpawnValue used the old one to set the position of their spawners but, now the player movement is inverted :S
            m_enemyPosition.x *= -1;

            GameObject go = Instantiate(selectedEnemyPrefab, m_enemyPosition, Quaternion.identity);

            m_enemyTemp = go.GetComponent<Enemy>();

            // A scale of 0 or less keeps the prefab's own scale. For example, 1.5 gives a local
            // scale of (1.5, 1.5, 1.5).
            if (m_enemyTemp.m_data.m_scale > 0)
            {
                go.transform.localScale = Vector3.one * m_enemyTemp.m_data.m_scale;
            }

            m_enemyTemp.m_projectilesManager = m_projectilesManager;

            m_enemyTemp.m_destructibleElementsManager = m_destructibleElementManager;

            // Esta es la clave a partir de la cual se calculan las variables en el loop.
            m_enemyTemp.m_generador = spawner;

            m_enemyTemp.m_enemySpawner = this;
            // ponemos el spawner actual que lo controla, iremos actualizando estos stats hasta que quedemos en los que sean ciclicos.
            m_currentEnemies.Add(m_enemyTemp);
            m_enemyTemp.m_currentEnemies = m_currentEnemies;

            m_enemyTemp.m_initialPosition = m_enemyPosition;

            // Any positive restart time makes this spawner cyclic. A spawner is listed at most
            // once, so RespawnEnemy starts at most one coroutine per call for it.
            if (spawner.m_tiempoParaVolverAEmpezar > 0)
            {
                spawner.m_currentState = SpawnerState.Loop;
                m_enemyTemp.m_loopingSpawner = true;

                if (!m_listOfLoopingSpawners.Contains(spawner))
                {
                    m_listOfLoopingSpawners.Add(spawner);
                }

                if (m_debug)
                {
                    Debug.Log("<color=#8AFFAA>¡El spawner '" + spawner.m_name + "' es cíclico!</color>");
                }
            }

            // Only set when the spawner has an item, so the prefab's own m_itemToSpawn stays
            // otherwise.
            if (spawner.m_itemObject != null)
            {
                m_enemyTemp.m_itemToSpawn = spawner.m_itemObject;
            }

            if (m_levelManager.m_globalGameStats.m_currentGameMode != GlobalGameStats.GameMode.Historia && spawner.m_overridesInArcadeMode)
            {
                if (!string.IsNullOrEmpty(spawner.m_eventoAlActivarArcade))
                {
                    m_eventManager.SearchForEvent(spawner.m_eventoAlActivarArcade);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(spawner.m_eventoAlActivar))
                {
                    m_eventManager.SearchForEvent(spawner.m_eventoAlActivar);
                }
            }
        }


        #endregion

        #region Enemy Managing

        /// <summary>
        /// El enemigo ha muerto, actualiza el progreso de limpieza y comprueba si se pasa de grupo
        /// </summary>
        public void OnEnemyDefeated()
        {
            if (m_debug)
            {
                Debug.Log("He matado un enemigo");
            }

            // Once the level has ended, kills no longer change the score or trigger group checks.
            if (m_eventManager.m_levelEnded.Value)
            {
                return;
            }

            // A target of 0 or less turns off cleanup tracking and the UI event. The score stops
            // at the target. Example: score 3 of target 8 gives Round(100 × 0.375) = 38.
            if (m_cleanUpTarget > 0)
            {
                if (m_currentCleanUpScore.Value < m_cleanUpTarget)
                {
                    m_currentCleanUpScore.Value++;
                    m_currentCleanUpPercentage.Value = Mathf.Round(Percentage * (m_currentCleanUpScore.Value / m_cleanUpTarget));
                }
                m_updateCleanUpUI.Raise();
            }

            // Deferred, so the dying enemy's flags are set before the group check runs.
            StartCoroutine(CheckNextFramePassGroup());
        }

        /// <summary>
        /// Para evitar el respawn de enemigos y cerrar el nivel
        /// </summary>
        public void StopSpawningToEndLevel()
        {
            m_groupHasEnded = true;
            m_canRespawnLoopingEnemies = false;
            m_canSpawnEnemies.Value = false;
            m_eventManager.EndLevel();
        }

        /// <summary>
        /// Comprobamos que cuando sea respawneado lo sea en el momento oportuno
        /// destruimos los enemigos en la escena
        /// </summary>
        /// <param name="spawner"></param>
        public void RespawnEnemy(SpawnerInstance spawner)
        {
            if(m_eventManager.m_levelEnded.Value)
            {
                return;
            }

            if (m_canRespawnLoopingEnemies && m_canSpawnEnemies.Value)
            {
                // A target under 1 means looping spawners respawn with no end. Once a positive
                // target is reached, the next respawn request ends the level instead.
                if (m_currentCleanUpScore.Value < m_cleanUpTarget || m_cleanUpTarget < 1)
                {
                    foreach (SpawnerInstance s in m_listOfLoopingSpawners)
                    {
                        // The reference comparison picks out only spawners still in the looping
                        // list. Ones removed when they can no longer re-enter the scene are not
                        // restarted.
                        if (s == spawner)
                        {
                            Coroutine coroutine = StartCoroutine(RespawnEnemyInTime(spawner));
                            m_loopingSpawnerCoroutines.Add(coroutine);
                        }
                    }
                }
                else
                {
                    // Ending the level stops every pending respawn and forces all remaining
                    // enemies to die. m_loopingSpawner is cleared first, so their deaths do not
                    // ask for another respawn.
                    StopSpawningToEndLevel();

                    if (m_loopingSpawnerCoroutines != null)
                    {
                        for (int i = 0; i < m_loopingSpawnerCoroutines.Count; i++)
                        {
                            if (m_loopingSpawnerCoroutines[i] != null)
                            {
                                StopCoroutine(m_loopingSpawnerCoroutines[i]);
                            }
                        }
                    }

                    if (m_currentEnemies.Count > 0)
                    {
                        foreach (Enemy e in m_currentEnemies)
                        {
                            if (e != null)
                            {
                                e.m_loopingSpawner = false;
                                e.BeginDie("DieExplosionFront");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tiempo a esperar antes de volver a respawnear
        /// </summary>
        /// <param name="spawner"></param>
        /// <returns></returns>
        private IEnumerator RespawnEnemyInTime(SpawnerInstance spawner)
        {
            // Counts down only while the game is unpaused, so pausing stretches the respawn delay
            // instead of using it up.
            yield return WaitForSecondsWithPause(spawner.m_tiempoParaVolverAEmpezar);

            // Spawning may have been switched off during the wait.
            if (!m_canSpawnEnemies.Value)
            {
                yield break;
            }

            SetSpawnerState(spawner);

            if (spawner.m_currentState == SpawnerState.Activo)
            {
                if (m_debug)
                {
                    Debug.Log("<color=#8AFFAA>Se regenera el spawner " + spawner.m_name + "</color>");
                }
                InstantiateEnemy(spawner);
            }
            else
            {
                if (m_debug)
                {
                    Debug.Log("<color=#8AFFAA>El spawner " + spawner.m_name + " trata de regenerarse pero ya no puede volver a escena</color>");
                }
                // A spawner that can no longer return is dropped, so later RespawnEnemy calls for
                // it do nothing.
                m_listOfLoopingSpawners.Remove(spawner);
            }
        }

        #endregion

        #region Group Managing

        /// <summary>
        /// Comprobaciones que hay que hacer cada vez que pasa un nuevo grupo
        /// </summary>
        /// <returns></returns>
        private IEnumerator CheckNextFramePassGroup()
        {
            yield return null;
            yield return null; //It's necessary to wait to have the most updated version of EnemiesInScene every frame.

            if (m_debug)
            {
                Debug.Log("> Compruebo si debo pasar el grupo: El grupo ha terminado? " + m_groupHasEnded + "\n Algun enemy que tenga que instanciarse o desactivarse por un elemento? " + AnyInactiveWithDesactivator() + "\n Algun enemigo que aun quede vivo en la escena? " + AreAnyEnemyInScene());
            }

            // A group is left only when all three hold: every spawner has been walked, no counted
            // enemy remains alive, and any required activators are gone.
            if (m_groupHasEnded && !AreAnyEnemyInScene() && RequiredActivatorsDestroyed())
            {
                if (m_debug)
                {
                    Debug.Log("Voy a dejar el grupo " + m_currentGroup.m_name);
                }

                PassNextGroup();
            }
        }

        /// <summary>
        /// Comprueba que elementos destructibles están activos en la escena, sino no puede pasar al siguiente grupo
        /// </summary>
        /// <returns></returns>
        private bool RequiredActivatorsDestroyed()
        {
            // Only groups that set the flag wait for their activators. The match is by GameObject
            // name, so any scene activator whose name matches one listed blocks the pass.
            if (m_currentGroup.m_waitForAllActivatorsDestroyed)
            {
                for (int k = 0; k < m_currentGroup.m_spawners.Length; k++)
                {
                    for (int j = 0; j < m_currentGroup.m_spawners[k].m_activadores.Length; j++)
                    {
                        for (int l = 0; l < m_destructibleActivators.Count; l++)
                        {
                            if (m_currentGroup.m_spawners[k].m_activadores[j].Equals(m_destructibleActivators[l].name))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Devuelve si quedan enemigos vivos en la escena y elimina enemigos que han muerto
        /// </summary>
        /// <returns>Devuelve si quedan enemigos vivos en la escena</returns>
        private bool AreAnyEnemyInScene()
        {
            if (m_currentEnemies == null)
            {
                return false;
            }

            // i is stepped back after RemoveAt so the element that shifts into slot i is not
            // skipped. Destroyed Unity objects compare equal to null here and are pruned.
            for (int i = 0; i < m_currentEnemies.Count; i++)
            {
                if (m_currentEnemies[i] == null)
                {
                    m_currentEnemies.RemoveAt(i);
                    i--;
                }
                else
                {
                    // Enemies that are dying, dead, or flagged to be ignored do not keep the group
                    // open.
                    if (!m_currentEnemies[i].m_haveBeginDie && !m_currentEnemies[i].m_isDead && !m_currentEnemies[i].m_ignoreEnemycounter)
                    {
                        if (m_debug)
                        {
                            Debug.Log("Queda vivo el enemigo " + m_currentEnemies[i].name + " variable de begindie: " + m_currentEnemies[i].m_haveBeginDie);
                        }
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Devuelve si hay algún spawner espera a que activen sus condiciones
        /// </summary>
        /// <returns>Confirmación si hay spawners esperando a ser activados</returns>
        private bool AnyInactiveWithDesactivator()
        {
            foreach (SpawnerInstance s in m_listOfInactives)
            {
                if (s.m_desactivadores.Length > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Este avanza dentro de la lista de los spawners del grupo arcade que estamos actualmente
        /// </summary>
        private void PassNextSpawner()
        {
            // While paused, the index does not move, so the same spawner is looked at again after
            // resuming.
            if (m_isPaused.Value) // si esta pausado no nos movemos de spawner
            {
                return;
            }

            m_currentSpawnerIndex++;

            if (m_currentSpawnerIndex >= m_currentGroup.m_spawners.Length)
            {
                if (m_debug)
                {
                    Debug.Log("El grupo '" + m_currentGroup.m_name + "' ha terminado. " + "\nIndice " + m_currentSpawnerIndex + ", nº spawners " + m_currentGroup.m_spawners.Length);
                }

                // Stops Update from walking spawners. The group ends only when
                // CheckNextFramePassGroup finds the scene clear.
                m_groupHasEnded = true;
                StartCoroutine(CheckNextFramePassGroup());
            }
        }

        /// <summary>
        /// Controlamos que tenga ElementosDestructibles que destruir al pasar de grupo
        /// Llamamos al método que se ocupa de asignar un nuevo grupo en función del modo de juego
        /// </summary>
        private void PassNextGroup()
        {
            // A new group is accepted while the score is under the target, or whenever the target
            // is under 1. Otherwise the level ends.
            if (m_currentCleanUpScore.Value < m_cleanUpTarget || m_cleanUpTarget < 1)
            {
                m_currentTime = 0;
                m_groupHasEnded = false;

                // Pending respawns from the old group are stopped before the lists are replaced,
                // so they cannot spawn into the new group.
                if (m_loopingSpawnerCoroutines != null)
                {
                    for (int i = 0; i < m_loopingSpawnerCoroutines.Count; i++)
                    {
                        if (m_loopingSpawnerCoroutines[i] != null)
                        {
                            StopCoroutine(m_loopingSpawnerCoroutines[i]);
                        }
                    }
                }

                m_loopingSpawnerCoroutines = new List<Coroutine>();
                m_listOfInactives = new List<SpawnerInstance>();
                m_listOfLoopingSpawners = new List<SpawnerInstance>();

                // Skipped for the first group loaded, since there is no previous group whose
                // element should be destroyed.
                if (m_currentIndexGroup != m_startingGroup - 1)
                {
                    if (!string.IsNullOrEmpty(m_currentGroup.m_elementDestroyWhenPass))
                    {
                        GameObject go = GameObject.Find(m_currentGroup.m_elementDestroyWhenPass);
                        if (go != null)
                        {
                            go.GetComponent<DestructibleElement>().StartDestruction();
                        }
                    }
                }

                if (!m_isInRandomessGroup)
                {
                    PassNextLinealGroup();
                }
                else
                {
                    SetRandomGroup();
                }


                // Raised after m_currentGroup has been replaced, so listeners see the new group.
                m_newEnemyGroup.Raise();

                // The index is reset after choosing the group, because Update reads it against the
                // new group's spawner array.
                m_currentSpawnerIndex = 0;

                if (m_debug)
                {
                    Debug.Log("El nuevo grupo se llama: " + m_currentGroup.m_name);
                }

                m_eventManager.NewEnemyGroupInScene(m_currentGroup.m_name);

                // A pass-through group is announced and then left at once, with the same score
                // check, moving to the next group.
                if (m_currentGroup.m_pasaDirectamente)
                {
                    PassNextGroup();
                }
            }
            else
            {
                StopSpawningToEndLevel();
            }
        }

        /// <summary>
        /// Pasamos al siguiente grupo linealmente, si hemos acabado la lista pasamos a ser aleatorios
        /// </summary>
        private void PassNextLinealGroup()
        {
            m_currentIndexGroup++;

            // Once the linear list is used up, selection stays random for the rest of the level.
            if (m_currentIndexGroup >= m_spawnerData.m_groups.Length) // controlamos si ya se ha acabado la vuelta
            {
                m_isInRandomessGroup = true;
                SetRandomGroup();
            }
            else
            {
                m_currentGroup = m_spawnerData.m_groups[m_currentIndexGroup];
            }
        }

        /// <summary>
        /// Seleccionamos un grupo aleatorio, volviendo a escoger si el grupo solo se ejecuta una vez
        /// </summary>
        private void SetRandomGroup()
        {
            // The integer overload excludes the upper bound, so the index is always a valid group
            // index.
            int newIndexGroup = Random.Range(0, m_spawnerData.m_groups.Length);

            m_currentIndexGroup = newIndexGroup;

            m_currentGroup = m_spawnerData.m_groups[newIndexGroup];

            // Groups marked to run once are only reached through linear order. A random pick of
            // one is simply drawn again.
            if (m_currentGroup.m_executeOnlyOneTime)
            {
                SetRandomGroup();
            }
        }

        #endregion

        #region Event Callbacks

        /// <summary>
        /// Se ha pulsado un botón destructible, comprueba si algún spawner está esperando activación para volver a comprobar
        /// </summary>
        /// <param name="spawnerName"></param>
        public void OnActivatorTriggered(string spawnerName)
        {
            // Matches by spawner name. Only spawners not already active are picked. The state is
            // set right away so a second trigger in the same frame does not schedule them twice.
            foreach (SpawnerInstance s in m_listOfInactives.Where(n => n.m_name == spawnerName && n.m_currentState != SpawnerState.Activo))
            {
                Debug.Log("Activo " + s.m_name);
                s.m_currentState = SpawnerState.Activo;
                StartCoroutine(InstantiateNextFrame(s));
            }
        }

        /// <summary>
        /// Se ha pulsado un botón destructible, comprueba si algún spawner está esperando desactivación para cancelar
        /// </summary>
        /// <param name="spawnerName"></param>
        public void OnDesactivatorTriggered(string spawnerName)
        {
            foreach (SpawnerInstance s in m_listOfInactives.Where(n => n.m_name == spawnerName && n.m_currentState != SpawnerState.Activo))
            {
                // The state is set to Activo only so this filter ignores it. The real state is
                // worked out again in the next frame.
                s.m_currentState = SpawnerState.Activo;
                StartCoroutine(CheckDesactivateSpawner(s));
            }
        }
        /// <summary>
        /// Obtenemos los enemigos que tenemos en este momento en escena
        /// </summary>
        /// <returns></returns>
        public List<Enemy> GetCurrentEnemiesInScene()
        {
            return m_currentEnemies;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Se evalúa en el siguiente frame si el spawner debe ser desactivado
        /// </summary>
        /// <param name="spawner"></param>
        /// <returns></returns>
        private IEnumerator CheckDesactivateSpawner(SpawnerInstance spawner)
        {
            // Waits one frame so the destroyed deactivator has left m_destructibleActivators
            // before the state is recomputed.
            yield return null;
            SetSpawnerState(spawner);
            if (spawner.m_currentState == SpawnerState.Desactivado)
            {
                m_listOfInactives.Remove(spawner);

                if (m_debug)
                {
                    Debug.Log("Borro de la lista de inactivos a " + spawner.m_name + " porque se ha desactivado");
                }

                // A spawner switched off may have been the last thing holding the group, so the
                // pass is checked again.
                StartCoroutine(CheckNextFramePassGroup());
            }
        }

        /// <summary>
        /// Se evalúa en el siguiente frame si el spawner debe ser instanciado
        /// </summary>
        /// <param name="spawner"></param>
        /// <returns></returns>
        private IEnumerator InstantiateNextFrame(SpawnerInstance spawner)
        {
            // Same one-frame wait as above, so the triggered activator is no longer counted as
            // present.
            yield return null;
            SetSpawnerState(spawner);
            if (spawner.m_currentState == SpawnerState.Activo)
            {
                m_listOfInactives.Remove(spawner);

                if (m_debug)
                {
                    Debug.Log("borro de la lista de inactivos a " + spawner.m_name + " porque se ha activado e instanciado ya");
                }

                InstantiateEnemy(spawner);
            }
        }

        /// <summary>
        /// Wait Custom para tener en cuenta si el juego está pausado y no reducir el tiempo del contador
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public Coroutine WaitForSecondsWithPause(float time)
        {
            return StartCoroutine(PauseRoutine(time));
        }
        public IEnumerator PauseRoutine(float time)
        {
            // Frames in which the game is paused do not reduce the remaining time. A time of 0 or
            // less only waits for the end of the frame.
            while (time > 0)
            {
                yield return null;
                if (!m_isPaused.Value)
                {
                    time -= Time.deltaTime;
                }
            }
            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Esperamos al final del pause si el juego lleva el estado de pausado durante un tiempo
        /// </summary>
        /// <returns></returns>
        public Coroutine WaitForUnpause()
        {
            return StartCoroutine(UnpauseWaiting());
        }
        public IEnumerator UnpauseWaiting()
        {
            // Polls once per frame and then finishes at the end of the first unpaused frame.
            while (m_isPaused.Value)
            {
                yield return null;
            }
            yield return new WaitForEndOfFrame();
        }

        #endregion
    }

}
