using UnityEngine;

namespace PelvaNix
{
	public class ScriptableObjectUtility
	{
		/// <summary>
		/// The path and name parameters are not used; the instance is created in memory only.
		/// </summary>
		public static T CreateAsset<T> (string path, string name) where T : ScriptableObject
		{
			T asset = ScriptableObject.CreateInstance<T>();

			return asset;
		}
	}
}
