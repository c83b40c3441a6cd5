/*
 * Holds, in one XML-bound shape, every attribute and child element that any event action may
 * carry, so XmlSerializer can read all action kinds into the same class while each kind fills only
 * its own subset. Plain attributes land in string fields as their raw text and stay null when
 * absent. Nested options are small child-element classes whose fields stay null unless their
 * element appears. XMLReplacing writes the "type" attribute when it renames a listed tag to
 * ActionEvent. Nothing here converts or checks values.
 */
using System;
using System.Xml.Serialization;

namespace PelvaNix.XMLSerialization.Events
{
    /// <summary>
    /// Bruto para el action event. <br/>
    /// Todos sus variables son opcionales, es decir es un placeholder para evitar repetir código en los distintos tipos de event action.
    /// </summary>
    [Serializable]
    public class EventActionRaw
    {
        #region generics

        /// <summary>
        /// After XMLReplacing.Replace has run, holds the former tag name: for example &lt;PlaySound
        /// .../&gt;, rewritten as &lt;ActionEvent type = "PlaySound" .../&gt;, gives "PlaySound".
        /// </summary>
        [XmlAttribute("type")] public string m_type;

        /// <summary>
        /// Every XmlAttribute name must be unique within this class, because XmlSerializer rejects
        /// a type that maps two members to the same attribute. Names such as "velocidadRotacion" or
        /// "pitch" may repeat only on other classes, such as TumbarAlDestruir or ParticulasRaw.
        /// </summary>
        [XmlAttribute("utilizarEnReproducirDuracionAcciones")]
        public string m_utilizarEnReproducirDuracionAcciones;

        #region propierties

        [XmlAttribute("nombre")] public string m_nombre;

        [XmlAttribute("mostrar")] public string m_mostrar;

        [XmlAttribute("animacion")] public string m_animacion;

        [XmlAttribute("demora")] public string m_demora;

        #endregion

        #region Change Time

        [XmlAttribute("tiempoTransicion")] public string m_tiempoTransicion;

        [XmlAttribute("tiempo")] public string m_tiempo;

        [XmlAttribute("escalaDeTiempo")] public string m_escalaDeTiempo;

        #endregion

        #region Particle System

        [XmlAttribute("ciclica")] public string m_ciclica;

        [XmlAttribute("tiempoCiclica")] public string m_tiempoCiclica;

        [XmlAttribute("tipoDuracion")] public string m_tipoDuracion;

        [XmlAttribute("duracion")] public string m_duracion;

        [XmlAttribute("color")] public string m_color;

        [XmlAttribute("fichero")] public string m_fichero;

        [XmlAttribute("bucle")] public string m_bucle;

        [XmlAttribute("posicionDesdeElemento")] public string m_posicionDesdeElemento;
        [XmlAttribute("posicionTipoElemento")] public string m_posicionTipoElemento;
        [XmlAttribute("posicionNombreElemento")] public string m_posicionNombreElemento;
        [XmlAttribute("posicionSeguirElemento")] public string m_posicionSeguirElemento;

        #endregion

        #region Explosion

        /// <summary>
        /// These options are child elements rather than attributes. A missing element leaves its
        /// field null, while &lt;DanyoAlExplotar valor="..."/&gt; yields an object whose m_valor
        /// holds that text.
        /// </summary>
        [XmlElement("DanyoAlExplotar")] public DanyoAlExplotar m_danyoAlExplotar;

        [XmlElement("RadioDeDanyoAlExplotar")] public RadioDeDanyoAlExplotar m_radioDeDanyoAlExplotar;

        [XmlElement("IncendiaAlExplotar")] public IncendiaAlExplotar m_incendiaAlExplotar;

        #endregion

        #region Destroy Object

        /// <summary>
        /// ParticulasRaw reads its own yaw and pitch attributes. They don't clash with this class's
        /// yaw and pitch because they belong to the child element's type.
        /// </summary>
        [XmlElement("Particulas")] public ParticulasRaw m_particulas;

        [XmlElement("SinEfectosAlDestruir")] public SinEfectosAlDestruir m_sinEfectosAlDestruir;

        [XmlElement("SinObjetoDestruido")] public SinObjetoDestruido m_sinObjetoDestruido;

        #endregion

        #region Shake Camera

        /// <summary>
        /// TemblorDeCamara and FuerzaTemblor are child elements, while pitch, roll and the sacudida
        /// values below are attributes of the action itself, so both forms can appear on one
        /// action.
        /// </summary>
        [XmlElement("TemblorDeCamara")] public TemblorDeCamara m_temblorDeCamara;

