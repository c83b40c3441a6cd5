/*
 * Holds the tuning and the working state of one zombie behaviour. The first constructor parses a
 * text record: numbers and vectors go through PelvaNix parsers or invariant-culture parsing, flags
 * match exact "true", several values prefer one of two alternative source fields, and particle,
 * sound and animation names are resolved to assets once at construction. The copy constructor
 * builds a new instance field by field, so value fields can then change apart from the source
 * while arrays and GameObject references stay shared. ChangeSpeed does nothing until
 * InitArremeter, or a copied state, has set the walking flag; after that each call steps from
 * walking to running to charging. IAZombieReappearPoint pairs a position with an animation clip
 * and its length.
 */
using Velberen.Plugins.Data;
using Sirenix.OdinInspector;
using UnityEngine;
using PelvaNix;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Utils;
using System.Globalization;

namespace Velberen.ZPIW.Data{
	/// <summary>
	/// Unity serializes the public fields of this class, so the configuration values show in the
	/// inspector except those marked HideInInspector.
	/// </summary>
	[System.Serializable]
	public class ZombieIABehaviour{
		public BehaviourType m_type;
        /// <summary>
        /// Defaults to true, and the text constructor keeps it true when the source text is null or
        /// empty; only non-empty text other than exactly "true" disables attacking.
        /// </summary>
        public bool m_canAttack = true;
        public int m_lapsAmount;

		public int m_numeroDeAtaques;
		public int m_numeroDeAtaquesDePie;

		public int m_frameParaAgarrar;
		public int m_frameParaGolpear;

		public float m_altura;

		/// <summary>
		/// Both X limits start at 10 and change only when their text is non-empty.
		/// </summary>
		public float m_xLeftMaxDistance = 10;
		public float m_xRightMaxDistance = 10;

		public float m_desplazamientoDeDestinoEnZ;

		public float m_distanciaParaEmpezarACorrer;
		public float m_distanciaParaArremeter;
		public float m_distanciaParaAtacar;
		public float m_alturaParaAtacar;

		public float m_velocidadAlLlegarAlDestino;
		public float m_radioParaEstarParado;
		public float m_distanciaParaAgarrar;
		public float m_distanciaAgarrando;

		/// <summary>
		/// The damage radius keeps 1.25 when its text is empty.
		/// </summary>
		public float m_radioDeDanyo=1.25f;
		/// <summary>
		/// No constructor parses this from text, so it stays 1 in instances built from data; the
		/// copy constructor carries over whatever value the source holds.
		/// </summary>
		public int m_danyo=1;
		public float m_tiempoDesmontado;
		public float m_tiempoDePie;
		public float m_tiempoVolver;

		public float m_tiempoEsperaEntreAtaques;
		public float m_radio;
		public bool m_ignoraOtrosAgarradores;

		public bool m_pararAlLlegarAlDestino;
		public bool m_alinearseConElJugadorAlLadear;
		public bool m_mirarAlJugador;
		public bool m_mirarEnDireccion;
		public bool m_puedePararse;
		public bool m_arremetidasInfinitas;
		public bool m_explota;

		/// <summary>
		/// Parsed from two space-separated numbers, e.g. "0.5 2" gives (0.5, 2); empty text gives
		/// (1.5, 1.5), and text without a space throws IndexOutOfRangeException at the second split
		/// element.
		/// </summary>
		public Vector2 m_rangoDeTiempoParaAtacar;
		public Vector2 m_rangoDeTiempoParaLadear;
		public Vector2 m_rangoDeTiempoLadeando;
		public Vector2 m_rangoDeTiempoParaPararse;
		public Vector2 m_rangoDeTiempoDeEstarParado;
		/// <summary>
		/// Read as a Vector2 from text, or (1, 1) when the text is null or empty.
		/// </summary>
		public Vector2 m_numeroDeArremetidas;

		/// <summary>
		/// Stays null when the data has no reappear-point array; otherwise it has one entry per
		/// source point, in the same order.
		/// </summary>
		public IAZombieReappearPoint[] m_puntosDeRenacimiento;

		/// <summary>
		/// Keeps 0.5 unless non-empty text replaces it.
		/// </summary>
		public float m_tiempoParaEmpezarADesvanecerse=0.5f;

		public string m_origenParticulasAlAtacar;
		public string m_particulasAlAtacar;
		public string m_particulasExplosion;
		public string m_particulasCorrer;

