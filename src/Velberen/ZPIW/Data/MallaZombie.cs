/*
 * Holds a mesh entry's name, its mesh and broken-mesh names, and two GameObject slots that the
 * constructor leaves null.
 */
using UnityEngine;

namespace Velberen.ZPIW.Data
{
    [System.Serializable]
    public class MallaZombie
    {
        public string m_name;
        public string m_mesh;
        public string m_brokenMesh;

        public GameObject m_actualMesh;
        public GameObject m_actualBrokenMesh;

        public MallaZombie(string name, string mesh, string brokenMesh)
        {
            m_name = name;
            m_mesh = mesh;
            m_brokenMesh = brokenMesh;
        }
    }
}