        [XmlElement("FuerzaTemblor")] public FuerzaTemblor m_fuerzaTemblor;

        [XmlAttribute("pitch")] public string m_pitch;

        [XmlAttribute("roll")] public string m_roll;

        [XmlAttribute("primeraSacudidaFuerza")]
        public string m_primeraSacudidaFuerza;

        [XmlAttribute("primeraSacudidaDuracion")]
        public string m_primeraSacudidaDuracion;

        [XmlAttribute("segundaSacudidaFuerza")]
        public string m_segundaSacudidaFuerza;

        [XmlAttribute("segundaSacudidaDuracion")]
        public string m_segundaSacudidaDuracion;

        #endregion

        #region Event At Object Destroyed

        [XmlElement("EventoAlDestruir")] public EventoAlDestruir m_eventoAlDestruir;

        #endregion

        #region Remove Sound At Object Destroyed

        [XmlElement("SinSonidoAlDestruirse")]
        public SinSonidoAlDestruirse m_sinSonidoAlDestruirse;

        #endregion

        #region Tumble At Object Destroyed

        /// <summary>
        /// TumbarAlDestruir has its own velocidadRotacion attribute, separate from this class's
        /// velocidadRotacion: the two values are read from different elements.
        /// </summary>
        [XmlElement("TumbarAlDestruir")] public TumbarAlDestruir m_tumbarAlDestruir;

        #endregion

        #region Move Object

        [XmlAttribute("velocidadRotacion")]
        public string m_velocidadRotacion;

        [XmlAttribute("animacionDeGirar")]
        public string m_animacionDeGirar;

        [XmlAttribute("animacionDeGirarEsCiclica")]
        public string m_animacionDeGirarEsCiclica;

        [XmlAttribute("animacionDeParado")]
        public string m_animacionDeParado;

        [XmlAttribute("franjasTiempoDeTransicion")]
        public string m_franjasTiempoDeTransicion;

        #endregion

        #region Subtitles

        [XmlAttribute("textoID")] public string m_textoID;

        [XmlAttribute("textoFuente")]
        public string m_textoFuente;

        [XmlAttribute("textoEscala")]
        public string m_textoEscala;

        [XmlAttribute("textoColor")] public string m_textoColor;

        [XmlAttribute("textoAnchoMaximo")]
        public string m_textoAnchoMaximo;

        /// <summary>
        /// position here and posicion below are two distinct attributes read into separate fields;
        /// a value written under one name never fills the other.
        /// </summary>
        [XmlAttribute("position")] public string m_position;

        [XmlAttribute("fondoTamanyoBordes")]
        public string m_fondoTamanyoBordes;

        [XmlAttribute("fondoColor")] public string m_fondoColor;

        [XmlAttribute("tiempoParaMostrarse")]
        public string m_tiempoParaMostrarse;

        [XmlAttribute("esquinaActivada")] public string m_esquinaActivada;

        [XmlAttribute("tamanyoEsquina")]
        public string m_tamanyoEsquina;

        [XmlAttribute("esquinaLugar")]
        public string m_esquinaLugar;

        [XmlAttribute("esquinaOffset")]
        public string m_esquinaOffset;

        [XmlAttribute("backgroundMaterial")]
        public string m_backgroundMaterial;

        [XmlAttribute("esquinaMaterial")]
        public string m_esquinaMaterial;

        [XmlAttribute("fondoMaterial")]
        public string m_fondoMaterial;

        #endregion

        #region Show prop

        [XmlAttribute("posicion")] public string m_posicion;

        [XmlAttribute("nombreActor")] public string m_nombreActor;

        [XmlAttribute("propAMostrar")]
        public string m_propAMostrar;

        [XmlAttribute("frameMostrarProp")]
        public string m_frameMostrarProp;

        [XmlAttribute("frameOcultarProp")]
        public string m_frameOcultarProp;

        [XmlAttribute("posicionIDHuesoElemento")]
        public string m_posicionIDHuesoElemento;

        [XmlAttribute("rotacion")] public string m_rotacion;

        #endregion

        #region RemoveActor

        [XmlAttribute("esperarDesaparicionElemento")]
        public string m_esperarDesaparicionElemento;

        [XmlAttribute("omitirPosicionElmentoEjeY")]
        public string m_omitirPosicionElmentoEjeY;

        [XmlAttribute("tiempoParaOcultarse")]
        public string m_tiempoParaOcultarse;

        #endregion