		/// <summary>
		/// Asset references resolved from the name strings above at construction; the copy
		/// constructor shares them rather than looking them up again.
		/// </summary>
		public GameObject m_particlesAtAttack;
		public GameObject m_particlesAtExplosion;
		public GameObject m_particlesWhileRunning;

		public string m_particulasDesmontando;
		public string m_particulasMontando;
		public string m_particulasMoviendose;
		public GameObject m_particlesUnmounting;
		public GameObject m_particlesMounting;
		public GameObject m_particlesMoving;

		public string m_sonidoGolpear;
		public string m_sonidoExplosion;
		public string m_sonidoArremeter;
		public int m_frameSonidoGolpear;
		public int m_frameSonidoAtacar;

		public AudioData m_soundAtAttack;
		public AudioData m_soundAtExplosion;
		public AudioData m_soundAtCharge;

		public bool m_ocultarSombraAlCargar;
		public bool m_encararEnEsperaEntreAtaques;
		public bool m_correrAlVolver;
		public bool m_orientarEnAnimacionVolver;
		public string m_animacionAtacar;
		public string m_animacionVolver;
		/// <summary>
		/// Length in seconds of the clip named by m_animacionAtacar; stays 0 when the name is empty
		/// or no clip is found.
		/// </summary>
		public float m_duracionAnimacionAtacar;
		/// <summary>
		/// Defaults to 15; only non-empty text overrides it.
		/// </summary>
		public int m_numeroDeVecesALevantarse=15;
		[HideInInspector]
		public int m_wakeUpCount;

		/// <summary>
		/// 15 is both the field default and the value the text constructor writes back when the
		/// text is empty.
		/// </summary>
		public float m_tiempoParaIrse=15;
		[HideInInspector]
		public bool m_isEscaping;

		[HideInInspector]
		public float m_remainingTimeToDisappear;

		#region variables en ejecución
		/// <summary>
		/// The text constructor sets none of the fields in this region, so they start at their type
		/// defaults; InitArremeter and ChangeSpeed write the speed, the distance threshold and the
		/// movement flags.
		/// </summary>
		[HideInInspector]
		public bool m_goToLeft;
		[HideInInspector]
		public bool m_isInMovement;
		[HideInInspector]
		public bool m_canChargue;
		[HideInInspector]
		public int m_currentLap;
		[HideInInspector]
		public int m_maxLaps;
		[HideInInspector]
		public int m_currentReappearIndex;
		[HideInInspector]
		public float m_currentSpeed;
		[HideInInspector]
		public float m_currentDistanteToChangeSpeed;
		[HideInInspector]
		public float m_currentFrameToCatch;
		[HideInInspector]
		public float m_rotationOffset;
		[HideInInspector]
		public float m_frameToPlaySound;
		[HideInInspector]
		public float m_timeLeftAtacar;
		[HideInInspector]
		public float m_timeLeftLadear;
		[HideInInspector]
		public float m_timeLadeando;
		[HideInInspector]
		public float m_timeLeftParaPararse;
		[HideInInspector]
		public float m_timeEstarParado;
		[HideInInspector]
		public float m_remainingTimeToHit;
		[HideInInspector]
		public float m_remainingReturningTime;
		[HideInInspector]
		public float m_remainingWaitingTime;
		[HideInInspector]
		public float m_distanceToPlayer;
		[HideInInspector]
		public float m_distanceToInitialPosition;
		[HideInInspector]
		public Vector3 m_directionToInitialPosition;
		[HideInInspector]
		public Vector3 m_directionToPlayer;
		[HideInInspector]
		public bool m_isMounted;
		[HideInInspector]
		public int m_attackCount;
		[HideInInspector]
		public float m_unmountedTime;
		[HideInInspector]
		public float m_standingTime;
		[HideInInspector]
		public float m_mountingTime;
		[HideInInspector]
		public bool m_arrivedAtTarget;
		[HideInInspector]
		public bool m_mustFollowPlayer;
		[HideInInspector]
		public bool m_isFollowingPlayer;
		[HideInInspector]
		public float m_timeToStop;
		[HideInInspector]
		public Vector3 m_currentFlyingPoint;
		/// <summary>
		/// Private walking flag: set by InitArremeter and cleared by the first ChangeSpeed step;
		/// the copy constructor is the only other writer.
		/// </summary>
		private bool m_isWalking;
		[HideInInspector]
		public bool m_isRunning;
		/// <summary>
		/// Set by the running step of ChangeSpeed; nothing in this class resets it to false.
		/// </summary>
		private bool m_isInCharge;
		#endregion

