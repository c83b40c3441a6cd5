using UnityEngine;

using Velberen.ZPIW.Entities;
using Velberen.Plugins.Data;

namespace Velberen.ZPIW.Utils
{
	/// <summary>
	/// Each lookup shown returns null for every input, so callers must handle a null result.
	/// </summary>
	public static class FindObject
	{
		public static GameObject FindGameObject(this string gameObjectName)
		{
            return null;
        }

        public static AudioData FindAudioData(this string AudioName)
        {
            return null;
        }

        public static Item FindItem(string gameObjectName)
        {
            return null;
        }

        public static AnimationClip FindAnimationClipFromFBX (this string animationName)
		{
            return null;
        }

        private static AnimationClip SearchAnimationInProject (string newAnimationClipName)
		{
            return null;
        }
	}
}
