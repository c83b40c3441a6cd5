/*
 * Tracks projectile GameObjects currently on screen so they can be cleared in bulk. Register and
 * Unregister keep the list free of nulls and duplicates and log rejected calls. The three Destroy
 * methods sort each entry by its EnemyProyectile or Projectile component and finish it through
 * that component.
 */
using System.Collections.Generic;
using System.Linq;
using Velberen.ZPIW.Entities;
using UnityEngine;

namespace Velberen.ZPIW.Managers
{
    public class ProjectilesManager : MonoBehaviour
    {
        /// <summary>
        /// Serialized so it can show in the inspector, but Awake replaces it with an empty list, so
        /// it always starts empty at runtime.
        /// </summary>
        [SerializeField]
        private List<GameObject> m_projectilesOnScreen;

        private void Awake()
        {
            this.m_projectilesOnScreen = new List<GameObject>();
        }

        public void Register(GameObject projectile)
        {
            // A null or already-listed projectile is not added; a null logs an error and a
            // duplicate logs a warning.
            if ((!m_projectilesOnScreen.Contains(projectile))&& (projectile != null))
            {
                this.m_projectilesOnScreen.Add(projectile);
            }
            else
            {
                if (projectile == null)
                {
                    Debug.LogError("Se ha intentado registrar un proyectil nulo");
                }
                else
                {
                    Debug.LogWarning("Se ha intentado registrar el proyectil " + projectile.name + ", pero ya estaba registrado");
                }
            }
        }

        public void Unregister(GameObject projectile)
        {
            // An empty list returns with only a warning before the null check, so a null argument
            // on an empty list logs no error.
            if (m_projectilesOnScreen.Count < 1)
            {
                Debug.LogWarning("Se está intentado borrar del registro un proyectil estando vacio");
                return;
            }

            if (m_projectilesOnScreen.Contains(projectile) && (projectile != null))
            {
                this.m_projectilesOnScreen.Remove(projectile);
            }
            else
            {
                if (projectile == null)
                {
                    Debug.LogError("Se ha intentado borrar del registro un proyectil nulo");
                }
                else
                {
                    Debug.LogWarning("Se ha intentado borrar del registro el proyectil " + projectile.name + ", pero no se encuentra registrado");
                }
            }
        }

        /// <summary>
        /// Método para reventar todos los proyectiles activos
        /// </summary>
        public void DestroyAllActiveProjectiles()
        {
            Debug.Log("Habian en la lista " + m_projectilesOnScreen.Count + " proyectiles");

            // Runs from the last index down, so if finishing a projectile removes it from this
            // list, the entries not yet visited keep their indices.
            for (int i = m_projectilesOnScreen.Count - 1; i >= 0; i--)
            {
                Debug.Log("Se COMPRUEBA el proyectil de indice " + i);

                EnemyProyectile enemyProyectileBeingDestroyed = this.m_projectilesOnScreen[i].GetComponent<EnemyProyectile>();
                Projectile playerProyectileBeingDestroyed = this.m_projectilesOnScreen[i].GetComponent<Projectile>();

                // A projectile carrying both components takes the enemy path, since
                // EnemyProyectile is checked first; player projectiles are handed to their
                // m_pooledObject's Destroy.
                if (enemyProyectileBeingDestroyed != null)
                {
                    Debug.Log("<color=#FF797D>Se destruye por evento el proyectil enemigo: </color>" + enemyProyectileBeingDestroyed.name);

                    enemyProyectileBeingDestroyed.FinishProjectile(true);
                }
                else if (playerProyectileBeingDestroyed != null)
                {
                    Debug.Log("<color=#FF797D>Se destruye por evento el proyectil del jugador: </color>" + playerProyectileBeingDestroyed.name);
                    // Nos cepillamos el componente Projectile y creamos que es el que controla el movimiento de los proyectiles del player
                    playerProyectileBeingDestroyed.m_pooledObject.Destroy(playerProyectileBeingDestroyed.gameObject);
                }
                else
                {
                    Debug.LogWarning("DestroyAllActiveProjectiles > Se intenta destruir un proyectil que no es ni de un enemigo ni de jugador");
                }
            }

            // Comparing this count with the first log shows how many entries left the list while
            // being finished.
            Debug.Log("Quedan en la lista " + m_projectilesOnScreen.Count + " proyectiles");
        }

        /// <summary>
        /// Método para reventar todos los proyectiles activos enemigos
        /// </summary>
        public void DestroyAllActiveEnemyProjectiles()
        {
            // Only enemy projectiles are finished here, with false where
            // DestroyAllActiveProjectiles passes true; other entries stay listed.
            for (int i = m_projectilesOnScreen.Count - 1; i >= 0; i--)
            {
                EnemyProyectile enemyProyectileBeingDestroyed = this.m_projectilesOnScreen[i].GetComponent<EnemyProyectile>();

                if (enemyProyectileBeingDestroyed != null)
                {
                    enemyProyectileBeingDestroyed.FinishProjectile(false);
                }
            }
        }

        public void DestroyAllActivePlayersProjectiles()
        {
            // Same reverse walk, handling only entries with a Projectile component and destroying
            // each through its pooled object.
            for (int i = m_projectilesOnScreen.Count - 1; i >= 0; i--)
            {
                Projectile playerProyectileBeingDestroyed = this.m_projectilesOnScreen[i].GetComponent<Projectile>();

                if (playerProyectileBeingDestroyed != null)
                {
                    // Nos cepillamos el componente Projectile y creamos que es el que controla el movimiento de los proyectiles del player
                    playerProyectileBeingDestroyed.m_pooledObject.Destroy(playerProyectileBeingDestroyed.gameObject);
                }
            }
        }
    }
}