		/// <summary>
		/// Constructor normal
		/// </summary>
		/// <param name="data"></param>
		public ZombieIABehaviour(IAZombieBehaviourData data, BehaviourType type){
			// Type-driven flags are set before any data is read and no later step reassigns them,
			// so ArremeterSiempre always gets infinite charges and Cruzar always has
			// m_mirarEnDireccion true.
			m_type = type;

			if(m_type == BehaviourType.ArremeterSiempre){
				m_arremetidasInfinitas = true;
			}

			if(m_type == BehaviourType.Cruzar) {
				m_mirarEnDireccion = true;
			}

			if(!string.IsNullOrEmpty(data.m_puedeAtacar)){
                m_canAttack = data.m_puedeAtacar == "true";
            }
            else{
                m_canAttack = true;
            }

			// The flag strings below count as true only on an exact lowercase "true" match; null,
			// empty or "True" give false.
			m_alinearseConElJugadorAlLadear = data.m_alinearseConElJugadorAlLadear == "true";

			m_mirarAlJugador = data.m_mirarAlJugador == "true";

			m_puedePararse = data.m_puedePararse == "true";

			m_rangoDeTiempoParaLadear = PelvaNix.MathUtils.ParseTextVector2(data.m_rangoDeTiempoParaLadear);

			m_rangoDeTiempoLadeando = PelvaNix.MathUtils.ParseTextVector2(data.m_rangoDeTiempoLadeando);

			m_rangoDeTiempoParaPararse = PelvaNix.MathUtils.ParseTextVector2(data.m_rangoDeTiempoParaPararse);

			m_rangoDeTiempoDeEstarParado = PelvaNix.MathUtils.ParseTextVector2(data.m_rangoDeTiempoDeEstarParado);

			// Null or empty text skips parsing and yields (1, 1).
			if(!string.IsNullOrEmpty(data.m_numeroDeArremetidas)){
				m_numeroDeArremetidas=PelvaNix.MathUtils.ParseTextVector2(data.m_numeroDeArremetidas);
			}else{
				m_numeroDeArremetidas = Vector2.one;
			}

			m_frameParaAgarrar = PelvaNix.MathUtils.ParseTextInt(data.m_frameParaAgarrar);

			// Two source fields can carry the hit frame: m_frameGolpear wins when non-empty,
			// otherwise m_frameParaGolpear is parsed. The running distance, attack distance and
			// attack particles below follow the same first-field-wins rule.
			if (!string.IsNullOrEmpty(data.m_frameGolpear)){
				m_frameParaGolpear = PelvaNix.MathUtils.ParseTextInt(data.m_frameGolpear);
			}else{
				m_frameParaGolpear = PelvaNix.MathUtils.ParseTextInt(data.m_frameParaGolpear);
			}

			if(!string.IsNullOrEmpty(data.m_distanciaComenzarCorrer)){
				m_distanciaParaEmpezarACorrer = PelvaNix.MathUtils.ParseTextFloat(data.m_distanciaComenzarCorrer);
			}else{
				m_distanciaParaEmpezarACorrer = PelvaNix.MathUtils.ParseTextFloat(data.m_distanciaParaEmpezarACorrer);
			}

			m_distanciaParaArremeter = PelvaNix.MathUtils.ParseTextFloat(data.m_distanciaParaArremeter);
			
			m_velocidadAlLlegarAlDestino = PelvaNix.MathUtils.ParseTextFloat(data.m_velocidadAlLlegarAlDestino);

			m_radioParaEstarParado = PelvaNix.MathUtils.ParseTextFloat(data.m_radioParaEstarParado);

			m_distanciaParaAgarrar = PelvaNix.MathUtils.ParseTextFloat(data.m_distanciaParaAgarrar);

			m_distanciaAgarrando = PelvaNix.MathUtils.ParseTextFloat(data.m_distanciaAgarrando);

			// This call and the float.Parse calls below throw FormatException on malformed text.
			// They read a dot as the decimal separator whatever the current culture. Empty text
			// keeps the defaults: 0 laps and 10 for
			// each X limit.
			if(!string.IsNullOrEmpty(data.m_numeroDeVueltas)){
				m_lapsAmount=int.Parse(data.m_numeroDeVueltas, CultureInfo.InvariantCulture);
			}

			if(!string.IsNullOrEmpty(data.m_limiteIzquierdaEnX)){
				m_xLeftMaxDistance=float.Parse(data.m_limiteIzquierdaEnX, CultureInfo.InvariantCulture);
			}

			if(!string.IsNullOrEmpty(data.m_limiteDerechaEnX)){
				m_xRightMaxDistance=float.Parse(data.m_limiteDerechaEnX, CultureInfo.InvariantCulture);
			}

			if(!string.IsNullOrEmpty(data.m_desplazamientoDeDestinoEnZ)){
				m_desplazamientoDeDestinoEnZ=float.Parse(data.m_desplazamientoDeDestinoEnZ, CultureInfo.InvariantCulture);
			}

			if(!string.IsNullOrEmpty(data.m_pararAlLlegarAlDestino)){
				m_pararAlLlegarAlDestino=data.m_pararAlLlegarAlDestino=="true";
			}

			if(!string.IsNullOrEmpty(data.m_rangoDeTiempoParaAtacar)){
				// Split runs twice on the same text and only elements 0 and 1 are used, so "1 2 3"
				// gives (1, 2).
				m_rangoDeTiempoParaAtacar = new Vector2(float.Parse(data.m_rangoDeTiempoParaAtacar.Split(' ')[0], CultureInfo.InvariantCulture), float.Parse(data.m_rangoDeTiempoParaAtacar.Split(' ')[1], CultureInfo.InvariantCulture));
			}else{
				m_rangoDeTiempoParaAtacar = Vector2.one*1.5f;
			}

			// Each point's position text becomes a Vector3 and the point constructor looks up its
			// animation clip, so clip lookup happens here once per point.
			if(data.m_puntosDeRenacimiento != null){
				m_puntosDeRenacimiento = new IAZombieReappearPoint[data.m_puntosDeRenacimiento.Length];
				for(int i = 0; i < data.m_puntosDeRenacimiento.Length; i++){
					m_puntosDeRenacimiento[i] = new IAZombieReappearPoint (data.m_puntosDeRenacimiento [i].m_posicion.ParseTextVector3 (), data.m_puntosDeRenacimiento [i].m_animacion);
				}
			}

			if(!string.IsNullOrEmpty(data.m_tiempoParaEmpezarADesvanecerse)){
				m_tiempoParaEmpezarADesvanecerse=PelvaNix.MathUtils.ParseTextFloat(data.m_tiempoParaEmpezarADesvanecerse);
			}

			m_altura=PelvaNix.MathUtils.ParseTextFloat(data.m_altura);

			m_alturaParaAtacar=PelvaNix.MathUtils.ParseTextFloat(data.m_alturaParaAtacar);

			if(!string.IsNullOrEmpty(data.m_distanciaAtacar)){
				m_distanciaParaAtacar=PelvaNix.MathUtils.ParseTextFloat(data.m_distanciaAtacar);
			}else{
				m_distanciaParaAtacar=PelvaNix.MathUtils.ParseTextFloat(data.m_distanciaParaAtacar);
			}

			m_numeroDeAtaques=PelvaNix.MathUtils.ParseTextInt(data.m_numeroDeAtaques);

			if(!string.IsNullOrEmpty(data.m_particulasAtacar)){
				m_particulasAlAtacar=data.m_particulasAtacar;
			}else{
				m_particulasAlAtacar=data.m_particulasAlAtacar;
			}

			m_origenParticulasAlAtacar=data.m_origenParticulasAlAtacar;

			// Lookup runs only for a non-empty name, so m_particlesAtAttack stays null otherwise.
			if(!string.IsNullOrEmpty(m_particulasAlAtacar)){
				m_particlesAtAttack = m_particulasAlAtacar.FindGameObject ();
			}

			m_sonidoGolpear = data.m_sonidoGolpear;
			m_frameSonidoGolpear = PelvaNix.MathUtils.ParseTextInt(data.m_frameSonidoGolpear);

			// As with the attack particles, the hit sound is looked up only when its name is
			// non-empty.
			if(!string.IsNullOrEmpty(m_sonidoGolpear)){
				m_soundAtAttack = m_sonidoGolpear.FindAudioData ();
			}

			if(!string.IsNullOrEmpty(data.m_radioDeDanyo)){
				m_radioDeDanyo=PelvaNix.MathUtils.ParseTextFloat(data.m_radioDeDanyo);
			}

			m_explota = data.m_explota == "true";

			m_particulasExplosion=data.m_particulasExplosion;
			m_particlesAtExplosion = m_particulasExplosion.FindGameObject ();

			m_sonidoExplosion=data.m_sonidoExplosion;
			m_soundAtExplosion = m_sonidoExplosion.FindAudioData ();

			m_frameSonidoAtacar = PelvaNix.MathUtils.ParseTextInt(data.m_frameSonidoAtacar);

			m_sonidoArremeter=data.m_sonidoArremeter;
			m_soundAtCharge = m_sonidoArremeter.FindAudioData ();

			m_particulasCorrer=data.m_particulasCorrer;
			m_particlesWhileRunning=m_particulasCorrer.FindGameObject ();

			m_tiempoDesmontado = PelvaNix.MathUtils.ParseTextFloat(data.m_tiempoDesmontado);

			m_radio = PelvaNix.MathUtils.ParseTextFloat(data.m_radio);

			m_tiempoDePie = PelvaNix.MathUtils.ParseTextFloat(data.m_tiempoDePie);

			m_numeroDeAtaquesDePie = PelvaNix.MathUtils.ParseTextInt(data.m_numeroDeAtaquesDePie);

			m_particulasDesmontando=data.m_particulasDesmontando;
			m_particulasMontando=data.m_particulasMontando;
			m_particulasMoviendose=data.m_particulasMoviendose;

			m_particlesUnmounting=m_particulasDesmontando.FindGameObject ();
			m_particlesMounting=m_particulasMontando.FindGameObject ();
			m_particlesMoving=m_particulasMoviendose.FindGameObject ();

			m_tiempoEsperaEntreAtaques = PelvaNix.MathUtils.ParseTextFloat(data.m_tiempoEsperaEntreAtaques);

			m_encararEnEsperaEntreAtaques = data.m_encararEnEsperaEntreAtaques == "true";

			m_correrAlVolver = data.m_correrAlVolver == "true";

			m_tiempoVolver = PelvaNix.MathUtils.ParseTextFloat(data.m_tiempoVolver);

			m_orientarEnAnimacionVolver = data.m_orientarEnAnimacionVolver == "true";

			m_animacionAtacar = data.m_animacionAtacar;
			m_animacionVolver=data.m_animacionVolver;

			// The attack duration comes from the clip's length, so it follows the clip asset
			// rather than any number in the data.
			if(!string.IsNullOrEmpty(m_animacionAtacar)){

				AnimationClip clip = m_animacionAtacar.FindAnimationClipFromFBX();

                // A missing clip leaves m_duracionAnimacionAtacar at 0.
                if(clip!=null){
					m_duracionAnimacionAtacar=clip.length;
				}

			}

			if(!string.IsNullOrEmpty(data.m_numeroDeVecesALevantarse)){
				m_numeroDeVecesALevantarse=PelvaNix.MathUtils.ParseTextInt(data.m_numeroDeVecesALevantarse);
			}

			// Explicitly writes back 15 for empty text, matching the field initializer.
			if(!string.IsNullOrEmpty(data.m_tiempoParaIrse)){
				m_tiempoParaIrse = PelvaNix.MathUtils.ParseTextFloat(data.m_tiempoParaIrse);
			}else{
				m_tiempoParaIrse=15;
			}
		}

