/*
 * Converts a text-based zombie AI record into a serializable settings object whose numbers and
 * flags are ready for use at runtime. Numeric strings go through the PelvaNix text parsers, flag
 * strings become true only on an exact "true" match, and a few fields keep a default when their
 * text is missing. Each non-null behaviour block in the record becomes a ZombieIABehaviour tagged
 * with its BehaviourType, and the results are gathered into m_behaviours.
 */
using Velberen.Plugins.Data;
using Sirenix.OdinInspector;
using UnityEngine;
using System.Collections.Generic;
using PelvaNix;

namespace Velberen.ZPIW.Data{
	[System.Serializable]
	public class ZombieIA{
		public float m_speed;
		/// <summary>
		/// The default of 2 survives only when the run-speed text is null or empty; any other text
		/// is parsed and replaces it.
		/// </summary>
		public float m_runSpeed = 2;
		public float m_tiempoParaAbandonar;
		public float m_tiempoInicialDeInmunidad;
		public float m_tiempoDeEsperaInicial;

		public string m_groundAppearsEffect;
		public bool m_appearEffectFollowsEnemy;
		public float m_transparentAparitionDuration;
		public bool m_aplicarEscalaDeTiempoAleatoriaEnAnimacionDeNacer;

		public bool m_mirarAlJugadorAlNacer;
		public bool m_rotarHorizontalAlMirarAlJugador;
		public bool m_iniciarIaInmediatamente;
		/// <summary>
		/// Starts true, and the constructor keeps it true for null or empty text, so only non-empty
		/// text other than exactly "true" turns stopping off.
		/// </summary>
		public bool m_detenerseAlRecibirDanyo=true;

		public int m_numeroDeEsquivas;
		[HideInInspector]
		public int m_currentAttackFrame;
		/// <summary>
		/// One entry per non-null behaviour block; a missing block leaves no gap, so an index does
		/// not identify a behaviour type.
		/// </summary>
		public ZombieIABehaviour[] m_behaviours;

		/// <summary>
		/// Constructor normal
		/// </summary>
		/// <param name="data"></param>
		public ZombieIA(Velberen.ZPIW.Utils.ZombiIAData data){
			m_speed = PelvaNix.MathUtils.ParseTextFloat(data.m_velocidad);

			if(!string.IsNullOrEmpty(data.m_velocidadAlCorrer)){
				m_runSpeed=PelvaNix.MathUtils.ParseTextFloat(data.m_velocidadAlCorrer);
			}
			
			m_tiempoDeEsperaInicial = PelvaNix.MathUtils.ParseTextFloat(data.m_tiempoDeEsperaInicial);

			m_tiempoInicialDeInmunidad = PelvaNix.MathUtils.ParseTextFloat(data.m_tiempoInicialInmunidad);

			m_groundAppearsEffect=data.m_particulasCuandoAparecenDeTierra;

			m_transparentAparitionDuration=PelvaNix.MathUtils.ParseTextFloat(data.m_duracionDeAparicionTransparente);
			
			// Only the exact lowercase text "true" gives true; "True", "1" or null all give false,
			// and the other flag strings here follow the same rule.
			m_aplicarEscalaDeTiempoAleatoriaEnAnimacionDeNacer = data.m_aplicarEscalaDeTiempoAleatoriaEnAnimacionDeNacer == "true";

			if(!string.IsNullOrEmpty(data.m_detenerseAlRecibirDanyo)){
				m_detenerseAlRecibirDanyo = data.m_detenerseAlRecibirDanyo == "true";
			}else{
				m_detenerseAlRecibirDanyo=true; // Por defecto se debe detener al recibir daño
			}

			m_mirarAlJugadorAlNacer = data.m_mirarAlJugadorAlNacer == "true";

			m_numeroDeEsquivas = PelvaNix.MathUtils.ParseTextInt(data.m_numeroDeEsquivas);

			// Behaviours are appended in a fixed order: Agarrar, Arremeter, ArremeterSiempre,
			// Avanzar, Cruzar, Parado, Cuervo, Zigzagear, CuerpoACuerpo, Asustado.
			List<ZombieIABehaviour> behaviours = new List<ZombieIABehaviour>();

			if(data.m_agarrarBehaviourData != null) {
				behaviours.Add(new ZombieIABehaviour(data.m_agarrarBehaviourData, BehaviourType.Agarrar));
			}

			if(data.m_arremeterBehaviourData != null){
				behaviours.Add(new ZombieIABehaviour(data.m_arremeterBehaviourData, BehaviourType.Arremeter));
			}

			if(data.m_arremeterSiempreBehaviourData != null){
				behaviours.Add(new ZombieIABehaviour(data.m_arremeterSiempreBehaviourData, BehaviourType.ArremeterSiempre));
			}

			if(data.m_avanzarBehaviourData != null){
				behaviours.Add(new ZombieIABehaviour(data.m_avanzarBehaviourData, BehaviourType.Avanzar));
			}

			if(data.m_cruzarBehaviourData != null){
				behaviours.Add(new ZombieIABehaviour(data.m_cruzarBehaviourData, BehaviourType.Cruzar));
			}

			if(data.m_paradoBehaviourData != null){
				behaviours.Add(new ZombieIABehaviour(data.m_paradoBehaviourData, BehaviourType.Parado));
			}

			if(data.m_cuervoBehaviourData != null){
				behaviours.Add(new ZombieIABehaviour(data.m_cuervoBehaviourData, BehaviourType.Cuervo));
			}

			if(data.m_zigzaguearBehaviourData != null){
				behaviours.Add(new ZombieIABehaviour(data.m_zigzaguearBehaviourData, BehaviourType.Zigzagear));
			}

			if(data.m_cuerpoACuerpoBehaviourData != null){
				behaviours.Add(new ZombieIABehaviour(data.m_cuerpoACuerpoBehaviourData, BehaviourType.CuerpoACuerpo));
			}

			if(data.m_asustadoBehaviourData != null){
				behaviours.Add(new ZombieIABehaviour(data.m_asustadoBehaviourData, BehaviourType.Asustado));
			}

			m_behaviours = behaviours.ToArray();

			// Having no behaviours is only logged as a warning; construction still succeeds and
			// m_behaviours is an empty array, not null.
			if(m_behaviours.Length < 1){
				Debug.LogWarning("No se ha encontrado ningun comportamiento normal");
			}

		}

	}
}
