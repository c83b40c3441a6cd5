/*
 * Holds prefabs and finds one by name: Find returns the first prefab whose name matches exactly,
 * case included, or null when none does.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.Data
{
	[CreateAssetMenu(menuName = "Containers/Mesh")]
	public class MeshContainer : ScriptableObject
	{
		public GameObject[] m_prefabs;

	    public string[] m_pruebaABorrar__;
		
		public GameObject Find(string name)
		{
			for (var i = 0; i < m_prefabs.Length; i++)
			{
				if (name == m_prefabs[i].name)
				{
					return m_prefabs[i];
				}
			}

			return null;
		}
	}
}
