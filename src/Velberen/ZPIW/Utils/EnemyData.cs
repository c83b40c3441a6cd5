/*
 * Holds XML-mapped data types for enemies: animation file references, projectile-weapon settings
 * and attack-blocking settings. Elements and attributes are read as strings or as small classes
 * holding a fichero string, so any parsing into numbers, flags or vectors is left to the code that
 * uses them. Some classes pair an XML file reference with a Unity field, such as an AnimationClip
 * or a Vector2, which has no Xml attribute; those slots are filled by assignment, for example in
 * the inspector.
 */
using System;
using System.Xml.Serialization;
using UnityEngine.Events;
using UnityEngine.Timeline;
using UnityEngine;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.Utils
{
	/// <summary>
	/// AnimationsZombie pairs each XML element, such as Idle or Walk, with an AnimationClip field
	/// further down. The element gives only a file reference, and the clip field holds the actual
	/// asset.
	/// </summary>
	[Serializable]
	public class AnimationsZombie
	{
		/// <summary>
		/// An animation element missing from the XML leaves its reference null.
		/// </summary>
		[XmlElement("Idle")] public AnimationZombiData m_idle;
		[XmlElement("SecondaryIdle")] public AnimationZombiData m_secondaryIdle;
		[XmlElement("Walk")] public AnimationZombiData m_walk;
		[XmlElement("WalkLeft")] public AnimationZombiData m_walkLeft;
		[XmlElement("WalkRight")] public AnimationZombiData m_walkRight;
		[XmlElement("BeingBornFromGround")] public AnimationZombiData m_beingBornFromGround;
		[XmlElement("ReceiveShot")] public AnimationZombiData m_receiveShot;
		[XmlElement("Dying")] public AnimationZombiData m_dying;
		[XmlElement("DyingFromFrontalExplosion")] public AnimationZombiData m_dyingFromFrontalExplosion;
		[XmlElement("DyingFromRearExplosion")] public AnimationZombiData m_dyingFromRearExplosion;
		[XmlElement("Vanish")] public AnimationZombiData m_vanish;
		[XmlElement("DodgeLeft")] public AnimationZombiData m_dodgeLeft;
		[XmlElement("DodgeRight")] public AnimationZombiData m_dodgeRight;
		[XmlElement("Run")] public AnimationZombiData m_run;
		[XmlElement("Grab")] public AnimationZombiData m_grab;
		[XmlElement("Grabbing")] public AnimationZombiData m_grabbing;
		[XmlElement("Pushed")] public AnimationZombiData m_pushed;
		[XmlElement("Charge")] public AnimationZombiData m_charge;
		[XmlElement("Unmount")] public AnimationZombiData m_unmount;
		[XmlElement("Mount")] public AnimationZombiData m_mount;

        /// <summary>
        /// These flags and durations carry no Xml attribute. If this class goes through
        /// XmlSerializer, they map by default to elements named after the fields themselves, for
        /// example &lt;m_chargeDuration&gt;.
        /// </summary>
        public bool m_hasGeneralDamageAnimation;
        public bool m_hasBodyDamageAnimation;
        public bool m_hasHeadDamageAnimation;

        public float m_pickProjectileDuration;
        public float m_launchProjectileDuration;
		
        public float m_chargeDuration;
        public float m_unmountDuration;
        public float m_mountDuration;

        public AnimationClip		m_idleAnimation;
		public AnimationClip 	    m_secondaryIdleAnimation;
		public AnimationClip		m_walkAnimation;
		public AnimationClip		m_walkLeftAnimation;
		public AnimationClip		m_walkRightAnimation;
		public AnimationClip		m_beingBornFromGroundAnimation;
		public AnimationClip		m_receiveShotAnimation;
        public AnimationClip        m_dyingAnimation;
        public AnimationClip        m_dyingFromFrontalExplosionAnimation;
		public AnimationClip 		m_dyingFromRearExplosionAnimation;
		public AnimationClip 		m_vanishAnimation;
		public AnimationClip 		m_dodgeLeftAnimation;
		public AnimationClip 		m_dodgeRightAnimation;
		public AnimationClip 		m_runAnimation;
		public AnimationClip 		m_grabAnimation;
		public AnimationClip 		m_grabbingAnimation;
		public AnimationClip 		m_pushedAnimation;
		public AnimationClip 		m_chargeAnimation;
        /// <summary>
        /// The pick-up and launch clips have no matching XML element in this class. Only their
        /// durations, m_pickProjectileDuration and m_launchProjectileDuration, sit alongside them.
        /// </summary>
        public AnimationClip        m_pickUpProjectileAnimation;
        public AnimationClip        m_launchProjectileAnimation;
        public AnimationClip        m_unmountAnimation;
        public AnimationClip        m_mountAnimation;

        /// <summary>
        /// Six fixed event slots, distinguished only by their number.
        /// </summary>
        public AnimationClip		m_eventAnimation1;
		public AnimationClip		m_eventAnimation2;
		public AnimationClip		m_eventAnimation3;
		public AnimationClip		m_eventAnimation4;
		public AnimationClip		m_eventAnimation5;
		public AnimationClip		m_eventAnimation6;

    }

	/// <summary>
	/// Pairs a named animation file from XML with a clip slot to be filled in.
	/// </summary>
	[Serializable]
	public class EventAnimationZombie
	{
		[XmlAttribute("nombre")] public string m_nombre;
		[XmlAttribute("fichero")] public string m_fichero;

		public AnimationClip 	m_eventAnimation;
	}

	[Serializable]
	public class AnimationZombiData
	{
		[XmlAttribute("fichero")] public string m_fichero;
	}

	/// <summary>
	/// ArmasZombieData holds projectile-weapon settings. Every attribute is raw text, so values
	/// such as energy, speed, radius, angle or frame numbers are not range-checked here. A missing
	/// attribute is null.
	/// </summary>
	[Serializable]
	public class ArmasZombieData
	{
		[XmlAttribute("prop")] public string prop;
		[XmlAttribute("naceConProyectilEnLaMano")] public string naceConProyectilEnLaMano;
		[XmlAttribute("ficheroParticulasProyectil")] public string ficheroParticulasProyectil;
		[XmlAttribute("ficheroParticulasProyectilTrayecto")] public string ficheroParticulasProyectilTrayecto;
		[XmlAttribute("ficheroParticulasProyectilDestruido")] public string ficheroParticulasProyectilDestruido;
		[XmlAttribute("ficheroSonidoProyectil")] public string ficheroSonidoProyectil;
		[XmlAttribute("ficheroSonidoImpactoProyectil")] public string ficheroSonidoImpactoProyectil;

		[XmlAttribute("offsetDeAlturaDelObjetivo")] public string offsetDeAlturaDelObjetivo;
		[XmlAttribute("energiaProyectil")] public string energiaProyectil;
		[XmlAttribute("velocidadMovimientoProyectil")] public string velocidadMovimientoProyectil;
		[XmlAttribute("radioProyectil")] public string radioProyectil;

		[XmlAttribute("radioDeExplosion")] public string radioDeExplosion;

		[XmlAttribute("anguloTiro")] public string anguloTiro;
        [XmlAttribute("orientarConDireccion")] public string orientarConDireccion;

		[XmlAttribute("ejeRotacionProyectil")] public string ejeRotacionProyectil;
		[XmlAttribute("velocidadDeRotacion")] public string velocidadDeRotacion;

        /// <summary>
        /// Frame numbers are kept as text, in the same way as the other attributes.
        /// </summary>
        [XmlAttribute("frameAparecerProp")] public string frameAparecerProp;
        [XmlAttribute("frameLanzarProp")] public string frameLanzarProp;

		[XmlAttribute("tiempoApuntando")]
		public string tiempoApuntando;

        [XmlAttribute("abortaLanzamientoAlRecibirDisparo")]
        public string abortaLanzamientoAlRecibirDisparo;

		[XmlAttribute("tipoDeMovimiento")]
		public string tipoDeMovimiento;

        [XmlAttribute("municion")]
		public string municion;

		/// <summary>
		/// Three separate file references, one for each projectile phase named by its element.
		/// </summary>
		[XmlElement("PickProjectile")]
		public ArmaInfo PickProjectile;

        [XmlElement("HoldProjectile")]
		public ArmaInfo HoldProjectile;

        [XmlElement("LaunchProjectile")]
		public ArmaInfo LaunchProjectile;

        [XmlElement("EfectoDeEscaladoDelProyectil")]
		public EfectoDeEscaladoDelProyectil m_efectoDeEscaladoDelProyectil;

        /// <summary>
        /// The items are read from a wrapper element, for example
        /// &lt;ZonasDeImpactoNecesariasParaDisparar&gt;&lt;ZonaDeImpactoNecesariaParaDisparar
        /// nombre="..."/&gt;&lt;/ZonasDeImpactoNecesariasParaDisparar&gt;. A missing wrapper leaves
        /// the array null.
        /// </summary>
        [XmlArray("ZonasDeImpactoNecesariasParaDisparar"), XmlArrayItem("ZonaDeImpactoNecesariaParaDisparar")]
        public ZonaDeImpactoNEcesariaParaDisparar[] m_zonasDeImpactoNecesariasParaDisparar;

        /// <summary>
        /// Each ProyectilAdicional item inside the ProyectilesAdicionales wrapper becomes one array
        /// entry, in document order.
        /// </summary>
        [XmlArray("ProyectilesAdicionales"), XmlArrayItem("ProyectilAdicional")]
		public ProyectilAdicional[] m_proyectilesAdicionales;

		[XmlElement("ZonaDeDanyoPermanenteDelProyectil")]
		public ZonaDeDanyoPermanenteDelProyectil m_zonaDeDanyoPermanenteDelProyectil;
	}

	public class ArmaInfo
	{
		[XmlAttribute("fichero")] public string fichero;
	}

	public class ZonaDeImpactoNEcesariaParaDisparar
	{
		[XmlAttribute("nombre")] public string nombre;
	}
	/// <summary>
	/// rangoOffset is read as text, while m_offset is a Vector2 with no Xml attribute. The offset
	/// therefore has to be set by code or in the inspector, not read from this attribute.
	/// </summary>
	[Serializable]
	public class ProyectilAdicional
	{
		[XmlAttribute("rangoOffset")]
		public string m_rangoOffset;

		public Vector2 m_offset;
	}
	[Serializable]
	public class ZonaDeDanyoPermanenteDelProyectil
	{
		[XmlAttribute("radio")]
		public string m_radio;

		[XmlAttribute("particulas")]
		public string m_particulas;

		[XmlAttribute("tiempoDeVida")]
		public string m_tiempoDeVida;
	}
	/// <summary>
	/// Scale, duration and the Y-axis flag are all raw text.
	/// </summary>
	[Serializable]
	public class EfectoDeEscaladoDelProyectil
	{
		[XmlAttribute("escala")]
		public string m_escala;

		[XmlAttribute("duracion")]
		public string m_duracion;

		[XmlAttribute("compensarEjeY")]
		public string m_compensarEjeY;
	}
	/// <summary>
	/// Several field names differ from their XML names, for example m_ficheroANimacionGenerica for
	/// ficheroAnimacionGenerica and m_duracionParticulasImpacto for duracionParticulasDeImpacto.
	/// The attribute argument is what decides the binding.
	/// </summary>
	[Serializable]
	public class BloquearAtaquesData
	{
		[XmlAttribute("energia")]
		public string m_energia;

		[XmlAttribute("tiempoEntreImpactos")]
		public string m_tiempoEntreImpactos;

		[XmlAttribute("tiempoCubriendose")]
		public string m_tiempoCubriendose;

		[XmlAttribute("ficheroAnimacionGenerica")]
		public string m_ficheroANimacionGenerica;

		[XmlAttribute("particulasDeImpacto")]
		public string m_particulasDeImpacto;

		[XmlAttribute("origenParticulasDeImpacto")]
		public string m_origenParticulasDeImpacto;

		[XmlAttribute("duracionParticulasDeImpacto")]
		public string m_duracionParticulasImpacto;

	}
}
