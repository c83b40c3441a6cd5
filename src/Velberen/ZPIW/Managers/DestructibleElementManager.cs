/*
 * Scene-wide access point for destructible elements below this object. Awake publishes the
 * instance, registers every child DestructibleElement, including inactive ones, by GameObject
 * name, and adds their count to a shared level counter. Other code can then fetch elements by name
 * or register destructible activators with their enemy spawner. Inspector buttons count active
 * elements and start destruction of either the active ones or all of them.
 */
using System.Collections.Generic;
using Velberen.ZPIW.Entities;
using Velberen.Plugins.Utils;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Velberen.ZPIW.Managers
{
    public class DestructibleElementManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so the last manager to awake replaces any earlier one.
        /// </summary>
        public static   DestructibleElementManager          Instance;
        
        public IntVariable                                  m_maxDestructibleElementsInLevel;

        public List<DestructibleElement>                    m_elementsBeingDestroyed;
        public bool                                         m_debug;

        public float                                        m_alturaSueloEnemigos;

        DestructibleElement[]                               m_destructibleElements;
        
        private Dictionary<string, DestructibleElement>     m_registerOfDestructibles;

        private void Awake()
        {
            Instance = this;
            m_registerOfDestructibles   = new Dictionary<string, DestructibleElement>();
            // Passing true includes inactive children, so elements hidden at load are registered
            // too.
            m_destructibleElements      = GetComponentsInChildren<DestructibleElement>(true);
            for (int i = 0; i < m_destructibleElements.Length; i++)
            {
                if (m_debug)
                    Debug.Log("Se añade al diccionario de e.destructibles " + m_destructibleElements[i].name);
                // Add throws on duplicate GameObject names, so each element under this object
                // needs a unique name.
                m_registerOfDestructibles.Add(m_destructibleElements[i].name, m_destructibleElements[i]);
            }

            // This adds to the counter's current value rather than setting it. For example, a
            // value of 3 with 10 elements becomes 13, and calling the method again adds 10 more.
            CountAllDestructibleElementsInLevel();
        }

        // Acceso rápido a un elemento destructible gracias al registro
        public DestructibleElement GetDestructibleElementByName(string elementName)
        {
            // An unknown name throws KeyNotFoundException instead of returning null.
            return m_registerOfDestructibles[elementName];
        }

        public void RegisterDestructibleActivators()
        {
            var activators = GetComponentsInChildren<DestructibleActivator>(true);
            if (activators != null && activators.Length > 0)
            {
                // Only the first activator's spawner gets a new empty list, and then every
                // activator registers itself.
                activators[0].m_enemySpawner.m_destructibleActivators = new List<DestructibleActivator>();
                for (int i = 0; i < activators.Length; i++)
                {
                    if (m_debug)
                        Debug.Log("Se registra el activador '" + activators[i].name + "'");
                    activators[i].RegisterInEnemySpawner();
                }
            }
            if (m_debug)
            {
                string activadores = "Se crea un array de DestructibleActivators de tamaño " + activators.Length +
                                     "\n";
                foreach (var ac in activators)
                {
                    activadores += "- " + ac.name + "\n";
                }
                Debug.Log(activadores);
            }
        }

        public void CountAllDestructibleElementsInLevel()
        {
            for (int i = 0; i < m_destructibleElements.Length; i++)
            {
                m_maxDestructibleElementsInLevel.Value += 1;
            }
        }

        [Button("Contar Elementos Destructibles activos en escena", ButtonSizes.Medium)]
        public int GetActiveDestructibleElementsInLevel()
        {
            int destructibleElementCounter = 0;
            // Without the true flag, only active children are counted.
            DestructibleElement[] destructibleElements = GetComponentsInChildren<DestructibleElement>();
            for (int i = 0; i < destructibleElements.Length; i++)
            {
                destructibleElementCounter += 1;
            }
            Debug.Log($"{destructibleElementCounter} Elementos Destructibles activos en escena");
            return destructibleElementCounter;
        }

        [Button("Destruir Elementos Destructibles activos", ButtonSizes.Medium)]
        public void DestroyActiveDestructibleElementsInLevel()
        {
            DestructibleElement[] destructibleElements = GetComponentsInChildren<DestructibleElement>();
            for (int i = 0; i < destructibleElements.Length; i++)
            {
                destructibleElements[i].StartDestruction();
            }
        }
        
        [Button("Destruir todos los Elementos Destructibles", ButtonSizes.Medium)]
        public void DestroyAllDestructibleElementsInLevel()
        {
            // Passing true also reaches inactive elements, unlike the method above.
            DestructibleElement[] destructibleElements = GetComponentsInChildren<DestructibleElement>(true);
            for (int i = 0; i < destructibleElements.Length; i++)
            {
                destructibleElements[i].StartDestruction();
            }
        }
    }
}
