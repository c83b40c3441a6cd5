/*
 * Asset listing scene particle systems, each a prefab, a position and two string fields; neither
 * class has any logic.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.Data
{
	[System.Serializable]
	public class SceneParticleSystem
	{
		public GameObject m_fichero;
		public Vector3 m_posicion;
		public string m_iniciarAlDestruirObjeto;
		public string m_finalizarAlDestruirObjeto;
	}

	[System.Serializable]
	[CreateAssetMenu(menuName = "Containers/SceneParticleSystem")]
	public class SceneParticleSystemContainer : ScriptableObject
	{		
		public SceneParticleSystem[] m_sceneParticleSystems;		 
	}
}
