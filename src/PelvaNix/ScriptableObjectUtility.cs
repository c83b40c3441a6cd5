using UnityEngine;
using UnityEditor;

namespace PelvaNix
{
	public class ScriptableObjectUtility
	{
		/// <summary>
		/// Creates the asset under the given name and saves it in the project at path/name.asset;
		/// what is set on it afterwards is written when the project's assets are saved.
		/// </summary>
		public static T CreateAsset<T> (string path, string name) where T : ScriptableObject
		{
			T asset = ScriptableObject.CreateInstance<T>();
			asset.name = name;
			AssetDatabase.CreateAsset(asset, System.IO.Path.Combine(path, name + ".asset"));

			return asset;
		}
	}
}
