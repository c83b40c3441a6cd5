/*
 * Spawns batches of pooled objects at a fixed rate and logs how long each batch took. Each batch
 * pulls m_amountToInstantiate copies of m_objetToSpawn from ObjectPoolingManager.Instance and
 * moves them to this spawner's position.
 */
using UnityEngine;
using Velberen.Plugins.Utils;
using PelvaNix;



public class DebugPoolSpawner__ : MonoBehaviour
{
    public GameObject m_objetToSpawn;
    public IntReference m_amountToInstantiate;
    public FloatReference m_spawnRate;
    public FloatReference m_force;
    private double m_timeBeforeInstance;
    private double m_deltaInstanceTime;
    private double m_lastTime;

    /// <summary>
    /// Takes a batch from the pool every m_spawnRate seconds.
    /// </summary>
    void Update()
    {
        if (Time.time - m_lastTime >= m_spawnRate.Value)
        {
            m_lastTime = Time.time;
            InstantiateObjects();
        }
    }

    public void InstantiateObjects()
    {
        // Real time since startup is used so that the measurement ignores time scale; the seconds
        // are multiplied by 1000 for the millisecond log.
        m_timeBeforeInstance = Time.realtimeSinceStartup;

        for (int i = 0; i < m_amountToInstantiate.Value; i++)
        {
            // On first use this also creates the pool for the prefab, with the manager's default
            // sizes.
            GameObject proj = ObjectPoolingManager.Instance.GetObject(m_objetToSpawn);
            proj.transform.position = transform.position;
        }

        m_deltaInstanceTime = Time.realtimeSinceStartup - m_timeBeforeInstance;
        Debug.Log("Tiempo a instanciar " + m_amountToInstantiate.Value + " objetos: " + m_deltaInstanceTime * 1000 + "ms");
    }
}
