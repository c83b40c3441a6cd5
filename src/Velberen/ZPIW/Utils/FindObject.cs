using System.IO;

using UnityEngine;

using Velberen.ZPIW.Entities;
using Velberen.Plugins.Data;

namespace Velberen.ZPIW.Utils
{
	/// <summary>
	/// Looks up a loaded object or asset by the file name the level data gives ("carpeta/nombre.ext"
	/// or "nombre"); null or not found gives null, so callers must handle a null result.
	/// </summary>
	public static class FindObject
	{
		public static GameObject FindGameObject(this string gameObjectName)
		{
            return FindByName<GameObject>(gameObjectName);
        }

        public static AudioData FindAudioData(this string AudioName)
        {
            return FindByName<AudioData>(AudioName);
        }

        public static Item FindItem(string gameObjectName)
        {
            return FindByName<Item>(gameObjectName);
        }

        public static AnimationClip FindAnimationClipFromFBX (this string animationName)
		{
            // The clip bears the name of the model file it comes from.
            return SearchAnimationInProject(animationName);
        }

        private static AnimationClip SearchAnimationInProject (string newAnimationClipName)
		{
            return FindByName<AnimationClip>(newAnimationClipName);
        }

        /// <summary>
        /// The first loaded object of type T, active or not, scene object or asset, whose name is
        /// the file name without folder and extension.
        /// </summary>
        private static T FindByName<T>(string fileName) where T : Object
        {
            string name = Path.GetFileNameWithoutExtension(fileName);
            foreach (T found in Resources.FindObjectsOfTypeAll<T>())
            {
                if (found.name == name)
                {
                    return found;
                }
            }
            return null;
        }
	}
}
