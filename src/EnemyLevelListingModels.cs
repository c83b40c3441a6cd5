/*
 * Logs each distinct model path among the assigned enemies once. Sorting by path puts equal paths
 * next to each other, so only the first path of each run is printed.
 */
using UnityEngine;
using System.Linq;
using Sirenix.OdinInspector;
using Velberen.ZPIW.Data;

public class EnemyLevelListingModels : MonoBehaviour
{
    public EnemyData[] m_enemies;

    /// <summary>
    /// This keeps its value between presses. A later press skips its first path if that path equals
    /// the last one printed before.
    /// </summary>
    private string m_lastModel = string.Empty;

    [Button("Listar Enemigos")]
    public void ListEnemyModels()
    {
        foreach(EnemyData enemyData in m_enemies.OrderBy(e => e.m_modelPath))
        {
            if(enemyData.m_modelPath != m_lastModel)
                Debug.Log(enemyData.m_modelPath);

            m_lastModel = enemyData.m_modelPath;
        }
    }
}
