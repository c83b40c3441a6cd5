/*
 * Defines the platform list and a scene singleton whose Awake always sets the current platform to
 * PC, which other components switch on.
 */
using UnityEngine;

namespace PelvaNix.InputSystem
{
	/// <summary>
	/// SEE: http://answers.unity3d.com/questions/1048318/platform-independent-unity-2017-development.html
	/// 
	/// </summary>
	using UnityEngine;

	public enum Platform
	{
		Editor,
		PC,         // windows OS
		PlayStation4,
		XBoxOne,
		NintendoSwitch,
		Android,
		IOs
	};

	public class PlatformManager : MonoBehaviour
	{

		public static PlatformManager Instance;

		public Platform CURRENT_PLATFORM;

		/// <summary>
		/// Another component that reads Instance in its own Awake may run before this one and find
		/// it unset.
		/// </summary>
		void Awake()
		{
			Instance = this;
			CURRENT_PLATFORM = Platform.PC;
		}

	}

}
