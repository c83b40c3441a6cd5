/*
 * Top-level type for one actor XML file: XmlRoot requires the root element to be named Actor, its
 * attributes land in string fields, and its child blocks map to nested data classes. List fields
 * use XmlArray with XmlArrayItem, so each needs a wrapper element (Mallas, ZonasDeImpacto, Armas,
 * AnimacionesEventos, SonidosDeImpacto) that holds items with the given item name.
 */
namespace Velberen.ZPIW.Utils
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    [XmlRoot("Actor")]
    public class ZombieRawData
    {
        [XmlAttribute("nombre")] public string m_nombre;
        /// <summary>
        /// Several fields are named unlike their attributes (modelo, particulasArder,
        /// afectaALaTransparenciaDelJugador, avisoFueraDePantalla); only the attribute strings must
        /// stay stable for loading.
        /// </summary>
        [XmlAttribute("modelo")] public string m_modelFile;
        [XmlAttribute("escala")] public string m_escala;
        [XmlAttribute("puntuacionAlMorir")] public string m_puntuacionAlMorir;
        [XmlAttribute("particulasArder")] public string m_particulasAlArder;
        [XmlAttribute("velocidadRotacion")] public string m_velocidadRotacion;
        [XmlAttribute("encararseAlMorir")] public string m_encararseAlMorir;
        [XmlAttribute("particulasAlMorir")] public string m_particulasAlMorir;
        [XmlAttribute("origenParticulasAlMorir")] public string m_origenParticulasAlMorir;
        [XmlAttribute("afectaALaTransparenciaDelJugador")] public string m_afectaTransparenciaJugador;
        [XmlAttribute("tipo")] public string m_tipo;
        [XmlAttribute("vuelaAlExplotar")] public string m_vuelaAlExplotar;
        [XmlAttribute("muereAlExplotar")] public string m_muereAlExplotar;
        [XmlAttribute("avisoFueraDePantalla")] public string m_avisoFueraDeLaPantalla;
        [XmlAttribute("resistenciaAlImpacto")] public string m_resistenciaAlImpacto;
        [XmlAttribute("eventoAlMorir")] public string m_eventoAlMorir;
        [XmlArray("Mallas")]
        [XmlArrayItem("Malla")]
        public MallaZombieData[] m_mallas;
        [XmlArray("ZonasDeImpacto")]
        [XmlArrayItem("Zona")]
        public ZonaDeImpactoEnemyData[] m_zonasDeImpacto;
        /// <summary>
        /// Inside Armas, only LanzaProyectiles children are read as items; a child with any other
        /// name is skipped, as XmlSerializer ignores unknown elements by default.
        /// </summary>
        [XmlArray("Armas")]
        [XmlArrayItem("LanzaProyectiles")]
        public ArmasZombieData[] m_armas;
        [XmlElement("ZombiIA")] public ZombiIAData m_ia;
        [XmlElement("Animaciones")] public AnimationsZombie m_animaciones;
        [XmlArray("AnimacionesEventos")]
        [XmlArrayItem("AnimacionEvento")]
        public EventAnimationZombie[] m_animacionesEventos;
        [XmlElement("Sonidos")] public SonidosZombieRaw m_sonidos;
        [XmlArray("SonidosDeImpacto")]
        [XmlArrayItem("Sonido")]
        public SonidosZombieData[] m_sonidosDeImpacto;
        [XmlElement("BloquearAtaques")] public BloquearAtaquesData m_bloquearAtaques;
    }
}