        #region PlaySound

        [XmlAttribute("desvanecer")]
        public string m_desvanecer;


        #endregion

        #region WalkTo

        [XmlAttribute("velocidadMovimiento")]
        public string m_velocidadMovimiento;

        [XmlAttribute("animacionDeMoverse")]
        public string m_animacionDeMoverse;

        [XmlAttribute("animacionDeMoverseEsCiclica")]
        public string m_animacionDeMoverseEsCiclica;

        [XmlAttribute("tiempoMaximoDeMovimiento")]
        public string m_tiempoMaximoDeMovimiento;

        [XmlAttribute("mirarAlObjetivo")]
        public string m_mirarAlObjetivo;

        #endregion

        #region SpawnActor

        [XmlAttribute("indestructible")]
        public string m_indestructible;

        [XmlAttribute("precargarRecursos")]
        public string m_precargarRecursos;

        [XmlAttribute("yaw")] public string m_yaw;

        #endregion

        #region SpawnPatrolActor

        [XmlAttribute("pararHastaFinalizar")]
        public string m_pararHastaFinalizar;

        [XmlAttribute("tiempoTransicionSalida")]
        public string m_tiempoTransicionSalida;

        [XmlAttribute("tiempoTransicionEntrada")]
        public string m_tiempoTransicionEntrada;

        [XmlAttribute("continuarAnimacionAlTerminarEvento")]
        public string m_continuarAnimacionAlTerminarEvento;

        [XmlAttribute("accion")] public string m_accion;

        [XmlAttribute("detener")] public string m_detener;

        #endregion


        #endregion
    }

    /// <summary>
    /// SinEfectosAlDestruir, SinObjetoDestruido and SinSonidoAlDestruirse work as flags by
    /// presence. An empty element such as &lt;SinEfectosAlDestruir/&gt; creates an instance whose
    /// bool keeps its initial true, and a missing element leaves the field in EventActionRaw null.
    /// </summary>
    public class SinEfectosAlDestruir
    {
        /// <summary>
        /// Has no Xml attribute, so XmlSerializer reads it from a child element named m_sinEfectos.
        /// Only such an element, for example &lt;m_sinEfectos&gt;false&lt;/m_sinEfectos&gt;, can
        /// turn it false.
        /// </summary>
        public bool m_sinEfectos = true;
    }

    public class SinObjetoDestruido
    {
        public bool m_sinObjetos = true;
    }

    public class SinSonidoAlDestruirse
    {
        public bool m_sinSonido = true;
    }

    /// <summary>
    /// An element with no valor attribute still gives an object, with m_valor null.
    /// </summary>
    public class DanyoAlExplotar
    {
        [XmlAttribute("valor")] public string m_valor;
    }

    public class RadioDeDanyoAlExplotar
    {
        [XmlAttribute("valor")] public string m_valor;
    }

    public class IncendiaAlExplotar
    {
        [XmlAttribute("activo")] public string m_activo;
    }

    public class TemblorDeCamara
    {
        [XmlAttribute("activo")] public string m_activo;
    }

    public class FuerzaTemblor
    {
        [XmlAttribute("valor")] public string m_valor;
    }

    public class EventoAlDestruir
    {
        /// <summary>
        /// Starts as an empty string, so an &lt;EventoAlDestruir/&gt; without nombre yields ""
        /// rather than null, and a test for a missing name must check for empty.
        /// </summary>
        [XmlAttribute("nombre")] public string m_nombre = string.Empty;
    }

    [Serializable]
    public class ParticulasRaw
    {
        [XmlAttribute("yaw")] public string m_yaw;
        [XmlAttribute("pitch")] public string m_pitch;
        /// <summary>
        /// Like EventoAlDestruir.m_nombre, starts empty, while yaw and pitch stay null when absent.
        /// </summary>
        [XmlAttribute("fichero")] public string m_fichero = string.Empty;
    }

    [Serializable]
    public class TumbarAlDestruir
    {
        [XmlAttribute("limiteRotacion")]
        public string m_limiteRotacion;

        [XmlAttribute("velocidadRotacion")]
        public string m_velocidadRotacion;

        [XmlAttribute("aceleracionRotacion")]
        public string m_aceleracionRotacion;

        [XmlAttribute("ejeRotacion")]
        public string m_ejeRotacion;

        [XmlAttribute("haceDanyoAlDestruirse")]
        public string m_haceDanyoAlDestruirse;

        [XmlAttribute("sonidoAlCaer")]
        public string m_sonidoAlCaer;
    }
}
