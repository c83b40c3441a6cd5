using UnityEngine;

using Velberen.ZPIW.Entities;
using Velberen.ZPIW.XML;
using Velberen.Managers.MSystems;
using Velberen.Plugins.Interfaces;
using Velberen.Plugins.Data;

namespace Velberen.ZPIW.Utils
{
	/// <summary>
	/// Each lookup shown returns null for every input, so callers must handle a null result.
	/// </summary>
	public static class FindObject
	{
		public static GameObject FindGameObject(string gameObjectName)
		{
            return null;
        }

        public static AudioData FindAudioData(string AudioName)
        {
            return null;
        }

        public static Item FindItem(string gameObjectName)
        {
            return null;
        }

        public static AnimationClip FindAnimationClipFromFBX (string animationName)
		{
            return null;
        }

        private static AnimationClip SearchAnimationInProject (string newAnimationClipName)
		{
            return null;
        }
	}
}
