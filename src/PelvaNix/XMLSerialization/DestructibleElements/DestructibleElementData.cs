/*
 * Turns parsed XML records for destructible objects into typed data that Unity can serialize and
 * the Odin inspector can show. DestructibleElementRawData is the XML root and holds Objeto records
 * whose values are all kept as raw strings. Each ObjetoDestructibleN constructor reads the
 * matching ObjetoN record, turns text into bools, ints, floats and vectors, and copies file names
 * from optional sub-elements. Children are built by the next numbered type, and
 * ObjetoDestructible4 has no children, so a converted tree is at most four levels deep.
 * TumbarAlDestruirData converts the optional toppling block the same way.
 */
using Sirenix.OdinInspector;
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace PelvaNix.XMLSerialization.DestructibleElements
{
	/// Estructura serializable
	#region v1
	[Serializable]
	public class ObjetoDestructible1
	{
		/// <summary>
		/// The "$" prefix makes Odin read m_nombre as a member, so the inspector header shows each
		/// object's own name. This matters when children are paged one per page and would otherwise
		/// look alike.
		/// </summary>
		[Title("$m_nombre")]
		public string m_nombre;

		/// <summary>
		/// Fields that share a HorizontalGroup path are drawn side by side inside the Parametros
		/// foldout, with two per line from linea0 to linea3. These attributes only change the
		/// inspector layout and have no effect on stored values.
		/// </summary>
		[FoldoutGroup("Parametros")] [HorizontalGroup("Parametros/linea0")] public int m_energia;
		[FoldoutGroup("Parametros")] [HorizontalGroup("Parametros/linea0")] public float m_fuerzaTemblor;

		[FoldoutGroup("Parametros")] [HorizontalGroup("Parametros/linea1")] public bool m_indestructible;
		[FoldoutGroup("Parametros")] [HorizontalGroup("Parametros/linea1")] public bool m_ignoraHijosEnColisiones;

		[FoldoutGroup("Parametros")] [HorizontalGroup("Parametros/linea2")] public bool m_atravesable;
		[FoldoutGroup("Parametros")] [HorizontalGroup("Parametros/linea2")] public bool m_explotaComoEsfera;

		[FoldoutGroup("Parametros")] [HorizontalGroup("Parametros/linea3")] public int m_danyoAlExplotar;
		[FoldoutGroup("Parametros")] [HorizontalGroup("Parametros/linea3")] public float m_radioDeDanyoAlExplotar;

		/// <summary>
		/// Left at Vector3.zero when the source record has no EscalaDeCajaDeColision element,
		/// because the constructor only assigns it inside a null guard.
		/// </summary>
		[FoldoutGroup("Parametros")] public Vector3 m_escalaColision;
		[FoldoutGroup("Parametros")] public Vector3 m_desplazamientoColision;

		[FoldoutGroup("Parametros")] public float m_particulasArderYaw;
		/// <summary>
		/// Stays null when the source has no TumbarAlDestruir element, so code that reads it must
		/// check for null first.
		/// </summary>
		[FoldoutGroup("Parametros")] public TumbarAlDestruirData m_tumbarAlDestruir;

		/// <summary>
		/// Everything in the Ficheros foldout is copied as a plain string name, and no file or mesh
		/// is checked to exist here.
		/// </summary>
		[FoldoutGroup("Ficheros")] public string m_particulasArderFichero;
		[FoldoutGroup("Ficheros")] public string m_objetoDestruido;
		[FoldoutGroup("Ficheros")] public string m_ficheroParticulas;
		[FoldoutGroup("Ficheros")] public string m_ficheroSonidoReventar;
		/// <summary>
		/// Null when the source has no impact sounds; otherwise it has one entry per source sound,
		/// in the same order.
		/// </summary>
		[FoldoutGroup("Ficheros")] public string[] m_ficherosImpactoBala;

		/// <summary>
		/// With one item per page and the list collapsed, a deep child tree stays compact in the
		/// inspector.
		/// </summary>
		[ListDrawerSettings(Expanded = false, NumberOfItemsPerPage = 1, ShowPaging = true)]
		public ObjetoDestructible2[] m_objetosHijos;

		/// Contructor
		public ObjetoDestructible1(Objeto1 data)
		{
			// Flags use an exact, case-sensitive match. For example, "true" gives true, while
			// "True", "1" or a missing attribute (null) all give false. Comparing null with a
			// string literal does not throw.
			m_nombre = data.m_nombre;
			m_indestructible = data.m_indestructible == "true";
			// Numeric text goes through the MathUtils helpers. Each assignment in this block
			// stands alone, so their order does not matter.
			m_fuerzaTemblor = MathUtils.ParseTextFloat(data.m_fuerzaTemblor);
			m_ignoraHijosEnColisiones = data.m_ignoraHijosEnColisiones == "true";
			m_energia = MathUtils.ParseTextInt(data.m_energia);
			m_atravesable = data.m_atravesable == "true";
			m_explotaComoEsfera = data.m_explotaComoEsfera == "true";
			m_danyoAlExplotar = MathUtils.ParseTextInt(data.m_danyoAlExplotar);
			m_radioDeDanyoAlExplotar = MathUtils.ParseTextFloat(data.m_radioDeDanyoAlExplotar);

			// Each optional sub-element is guarded separately. When one is missing, only the
			// fields that depend on it keep their defaults, and the rest of the record still
			// converts.
			if (data.m_escalaDeCajaDeColision != null)
			{
				m_escalaColision = MathUtils.ParseTextVector3(data.m_escalaDeCajaDeColision.xyz);
			}

			if (data.m_desplazamientoDeColision != null)
			{
				m_desplazamientoColision = MathUtils.ParseTextVector3(data.m_desplazamientoDeColision.xyz);
			}

			// The file and the yaw come from the same element. Without it, the file stays null and
			// the yaw stays 0.
			if (data.m_particulasArder != null)
			{
				m_particulasArderFichero = data.m_particulasArder.fichero;
				m_particulasArderYaw = MathUtils.ParseTextFloat(data.m_particulasArder.yaw);
			}

			// The TumbarAlDestruirData constructor reads its argument without a null check, so
			// this guard is the only thing that keeps a missing block from throwing.
			if (data.m_tumbarAlDestruir != null)
			{
				m_tumbarAlDestruir = new TumbarAlDestruirData(data.m_tumbarAlDestruir);
			}

			if (data.m_objetoDestruido != null)
			{
				// Only the mesh name (malla) of the destroyed-object element is kept.
				m_objetoDestruido = data.m_objetoDestruido.malla;
			}

			if (data.m_particulas != null)
			{
				m_ficheroParticulas = data.m_particulas.fichero;
			}

			if (data.m_sonidoReventar != null)
			{
				m_ficheroSonidoReventar = data.m_sonidoReventar.fichero;
			}

			// The array is sized from the source, and each slot takes that entry's fichero string.
			if (data.m_sonidosImpactoBala != null)
			{
				m_ficherosImpactoBala = new string[data.m_sonidosImpactoBala.Length];
				for (int i = 0; i < m_ficherosImpactoBala.Length; i++) m_ficherosImpactoBala[i] = data.m_sonidosImpactoBala[i].fichero;
			}

			// Each child record is converted by the next level's constructor (Objeto2 into
			// ObjetoDestructible2), which in turn converts its own children.
			if (data.m_objetosHijos != null)
			{
				m_objetosHijos = new ObjetoDestructible2[data.m_objetosHijos.Length];
				for (int i = 0; i < m_objetosHijos.Length; i++) m_objetosHijos[i] = new ObjetoDestructible2(data.m_objetosHijos[i]);
			}
		}
	}
	#endregion

	#region v2
	/// <summary>
	/// Second level of the tree: the same fields and conversion as level one, but it reads Objeto2
	/// and builds ObjetoDestructible3 children.
	/// </summary>
	[Serializable]
	public class ObjetoDestructible2
	{
		[Title("$m_nombre")]
		public string m_nombre;

		[FoldoutGroup("Parametros")] [HorizontalGroup("Parametros/linea0")] public int m_energia;
		[FoldoutGroup("Parametros")] [HorizontalGroup("Parametros/linea0")] public float m_fuerzaTemblor;

		[FoldoutGroup("Parametros")] [HorizontalGroup("Parametros/linea1")] public bool m_indestructible;
		[FoldoutGroup("Parametros")] [HorizontalGroup("Parametros/linea1")] public bool m_ignoraHijosEnColisiones;

		[FoldoutGroup("Parametros")] [HorizontalGroup("Parametros/linea2")] public bool m_atravesable;
		[FoldoutGroup("Parametros")] [HorizontalGroup("Parametros/linea2")] public bool m_explotaComoEsfera;

		[FoldoutGroup("Parametros")] [HorizontalGroup("Parametros/linea3")] public int m_danyoAlExplotar;
		[FoldoutGroup("Parametros")] [HorizontalGroup("Parametros/linea3")] public float m_radioDeDanyoAlExplotar;

		[FoldoutGroup("Parametros")] public Vector3 m_escalaColision;
		[FoldoutGroup("Parametros")] public Vector3 m_desplazamientoColision;

		[FoldoutGroup("Parametros")] public float m_particulasArderYaw;
		[FoldoutGroup("Parametros")] public TumbarAlDestruirData m_tumbarAlDestruir;

		[FoldoutGroup("Ficheros")] public string m_particulasArderFichero;
		[FoldoutGroup("Ficheros")] public string m_objetoDestruido;
		[FoldoutGroup("Ficheros")] public string m_ficheroParticulas;
		[FoldoutGroup("Ficheros")] public string m_ficheroSonidoReventar;
		[FoldoutGroup("Ficheros")] public string[] m_ficherosImpactoBala;

		[ListDrawerSettings(Expanded = false, NumberOfItemsPerPage = 1, ShowPaging = true)]
		public ObjetoDestructible3[] m_objetosHijos;

		/// Contructor
		public ObjetoDestructible2(Objeto2 data)
		{
			m_nombre = data.m_nombre;
			// Same exact "true" match as level one, so any other spelling or a missing attribute
			// gives false.
			m_indestructible = data.m_indestructible == "true";
			m_fuerzaTemblor = MathUtils.ParseTextFloat(data.m_fuerzaTemblor);
			m_ignoraHijosEnColisiones = data.m_ignoraHijosEnColisiones == "true";
			m_energia = MathUtils.ParseTextInt(data.m_energia);
			m_atravesable = data.m_atravesable == "true";
			m_explotaComoEsfera = data.m_explotaComoEsfera == "true";
			m_danyoAlExplotar = MathUtils.ParseTextInt(data.m_danyoAlExplotar);
			m_radioDeDanyoAlExplotar = MathUtils.ParseTextFloat(data.m_radioDeDanyoAlExplotar);

			if (data.m_escalaDeCajaDeColision != null)
			{
				m_escalaColision = MathUtils.ParseTextVector3(data.m_escalaDeCajaDeColision.xyz);
			}

			if (data.m_desplazamientoDeColision != null)
			{
				m_desplazamientoColision = MathUtils.ParseTextVector3(data.m_desplazamientoDeColision.xyz);
			}

			if (data.m_particulasArder != null)
			{
				m_particulasArderFichero = data.m_particulasArder.fichero;
				m_particulasArderYaw = MathUtils.ParseTextFloat(data.m_particulasArder.yaw);
			}

			// Same guard as level one; without it a missing toppling block would throw inside
			// TumbarAlDestruirData.
			if (data.m_tumbarAlDestruir != null)
			{
				m_tumbarAlDestruir = new TumbarAlDestruirData(data.m_tumbarAlDestruir);
			}

			if (data.m_objetoDestruido != null)
			{
				m_objetoDestruido = data.m_objetoDestruido.malla;
			}

			if (data.m_particulas != null)
			{
				m_ficheroParticulas = data.m_particulas.fichero;
			}

			if (data.m_sonidoReventar != null)
			{
				m_ficheroSonidoReventar = data.m_sonidoReventar.fichero;
			}

			if (data.m_sonidosImpactoBala != null)
			{
				m_ficherosImpactoBala = new string[data.m_sonidosImpactoBala.Length];
				for (int i = 0; i < m_ficherosImpactoBala.Length; i++) m_ficherosImpactoBala[i] = data.m_sonidosImpactoBala[i].fichero;
			}

			// Children here become ObjetoDestructible3, one level further down.
			if (data.m_objetosHijos != null)
			{
				m_objetosHijos = new ObjetoDestructible3[data.m_objetosHijos.Length];
				for (int i = 0; i < m_objetosHijos.Length; i++) m_objetosHijos[i] = new ObjetoDestructible3(data.m_objetosHijos[i]);
			}
		}
	}
	#endregion

	#region v3
	/// <summary>
	/// Third level: it reads Objeto3 and builds ObjetoDestructible4 children, the last level that
	/// can be built.
	/// </summary>
	[Serializable]
	public class ObjetoDestructible3
	{
		[Title("$m_nombre")]
		public string m_nombre;

		[FoldoutGroup("Parametros")] [HorizontalGroup("Parametros/linea0")] public int m_energia;
		[FoldoutGroup("Parametros")] [HorizontalGroup("Parametros/linea0")] public float m_fuerzaTemblor;

		[FoldoutGroup("Parametros")] [HorizontalGroup("Parametros/linea1")] public bool m_indestructible;
		[FoldoutGroup("Parametros")] [HorizontalGroup("Parametros/linea1")] public bool m_ignoraHijosEnColisiones;

		[FoldoutGroup("Parametros")] [HorizontalGroup("Parametros/linea2")] public bool m_atravesable;
		[FoldoutGroup("Parametros")] [HorizontalGroup("Parametros/linea2")] public bool m_explotaComoEsfera;

		[FoldoutGroup("Parametros")] [HorizontalGroup("Parametros/linea3")] public int m_danyoAlExplotar;
		[FoldoutGroup("Parametros")] [HorizontalGroup("Parametros/linea3")] public float m_radioDeDanyoAlExplotar;

		[FoldoutGroup("Parametros")] public Vector3 m_escalaColision;
		[FoldoutGroup("Parametros")] public Vector3 m_desplazamientoColision;

		[FoldoutGroup("Parametros")] public float m_particulasArderYaw;
		[FoldoutGroup("Parametros")] public TumbarAlDestruirData m_tumbarAlDestruir;

		[FoldoutGroup("Ficheros")] public string m_particulasArderFichero;
		[FoldoutGroup("Ficheros")] public string m_objetoDestruido;
		[FoldoutGroup("Ficheros")] public string m_ficheroParticulas;
		[FoldoutGroup("Ficheros")] public string m_ficheroSonidoReventar;
		[FoldoutGroup("Ficheros")] public string[] m_ficherosImpactoBala;

		[ListDrawerSettings(Expanded = false, NumberOfItemsPerPage = 1, ShowPaging = true)]
		public ObjetoDestructible4[] m_objetosHijos;

		/// Contructor
		public ObjetoDestructible3(Objeto3 data)
		{
			// Fields convert the same way as at the upper levels, so a value given at any depth
			// has the same meaning.
			m_nombre = data.m_nombre;
			m_indestructible = data.m_indestructible == "true";
			m_fuerzaTemblor = MathUtils.ParseTextFloat(data.m_fuerzaTemblor);
			m_ignoraHijosEnColisiones = data.m_ignoraHijosEnColisiones == "true";
			m_energia = MathUtils.ParseTextInt(data.m_energia);
			m_atravesable = data.m_atravesable == "true";
			m_explotaComoEsfera = data.m_explotaComoEsfera == "true";
			m_danyoAlExplotar = MathUtils.ParseTextInt(data.m_danyoAlExplotar);
			m_radioDeDanyoAlExplotar = MathUtils.ParseTextFloat(data.m_radioDeDanyoAlExplotar);

			if (data.m_escalaDeCajaDeColision != null)
			{
				m_escalaColision = MathUtils.ParseTextVector3(data.m_escalaDeCajaDeColision.xyz);
			}

			if (data.m_desplazamientoDeColision != null)
			{
				m_desplazamientoColision = MathUtils.ParseTextVector3(data.m_desplazamientoDeColision.xyz);
			}

			if (data.m_particulasArder != null)
			{
				m_particulasArderFichero = data.m_particulasArder.fichero;
				m_particulasArderYaw = MathUtils.ParseTextFloat(data.m_particulasArder.yaw);
			}

			if (data.m_tumbarAlDestruir != null)
			{
				m_tumbarAlDestruir = new TumbarAlDestruirData(data.m_tumbarAlDestruir);
			}

			if (data.m_objetoDestruido != null)
			{
				m_objetoDestruido = data.m_objetoDestruido.malla;
			}

			if (data.m_particulas != null)
			{
				m_ficheroParticulas = data.m_particulas.fichero;
			}

			if (data.m_sonidoReventar != null)
			{
				m_ficheroSonidoReventar = data.m_sonidoReventar.fichero;
			}

			if (data.m_sonidosImpactoBala != null)
			{
				m_ficherosImpactoBala = new string[data.m_sonidosImpactoBala.Length];
				for (int i = 0; i < m_ficherosImpactoBala.Length; i++) m_ficherosImpactoBala[i] = data.m_sonidosImpactoBala[i].fichero;
			}

			// Children here become ObjetoDestructible4, which converts no further children of its
			// own.
			if (data.m_objetosHijos != null)
			{
				m_objetosHijos = new ObjetoDestructible4[data.m_objetosHijos.Length];
				for (int i = 0; i < m_objetosHijos.Length; i++) m_objetosHijos[i] = new ObjetoDestructible4(data.m_objetosHijos[i]);
			}
		}
	}
	#endregion

	#region v4
    /// <summary>
    /// Leaf level of the tree: the same parameters and files as the upper levels, but with no
    /// m_objetosHijos field.
    /// </summary>
    [Serializable]
    public class ObjetoDestructible4
    {
        public string m_nombre;

        [FoldoutGroup("Parametros")][HorizontalGroup("Parametros/linea0")] public int m_energia;
        [FoldoutGroup("Parametros")][HorizontalGroup("Parametros/linea0")] public float m_fuerzaTemblor;

        [FoldoutGroup("Parametros")][HorizontalGroup("Parametros/linea1")] public bool m_indestructible;
        [FoldoutGroup("Parametros")][HorizontalGroup("Parametros/linea1")] public bool m_ignoraHijosEnColisiones;

        [FoldoutGroup("Parametros")][HorizontalGroup("Parametros/linea2")] public bool m_atravesable;
        [FoldoutGroup("Parametros")][HorizontalGroup("Parametros/linea2")] public bool m_explotaComoEsfera;

        [FoldoutGroup("Parametros")][HorizontalGroup("Parametros/linea3")] public int m_danyoAlExplotar;
        [FoldoutGroup("Parametros")][HorizontalGroup("Parametros/linea3")] public float m_radioDeDanyoAlExplotar;

        [FoldoutGroup("Parametros")] public Vector3 m_escalaColision;
        [FoldoutGroup("Parametros")] public Vector3 m_desplazamientoColision;

        [FoldoutGroup("Parametros")] public float m_particulasArderYaw;
        [FoldoutGroup("Parametros")] public TumbarAlDestruirData m_tumbarAlDestruir;

        [FoldoutGroup("Ficheros")] public string m_particulasArderFichero;
        [FoldoutGroup("Ficheros")] public string m_objetoDestruido;
        [FoldoutGroup("Ficheros")] public string m_ficheroParticulas;
        [FoldoutGroup("Ficheros")] public string m_ficheroSonidoReventar;
        [FoldoutGroup("Ficheros")] public string[] m_ficherosImpactoBala;

        /// Contructor
        public ObjetoDestructible4(Objeto4 data)
        {
            // The conversion matches the upper levels except that no children are read, so any
            // nested records that Objeto4 may hold are not converted.
            m_nombre = data.m_nombre;
            m_indestructible = data.m_indestructible == "true";
            m_fuerzaTemblor = MathUtils.ParseTextFloat(data.m_fuerzaTemblor);
            m_ignoraHijosEnColisiones = data.m_ignoraHijosEnColisiones == "true";
            m_energia = MathUtils.ParseTextInt(data.m_energia);
            m_atravesable = data.m_atravesable == "true";
            m_explotaComoEsfera = data.m_explotaComoEsfera == "true";
            m_danyoAlExplotar = MathUtils.ParseTextInt(data.m_danyoAlExplotar);
            m_radioDeDanyoAlExplotar = MathUtils.ParseTextFloat(data.m_radioDeDanyoAlExplotar);

            if (data.m_escalaDeCajaDeColision != null)
            {
                m_escalaColision = MathUtils.ParseTextVector3(data.m_escalaDeCajaDeColision.xyz);
            }

            if (data.m_desplazamientoDeColision != null)
            {
                m_desplazamientoColision = MathUtils.ParseTextVector3(data.m_desplazamientoDeColision.xyz);
            }

            if (data.m_particulasArder != null)
            {
                m_particulasArderFichero = data.m_particulasArder.fichero;
                m_particulasArderYaw = MathUtils.ParseTextFloat(data.m_particulasArder.yaw);
            }

            if (data.m_tumbarAlDestruir != null)
            {
                m_tumbarAlDestruir = new TumbarAlDestruirData(data.m_tumbarAlDestruir);
            }

            if (data.m_objetoDestruido != null)
            {
                m_objetoDestruido = data.m_objetoDestruido.malla;
            }

            if (data.m_particulas != null)
            {
                m_ficheroParticulas = data.m_particulas.fichero;
            }

            if (data.m_sonidoReventar != null)
            {
                m_ficheroSonidoReventar = data.m_sonidoReventar.fichero;
            }

            // The last optional block in the leaf; after it the object is fully built.
            if (data.m_sonidosImpactoBala != null)
            {
                m_ficherosImpactoBala = new string[data.m_sonidosImpactoBala.Length];
                for (int i = 0; i < m_ficherosImpactoBala.Length; i++) m_ficherosImpactoBala[i] = data.m_sonidosImpactoBala[i].fichero;
            }
        }
    }
	#endregion

	#region TumbarAlDestruir
    /// <summary>
    /// Converted form of a toppling block, built only from a non-null TumbarAlDestruir record by
    /// the ObjetoDestructible constructors.
    /// </summary>
    [Serializable]
    public class TumbarAlDestruirData
    {
        public string m_sonidoAlCaer;
        /// <summary>
        /// Kept as the raw axis text and not parsed into a vector here.
        /// </summary>
        public string m_ejeDeRotacion;
        public string m_ficheroParticulas;
        [HorizontalGroup("linea1")] public bool m_temblorDeCamara;
        [HorizontalGroup("linea1")] public bool m_haceDanyoAlDestruirse;
        /// <summary>
        /// Stays 0 when the source attribute is missing only if ParseTextFloat returns 0 for null,
        /// which is decided by MathUtils.
        /// </summary>
        [HorizontalGroup("linea2")] public float m_escalaXZDeCajaDeDanyo;
        [HorizontalGroup("linea2")] public float m_velocidadRotacion;
        [HorizontalGroup("linea3")] public float m_aceleracionRotacion;
        [HorizontalGroup("linea3")] public float m_yawParticulas;

        /// Contructor
        public TumbarAlDestruirData(TumbarAlDestruir data)
        {
            // The sound name is copied as is and may be null when the attribute is missing.
            m_sonidoAlCaer = data.sonidoAlCaer;

            // Both flags use the same exact "true" match as the object fields, so "True" gives
            // false.
            m_temblorDeCamara = data.temblorDeCamara == "true";
            m_escalaXZDeCajaDeDanyo = MathUtils.ParseTextFloat(data.escalaXZDeCajaDeDanyo);
            m_ejeDeRotacion = data.ejeRotacion;
            m_haceDanyoAlDestruirse = data.haceDanyoAlDestruirse == "true";
            // The source member is spelled velociadaRotacion, and it fills m_velocidadRotacion.
            m_velocidadRotacion = MathUtils.ParseTextFloat(data.velociadaRotacion);
            m_aceleracionRotacion = MathUtils.ParseTextFloat(data.aceleracionRotacion);
            // The particle block is optional. Without it, m_ficheroParticulas stays null and
            // m_yawParticulas stays 0.
            if (data.particulas != null)
            {
                m_ficheroParticulas = data.particulas.fichero;
                m_yawParticulas = MathUtils.ParseTextFloat(data.particulas.yaw);
            }
        }
    }
	#endregion

	#region V1
    /// <summary>
    /// For XmlSerializer, the document's root element name must equal "ObjectosDestructibles"
    /// exactly; otherwise deserializing fails with an InvalidOperationException.
    /// </summary>
    [Serializable]
    [XmlRoot("ObjectosDestructibles")]
    public class DestructibleElementRawData
    {
        /// <summary>
        /// XmlElement on an array means the Objeto elements sit directly under the root, repeated,
        /// with no wrapper element around them.
        /// </summary>
        [XmlElement("Objeto")]
        [ListDrawerSettings(Expanded = false, NumberOfItemsPerPage = 1, ShowPaging = true)]
        public Objeto[] m_objetosDestructibles;
    }
    [Serializable]
    public class Objeto
    {
        /// <summary>
        /// Every scalar is read as an XML attribute into a string, and a missing attribute leaves
        /// the field null. Any conversion into typed values happens later, not here.
        /// </summary>
        [XmlAttribute("nombre")]
        public string m_nombre;
        [XmlAttribute("brillarAlRecibirImpacto")]
        public string m_brillarAlRecibirImpacto;
        [XmlAttribute("indestructible")]
        public string m_indestructible;
        [XmlAttribute("fuerzaTemblor")]
        public string m_fuerzaTemblor;
        [XmlAttribute("ignoraHijosEnColisiones")]
        public string m_ignoraHijosEnColisiones;
        [XmlAttribute("energia")]
        public string m_energia;
        [XmlAttribute("atravesable")]
        public string m_atravesable;
        /// Explota
        [XmlAttribute("explotaComoEsfera")]
        public string m_explotaComoEsfera;
        [XmlAttribute("danyoAlExplotar")]
        public string m_danyoAlExplotar;
        [XmlAttribute("radioDeDanyoAlExplotar")]
        public string m_radioDeDanyoAlExplotar;
        /// <summary>
        /// Sub-elements become nested objects, and a missing element leaves its field null.
        /// </summary>
        [XmlElement("EscalaDeCajaDeColision")]
        public EscalaDeCajaDeColision m_escalaDeCajaDeColision;
        [XmlElement("DesplazamientoDeColision")]
        public DesplazamientoDeColision m_desplazamientoDeColision;
        [XmlElement("ParticulasArder")]
        public ParticulasArder m_particulasArder;
        [XmlElement("TumbarAlDestruir")]
        public TumbarAlDestruir m_tumbarAlDestruir;
        [XmlElement("ObjetoDestruido")]
        public ObjetoDestruido m_objetoDestruido;
        /// <summary>
        /// Particulas and SonidoReventar share the Fichero type; only the XML element name decides
        /// which field is filled.
        /// </summary>
        [XmlElement("Particulas")]
        public Fichero m_particulas;
        [XmlElement("SonidoReventar")]
        public Fichero m_sonidoReventar;
        /// <summary>
        /// Expects a SonidosImpactoBala wrapper element holding one Sonido element per sound.
        /// </summary>
        [XmlArray("SonidosImpactoBala")]
        [XmlArrayItem("Sonido")]
        public Fichero[] m_sonidosImpactoBala;

        /// <summary>
        /// Objeto elements nested inside an Objeto are read as Objeto1 children. They use the same
        /// element name as the top level, but the target type changes with depth.
        /// </summary>
        [XmlElement("Objeto")]
        [ListDrawerSettings(Expanded = false, NumberOfItemsPerPage = 1, ShowPaging = true)]
        public Objeto1[] m_objetosHijos;
    }
	#endregion
}
