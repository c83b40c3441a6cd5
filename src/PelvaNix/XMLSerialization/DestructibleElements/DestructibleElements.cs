/*
 * Maps a destructible-object XML file onto plain classes and turns it into a level asset. The
 * object tree is read through four near-identical classes, one per depth: Objeto1 holds Objeto2
 * children, Objeto2 holds Objeto3, and Objeto3 holds Objeto4, which has no child list. Every
 * scalar setting is kept as the raw attribute text, and the small shared classes hold nested
 * element data. DestructibleElementsXMLImporter ties it together: it deserializes
 * DestructibleElementRawData from m_XmlPath, closes the file, creates an asset named m_levelName
 * under m_outPutPath, and then hands the parsed data to that asset through SetData.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.IO;
using System.Xml;
using Sirenix.OdinInspector;
using PelvaNix;

namespace PelvaNix.XMLSerialization.DestructibleElements
{
	/// <summary>
	/// Objeto1 is the top depth of the object tree. Objeto1 through Objeto4 declare the same
	/// attributes and elements with the same XML names, and differ only in their child type. A new
	/// or renamed field has to be copied to all four classes, or objects at some depths will read
	/// it and others won't.
	/// </summary>
	[Serializable]
	public class Objeto1
	{
		/// <summary>
		/// Each attribute is stored as unparsed text, so a number or flag is only checked by
		/// whatever reads these fields later. An attribute missing from the XML leaves its field
		/// null.
		/// </summary>
		[XmlAttribute("nombre")] public string m_nombre;
		[XmlAttribute("brillarAlRecibirImpacto")] public string m_brillarAlRecibirImpacto;
		[XmlAttribute("indestructible")] public string m_indestructible;
		[XmlAttribute("fuerzaTemblor")] public string m_fuerzaTemblor;
		[XmlAttribute("ignoraHijosEnColisiones")] public string m_ignoraHijosEnColisiones;

        [XmlAttribute("energia")] public string m_energia;
        [XmlAttribute("atravesable")] public string m_atravesable;
        [XmlAttribute("explotaComoEsfera")] public string m_explotaComoEsfera;
        [XmlAttribute("danyoAlExplotar")] public string m_danyoAlExplotar;
        [XmlAttribute("radioDeDanyoAlExplotar")] public string m_radioDeDanyoAlExplotar;


        /// <summary>
        /// A child element missing from the XML leaves its reference null, so code reading these
        /// sub-objects has to allow for that.
        /// </summary>
        [XmlElement("EscalaDeCajaDeColision")] public EscalaDeCajaDeColision m_escalaDeCajaDeColision;
		[XmlElement("DesplazamientoDeColision")] public DesplazamientoDeColision m_desplazamientoDeColision;
		[XmlElement("ParticulasArder")] public ParticulasArder m_particulasArder;
		[XmlElement("TumbarAlDestruir")] public TumbarAlDestruir m_tumbarAlDestruir;
		[XmlElement("ObjetoDestruido")] public ObjetoDestruido m_objetoDestruido;
		[XmlElement("Particulas")] public Fichero m_particulas;
		[XmlElement("SonidoReventar")] public Fichero m_sonidoReventar;
		/// <summary>
		/// XmlArray with XmlArrayItem expects a wrapper element holding the items, for example
		/// &lt;SonidosImpactoBala&gt;&lt;Sonido fichero="..."/&gt;&lt;/SonidosImpactoBala&gt;. Each
		/// Sonido becomes one Fichero, and a missing wrapper leaves the array null.
		/// </summary>
		[XmlArray("SonidosImpactoBala"), XmlArrayItem("Sonido")] public Fichero[]  m_sonidosImpactoBala;

		/// <summary>
		/// Because XmlElement is placed on an array, the child Objeto elements sit directly under
		/// their parent with no wrapper, and each repetition adds one item. ListDrawerSettings only
		/// changes how Odin draws the list in the inspector: collapsed, with one item per page.
		/// </summary>
		[XmlElement("Objeto")]
		[ListDrawerSettings( Expanded = false, NumberOfItemsPerPage = 1,  ShowPaging  = true)]
		public Objeto2[] m_objetosHijos;
	}
	/// <summary>
	/// Objeto2 is the second depth, and its Objeto children are read as Objeto3.
	/// </summary>
	[Serializable]
	public class Objeto2
	{
		[XmlAttribute("nombre")] public string m_nombre;
		[XmlAttribute("brillarAlRecibirImpacto")] public string m_brillarAlRecibirImpacto;
		[XmlAttribute("indestructible")] public string m_indestructible;
		[XmlAttribute("fuerzaTemblor")] public string m_fuerzaTemblor;
		[XmlAttribute("ignoraHijosEnColisiones")] public string m_ignoraHijosEnColisiones;

        [XmlAttribute("energia")] public string m_energia;
        [XmlAttribute("atravesable")] public string m_atravesable;
        [XmlAttribute("explotaComoEsfera")] public string m_explotaComoEsfera;
        [XmlAttribute("danyoAlExplotar")] public string m_danyoAlExplotar;
        [XmlAttribute("radioDeDanyoAlExplotar")] public string m_radioDeDanyoAlExplotar;


        [XmlElement("EscalaDeCajaDeColision")] public EscalaDeCajaDeColision m_escalaDeCajaDeColision;
		[XmlElement("DesplazamientoDeColision")] public DesplazamientoDeColision m_desplazamientoDeColision;
		[XmlElement("ParticulasArder")] public ParticulasArder m_particulasArder;
		[XmlElement("TumbarAlDestruir")] public TumbarAlDestruir m_tumbarAlDestruir;
		[XmlElement("ObjetoDestruido")] public ObjetoDestruido m_objetoDestruido;
		[XmlElement("Particulas")] public Fichero m_particulas;
		[XmlElement("SonidoReventar")] public Fichero m_sonidoReventar;
		[XmlArray("SonidosImpactoBala"), XmlArrayItem("Sonido")] public Fichero[]  m_sonidosImpactoBala;

		[XmlElement("Objeto")]
		[ListDrawerSettings( Expanded = false, NumberOfItemsPerPage = 1,  ShowPaging  = true)]
		public Objeto3[] m_objetosHijos;
	}

	/// <summary>
	/// Objeto3 is the third depth, and its Objeto children are read as Objeto4.
	/// </summary>
	public class Objeto3
	{
		[XmlAttribute("nombre")] public string m_nombre;
		[XmlAttribute("brillarAlRecibirImpacto")] public string m_brillarAlRecibirImpacto;
		[XmlAttribute("indestructible")] public string m_indestructible;
		[XmlAttribute("fuerzaTemblor")] public string m_fuerzaTemblor;
		[XmlAttribute("ignoraHijosEnColisiones")] public string m_ignoraHijosEnColisiones;

        [XmlAttribute("energia")] public string m_energia;
        [XmlAttribute("atravesable")] public string m_atravesable;
        [XmlAttribute("explotaComoEsfera")] public string m_explotaComoEsfera;
        [XmlAttribute("danyoAlExplotar")] public string m_danyoAlExplotar;
        [XmlAttribute("radioDeDanyoAlExplotar")] public string m_radioDeDanyoAlExplotar;


        [XmlElement("EscalaDeCajaDeColision")] public EscalaDeCajaDeColision m_escalaDeCajaDeColision;
		[XmlElement("DesplazamientoDeColision")] public DesplazamientoDeColision m_desplazamientoDeColision;
		[XmlElement("ParticulasArder")] public ParticulasArder m_particulasArder;
		[XmlElement("TumbarAlDestruir")] public TumbarAlDestruir m_tumbarAlDestruir;
		[XmlElement("ObjetoDestruido")] public ObjetoDestruido m_objetoDestruido;
		[XmlElement("Particulas")] public Fichero m_particulas;
		[XmlElement("SonidoReventar")] public Fichero m_sonidoReventar;
		[XmlArray("SonidosImpactoBala"), XmlArrayItem("Sonido")] public Fichero[]  m_sonidosImpactoBala;

		[XmlElement("Objeto")]
		[ListDrawerSettings( Expanded = false, NumberOfItemsPerPage = 1,  ShowPaging  = true)]
		public Objeto4[] m_objetosHijos;
	}
	/// <summary>
	/// Objeto4 is the deepest level and has no Objeto member. By default XmlSerializer skips
	/// unknown elements, so Objeto elements nested below this depth are not read.
	/// </summary>
	public class Objeto4
	{
		[XmlAttribute("nombre")] public string m_nombre;
		[XmlAttribute("brillarAlRecibirImpacto")] public string m_brillarAlRecibirImpacto;
		[XmlAttribute("indestructible")] public string m_indestructible;
		[XmlAttribute("fuerzaTemblor")] public string m_fuerzaTemblor;
		[XmlAttribute("ignoraHijosEnColisiones")] public string m_ignoraHijosEnColisiones;

        [XmlAttribute("energia")] public string m_energia;
        [XmlAttribute("atravesable")] public string m_atravesable;
        [XmlAttribute("explotaComoEsfera")] public string m_explotaComoEsfera;
        [XmlAttribute("danyoAlExplotar")] public string m_danyoAlExplotar;
        [XmlAttribute("radioDeDanyoAlExplotar")] public string m_radioDeDanyoAlExplotar;


        [XmlElement("EscalaDeCajaDeColision")] public EscalaDeCajaDeColision m_escalaDeCajaDeColision;
		[XmlElement("DesplazamientoDeColision")] public DesplazamientoDeColision m_desplazamientoDeColision;
		[XmlElement("ParticulasArder")] public ParticulasArder m_particulasArder;
		[XmlElement("TumbarAlDestruir")] public TumbarAlDestruir m_tumbarAlDestruir;
		[XmlElement("ObjetoDestruido")] public ObjetoDestruido m_objetoDestruido;
		[XmlElement("Particulas")] public Fichero m_particulas;
		[XmlElement("SonidoReventar")] public Fichero m_sonidoReventar;
		[XmlArray("SonidosImpactoBala"), XmlArrayItem("Sonido")] public Fichero[]  m_sonidosImpactoBala;
	}
	[Serializable]
	public class ObjetoDestruido
	{
		[XmlAttribute("malla")] public string malla;
	}
	/// <summary>
	/// TumbarAlDestruir holds its settings as strings, like the object classes. Its nested element
	/// is the lowercase "particulas". XML names are case-sensitive, so this does not match the
	/// "ParticulasArder" element used on objects, even though both read into ParticulasArder.
	/// </summary>
	[Serializable]
	public class TumbarAlDestruir
	{
		[XmlAttribute("sonidoAlCaer")] public string sonidoAlCaer;
		[XmlAttribute("temblorDeCamara")] public string temblorDeCamara;
		[XmlAttribute("escalaXZDeCajaDeDanyo")] public string escalaXZDeCajaDeDanyo;
		[XmlAttribute("ejeRotacion")] public string ejeRotacion;
		[XmlAttribute("haceDanyoAlDestruirse")] public string haceDanyoAlDestruirse;
		/// <summary>
		/// The XML binding comes from the attribute argument, not the field name. The field can be
		/// renamed without changing what is read, but changing the quoted name changes which
		/// attribute is matched.
		/// </summary>
		[XmlAttribute("velocidadRotacion")] public string velociadaRotacion;
		[XmlAttribute("aceleracionRotacion")] public string aceleracionRotacion;
		[XmlElement("particulas")] public ParticulasArder particulas;
	}
	/// <summary>
	/// Fichero is a single file reference, shared by Particulas, SonidoReventar and each Sonido
	/// item.
	/// </summary>
	[Serializable]
	public class Fichero
	{
		[XmlAttribute("fichero")] public string fichero;
	}

	[Serializable]
	public class ParticulasArder
	{
		[XmlAttribute("fichero")] public string fichero;
		[XmlAttribute("yaw")] public string yaw;
	}

	/// <summary>
	/// The whole xyz triple is one unsplit string. Splitting it into components is left to the
	/// consumer.
	/// </summary>
	[Serializable]
	public class DesplazamientoDeColision
	{
		[XmlAttribute("xyz")] public string xyz;
	}

	[Serializable]
	public class EscalaDeCajaDeColision
	{
		[XmlAttribute("xyz")] public string xyz;
	}


	/// <summary>
	/// Odin inspector tool: its three required fields are filled in the inspector, and the button
	/// runs the import.
	/// </summary>
	[Serializable]
	public class DestructibleElementsXMLImporter
	{
		/// <summary>
		/// Used as the name of the created asset.
		/// </summary>
		[Required]
		public string m_levelName = "Momotaro1";
		
		[FilePath]
		[Required]
		public string m_XmlPath = "../../../usuario/ZPIW/niveles/";
		
		[FilePath]
		[Required]
		public string m_outPutPath = "Assets/_ZombiePanicInWonderland/ScriptableObjects/Data/";

		[Button("Create destructibleObjects from xml", Sirenix.OdinInspector.ButtonSizes.Large)]
		public void CreateDestructibleObjectsFromXML()
		{
			XmlSerializer t_parser = new System.Xml.Serialization.XmlSerializer(typeof(DestructibleElementRawData));				
			Debug.Log("Voy a abrir " + m_XmlPath);

			// FileMode.Open throws when the file doesn't exist. A relative path such as the
			// default is resolved against the process's current working directory.
			FileStream t_fileStream = new FileStream(m_XmlPath, FileMode.Open);
			// The cast with "as" yields null if the root is some other type. Any XML that doesn't
			// fit the mapped classes makes Deserialize throw instead.
			DestructibleElementRawData t_data = t_parser.Deserialize(t_fileStream) as DestructibleElementRawData;
			Debug.Log("ya he cargado " + t_data.m_objetosDestructibles.Length + " elementos destructibles.");
			// The stream is closed as soon as parsing ends, so the XML file isn't held open while
			// the asset is created.
			t_fileStream.Close();

			Debug.Log("voy a crear un destructible elements m_data que se va a llamar: " + m_levelName + " en el path: " + m_outPutPath);
			// The asset has to exist before SetData runs, because the parsed data is handed to it
			// only after creation.
			DestructibleElementData dedRef = ScriptableObjectUtility.CreateAsset<DestructibleElementData>(m_outPutPath,
				m_levelName);
					
				dedRef.SetData(t_data);
		}



	}
}