		/// <summary>
		/// Copies values field by field into a fresh instance: Vector2 and Vector3 values are
		/// copied, while the reappear-point array and the GameObject references point to the same
		/// objects as in the source. Fields not listed, such as m_attackCount, m_isMounted,
		/// m_distanceToPlayer, m_remainingTimeToHit and the mounting and moving particle name
		/// strings, start at their declared or type defaults.
		/// </summary>
		public ZombieIABehaviour(ZombieIABehaviour data){
			m_type=data.m_type;
			m_canAttack=data.m_canAttack;
			m_lapsAmount=data.m_lapsAmount;
			m_numeroDeAtaques=data.m_numeroDeAtaques;
			m_numeroDeAtaquesDePie=data.m_numeroDeAtaquesDePie;
			m_frameParaAgarrar=data.m_frameParaAgarrar;
			m_frameParaGolpear=data.m_frameParaGolpear;
			m_altura=data.m_altura;
			m_xLeftMaxDistance=data.m_xLeftMaxDistance;
			m_xRightMaxDistance=data.m_xRightMaxDistance;
			m_desplazamientoDeDestinoEnZ=data.m_desplazamientoDeDestinoEnZ;
			m_distanciaParaEmpezarACorrer=data.m_distanciaParaEmpezarACorrer;
			m_distanciaParaArremeter=data.m_distanciaParaArremeter;
			m_distanciaParaAtacar=data.m_distanciaParaAtacar;
			m_alturaParaAtacar=data.m_alturaParaAtacar;
			m_velocidadAlLlegarAlDestino=data.m_velocidadAlLlegarAlDestino;
			m_radioParaEstarParado=data.m_radioParaEstarParado;
			m_distanciaParaAgarrar=data.m_distanciaParaAgarrar;
			m_distanciaAgarrando=data.m_distanciaAgarrando;
			m_radioDeDanyo=data.m_radioDeDanyo;
			m_danyo=data.m_danyo;
			m_tiempoDesmontado=data.m_tiempoDesmontado;
			m_tiempoDePie=data.m_tiempoDePie;
			m_tiempoVolver=data.m_tiempoVolver;
			m_tiempoEsperaEntreAtaques=data.m_tiempoEsperaEntreAtaques;
			m_radio=data.m_radio;
			m_ignoraOtrosAgarradores=data.m_ignoraOtrosAgarradores;
			m_pararAlLlegarAlDestino=data.m_pararAlLlegarAlDestino;
			m_alinearseConElJugadorAlLadear=data.m_alinearseConElJugadorAlLadear;
			m_mirarAlJugador=data.m_mirarAlJugador;
			m_mirarEnDireccion=data.m_mirarEnDireccion;
			m_puedePararse=data.m_puedePararse;
			m_arremetidasInfinitas=data.m_arremetidasInfinitas;
			m_explota=data.m_explota;
			m_rangoDeTiempoParaAtacar=data.m_rangoDeTiempoParaAtacar;
			m_rangoDeTiempoParaLadear=data.m_rangoDeTiempoParaLadear;
			m_rangoDeTiempoLadeando=data.m_rangoDeTiempoLadeando;
			m_rangoDeTiempoParaPararse=data.m_rangoDeTiempoParaPararse;
			m_rangoDeTiempoDeEstarParado=data.m_rangoDeTiempoDeEstarParado;
			m_numeroDeArremetidas=data.m_numeroDeArremetidas;
			m_puntosDeRenacimiento=data.m_puntosDeRenacimiento;
			m_tiempoParaEmpezarADesvanecerse=data.m_tiempoParaEmpezarADesvanecerse;
			m_origenParticulasAlAtacar=data.m_origenParticulasAlAtacar;
			m_particulasAlAtacar=data.m_particulasAlAtacar;
			m_particulasExplosion=data.m_particulasExplosion;
			m_particulasCorrer=data.m_particulasCorrer;
			m_particlesAtAttack=data.m_particlesAtAttack;
			m_particlesAtExplosion=data.m_particlesAtExplosion;
			m_particlesWhileRunning=data.m_particlesWhileRunning;
			m_sonidoGolpear=data.m_sonidoGolpear;
			m_sonidoExplosion=data.m_sonidoExplosion;
			m_sonidoArremeter=data.m_sonidoArremeter;
			m_frameSonidoGolpear=data.m_frameSonidoGolpear;
			m_frameSonidoAtacar=data.m_frameSonidoAtacar;
			m_soundAtAttack=data.m_soundAtAttack;
			m_soundAtExplosion=data.m_soundAtExplosion;
			m_soundAtCharge=data.m_soundAtCharge;
			m_goToLeft=data.m_goToLeft;
			m_isInMovement=data.m_isInMovement;
			m_canChargue=data.m_canChargue;
			m_currentLap=data.m_currentLap;
			m_maxLaps=data.m_maxLaps;
			m_currentReappearIndex=data.m_currentReappearIndex;
			m_currentSpeed=data.m_currentSpeed;
			m_currentDistanteToChangeSpeed=data.m_currentDistanteToChangeSpeed;
			m_currentFrameToCatch=data.m_currentFrameToCatch;
			m_rotationOffset=data.m_rotationOffset;
			m_frameToPlaySound=data.m_frameToPlaySound;
			m_timeLeftAtacar=data.m_timeLeftAtacar;
			m_timeLeftLadear=data.m_timeLeftLadear;
			m_timeLadeando=data.m_timeLadeando;
			m_timeLeftParaPararse=data.m_timeLeftParaPararse;
			m_timeEstarParado=data.m_timeEstarParado;
			m_timeToStop=data.m_timeToStop;
			m_currentFlyingPoint=data.m_currentFlyingPoint;
			m_isWalking=data.m_isWalking;
			m_isRunning=data.m_isRunning;
			m_isInCharge=data.m_isInCharge;
			m_ocultarSombraAlCargar=data.m_ocultarSombraAlCargar;
			m_tiempoEsperaEntreAtaques=data.m_tiempoEsperaEntreAtaques;
			m_encararEnEsperaEntreAtaques=data.m_encararEnEsperaEntreAtaques;
			m_correrAlVolver=data.m_correrAlVolver;
			m_orientarEnAnimacionVolver=data.m_orientarEnAnimacionVolver;
			m_animacionAtacar=data.m_animacionAtacar;
			m_animacionVolver=data.m_animacionVolver;
			m_duracionAnimacionAtacar=data.m_duracionAnimacionAtacar;
			m_particlesMounting=data.m_particlesMounting;
			m_particlesUnmounting=data.m_particlesUnmounting;
			m_particlesMoving=data.m_particlesMoving;
			m_numeroDeVecesALevantarse=data.m_numeroDeVecesALevantarse;
			m_wakeUpCount=data.m_wakeUpCount;
			m_tiempoParaIrse=data.m_tiempoParaIrse;
			m_isEscaping=data.m_isEscaping;
			m_remainingTimeToDisappear=data.m_remainingTimeToDisappear;
		}

