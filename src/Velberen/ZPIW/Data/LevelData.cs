/*
 * Describes one level as an editor asset: its id and m_nombre, several boolean switches, X limits
 * for the scene and for the camera, camera field of view, music and ambient AudioData, a Vector3,
 * several float values, a camera orientation event and a float variable; it holds no logic.
 */
using UnityEngine;
using Velberen.ZPIW.Entities;

namespace Velberen.ZPIW.Data
{
	[CreateAssetMenu(menuName = "Data/LevelData")]
	public class LevelData : ScriptableObject
    {
		public string m_nombre;
		public int m_levelId;
		public bool m_unlocksNewCharacter;
		/// <summary>
		/// Shown in the inspector only while m_unlocksNewCharacter is ticked.
		/// </summary>
		[Sirenix.OdinInspector.ShowIf("m_unlocksNewCharacter", true)] public CharacterSuitsState m_characterSuitsState;
		public bool m_nivelDeJefe;
		public bool m_nivelConTutorial;
		public bool m_nivelConViento;
        public bool m_reproduceMusicaAlEmpezar = true;
        public bool m_jugadorComienzaDesactivado;
        public bool m_pruebaControl;
        public float m_profundidadDelJugador;
		public float m_sceneXMin;
		public float m_sceneXMax;
		public float m_cameraXMin;
		public float m_cameraXMax;
        public float m_CameraFov;
        public Velberen.Plugins.Data.AudioData m_musicFile;
        public Velberen.Plugins.Data.AudioData m_environmentSoundFile;
        public Vector3 m_posicionDeDestinoEnVictoria;
        public float m_tiempo;
        public float m_objetivoDePuntuacionDeDestruccion;
        public float m_tiempoFadeAlComenzar;
		public bool m_tieneSuelo;
		public CameraOrientationEvent m_normalCameraOrientation;
		public Velberen.Plugins.Utils.FloatVariable m_maxDistanceBetweenPlayers;
	}
}
