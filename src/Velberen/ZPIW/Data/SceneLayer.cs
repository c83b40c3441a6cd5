/*
 * Asset holding an array of VelberenEngine_Entity references, with no logic.
 */
using UnityEngine;
using Velberen.ZPIW.Utils;

namespace Velberen.ZPIW.Data
{
	public class SceneLayer : ScriptableObject  
	{
		public VelberenEngine_Entity[] m_entities;
	}
}
