/*
 * Holds ScriptableObject references in m_data and keeps its GameObject across scene loads by
 * calling DontDestroyOnLoad in Start.
 */
using UnityEngine;

using Velberen.ZPIW.Data.Data;
using Velberen.Plugins.Utils;

namespace Velberen.ZPIW.Managers {

	public class PersistentData : MonoBehaviour
	{
		#region PUBLIC VARIABLES
		public ScriptableObject[] m_data;
		#endregion

		void Start ()
		{
			DontDestroyOnLoad (this);
		}
	}
}