		/// <summary>
		/// Cambios la velocidad.
		/// </summary>
		/// <param name="e">E.</param>
		public void ChangeSpeed(Enemy e){

			// Advances one step per call: walking switches to running, running starts a charge,
			// and with neither flag set the call does nothing. Example: after InitArremeter with
			// m_speed 1 and m_distanciaParaEmpezarACorrer 5, the state is walking at 1 with
			// threshold 5; one call with m_runSpeed 2 and m_distanciaParaArremeter 3 gives running
			// at 2 with threshold 3; the next call sets m_isInCharge and fires the Charge trigger.
			if(m_isWalking){
				m_isWalking = false;
				m_isRunning = true;
				// When the enemy's run speed counts as 0 under AreSame, the walking speed is kept
				// instead of dropping to zero.
				m_currentSpeed = e.m_currentIaData.m_runSpeed.AreSame(0)?m_currentSpeed:e.m_currentIaData.m_runSpeed;
				m_currentDistanteToChangeSpeed = m_distanciaParaArremeter;

				e.m_animator.SetBool("IsRunning", true);
				e.m_animator.SetBool("IsParado", false);

			} else if(m_isRunning){

				// m_isRunning stays true, so every further call repeats this branch and fires the
				// Charge trigger again.
				m_isInCharge = true;
				e.m_animator.SetTrigger("Charge");

			}

		}

