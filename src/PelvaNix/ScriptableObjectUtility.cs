using UnityEngine;

namespace PelvaNix
{
	public class ScriptableObjectUtility
	{
		/// <summary>
		/// The asset is created in memory under the given name; the path is where the editor saved
		/// it.
		/// </summary>
		public static T CreateAsset<T> (string path, string name) where T : ScriptableObject
		{
			T asset = ScriptableObject.CreateInstance<T>();
			asset.name = name;

			return asset;
		}
	}
}
