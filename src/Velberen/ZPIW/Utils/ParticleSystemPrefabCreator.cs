/*
 * Declares an empty class with no members or behaviour.
 */
using UnityEngine;
using Velberen.ZPIW.Entities;

namespace Velberen.ZPIW.Utils
{
	public class ParticleSystemPrefabCreator {}
}