		/// <summary>
		/// Starts the walking phase at the enemy's base speed, with m_distanciaParaEmpezarACorrer
		/// as the threshold for the next ChangeSpeed. It leaves m_isRunning and m_isInCharge as
		/// they were, but the walking branch is checked first, so the next ChangeSpeed still moves
		/// to running.
		/// </summary>
		public void InitArremeter(Enemy e){
			m_isWalking = true;
			m_currentSpeed = e.m_currentIaData.m_speed;
			m_currentDistanteToChangeSpeed = m_distanciaParaEmpezarACorrer;
		}
	}

	/// <summary>
	/// Pairs a position with an animation clip found by name once at construction, plus the clip's
	/// length in seconds.
	/// </summary>
	[System.Serializable]
	public class IAZombieReappearPoint{
		public Vector3 m_posicion;
		public string m_animacion;
		public AnimationClip m_clipAnimacion;
		public float m_duracionAnimacion;

		public IAZombieReappearPoint(Vector3 posicion,string animacion){
			m_posicion = posicion;
			m_animacion = animacion;

			m_clipAnimacion = m_animacion.FindAnimationClipFromFBX ();

            // When no clip is found, m_clipAnimacion stays null and m_duracionAnimacion stays 0.
            if(m_clipAnimacion!=null){
				m_duracionAnimacion = m_clipAnimacion.length;
			}

		}
	}
}
