/*
 * Holds one behaviour element of a ZombiIA block; Parado, Avanzar, Agarrar and the other behaviour
 * elements all share this class, so each element may set any subset of these attributes. Every
 * attribute is stored as a raw string with no parsing or checking here, and an absent attribute
 * leaves its field null. Field names do not always match attribute names, so renaming a field
 * leaves loading unchanged, while changing an attribute string stops existing XML from filling
 * that field.
 */
namespace Velberen.ZPIW.Utils
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class IAZombieBehaviourData
    {
        /// <summary>
        /// Flags such as puedeAtacar are text too, so a value like si loads without error, and its
        /// meaning is left to whatever reads the field.
        /// </summary>
        [XmlAttribute("puedeAtacar")] public string m_puedeAtacar;
        [XmlAttribute("numeroDeVueltas")] public string m_numeroDeVueltas;
        [XmlAttribute("limiteIzquierdaEnX")] public string m_limiteIzquierdaEnX;
        [XmlAttribute("limiteDerechaEnX")] public string m_limiteDerechaEnX;
        [XmlAttribute("desplazamientoDeDestinoEnZ")] public string m_desplazamientoDeDestinoEnZ;
        [XmlAttribute("pararAlLlegarAlDestino")] public string m_pararAlLlegarAlDestino;
        [XmlAttribute("rangoDeTiempoParaAtacar")] public string m_rangoDeTiempoParaAtacar;
        [XmlAttribute("velocidadAlLlegarAlDestino")] public string m_velocidadAlLlegarAlDestino;
        [XmlAttribute("alinearseConElJugadorAlLadear")] public string m_alinearseConElJugadorAlLadear;
        [XmlAttribute("mirarAlJugador")] public string m_mirarAlJugador;
        [XmlAttribute("rangoDeTiempoParaLadear")] public string m_rangoDeTiempoParaLadear;
        [XmlAttribute("rangoDeTiempoLadeando")] public string m_rangoDeTiempoLadeando;
        [XmlAttribute("frameParaAgarrar")] public string m_frameParaAgarrar;
        /// <summary>
        /// distanciaParaEmpezarACorrer and distanciaComenzarCorrer are two independent attributes
        /// with two fields.
        /// </summary>
        [XmlAttribute("distanciaParaEmpezarACorrer")] public string m_distanciaParaEmpezarACorrer;
        [XmlAttribute("distanciaComenzarCorrer")] public string m_distanciaComenzarCorrer;
        [XmlAttribute("distanciaParaArremeter")] public string m_distanciaParaArremeter;
        /// <summary>
        /// frameParaGolpear and frameGolpear are separate attributes; a file using either spelling
        /// fills only its own field, and nothing here reconciles the two.
        /// </summary>
        [XmlAttribute("frameParaGolpear")] public string m_frameParaGolpear;
        [XmlAttribute("frameGolpear")] public string m_frameGolpear;
        [XmlAttribute("radioParaEstarParado")] public string m_radioParaEstarParado;
        [XmlAttribute("distanciaParaAgarrar")] public string m_distanciaParaAgarrar;
        [XmlAttribute("distanciaAgarrando")] public string m_distanciaAgarrando;
        [XmlAttribute("puedePararse")] public string m_puedePararse;
        [XmlAttribute("rangoDeTiempoParaPararse")] public string m_rangoDeTiempoParaPararse;
        [XmlAttribute("rangoDeTiempoDeEstarParado")] public string m_rangoDeTiempoDeEstarParado;
        [XmlAttribute("numeroDeArremetidas")] public string m_numeroDeArremetidas;
        [XmlAttribute("tiempoParaEmpezarADesvanecerse")] public string m_tiempoParaEmpezarADesvanecerse;
        [XmlAttribute("altura")] public string m_altura;
        [XmlAttribute("alturaParaAtacar")] public string m_alturaParaAtacar;
        [XmlAttribute("distanciaParaAtacar")] public string m_distanciaParaAtacar;
        /// <summary>
        /// Attribute distanciaAtaque feeds m_distanciaAtacar, while distanciaParaAtacar above is a
        /// different attribute and field.
        /// </summary>
        [XmlAttribute("distanciaAtaque")] public string m_distanciaAtacar;
        [XmlAttribute("numeroDeAtaques")] public string m_numeroDeAtaques;
        /// <summary>
        /// particulasAlAtacar and particulasAtacar are likewise read into separate fields.
        /// </summary>
        [XmlAttribute("particulasAlAtacar")] public string m_particulasAlAtacar;
        [XmlAttribute("particulasAtacar")] public string m_particulasAtacar;
        [XmlAttribute("origenParticulasAlAtacar")] public string m_origenParticulasAlAtacar;
        [XmlAttribute("sonidoGolpear")] public string m_sonidoGolpear;
        [XmlAttribute("frameSonidoGolpear")] public string m_frameSonidoGolpear;
        [XmlAttribute("radioDeDanyo")] public string m_radioDeDanyo;
        [XmlAttribute("tiempoDesmontado")] public string m_tiempoDesmontado;
        [XmlAttribute("radio")] public string m_radio;
        [XmlAttribute("tiempoDePie")] public string m_tiempoDePie;
        [XmlAttribute("numeroDeAtaquesDePie")] public string m_numeroDeAtaquesDePie;
        [XmlAttribute("particulasDesmontando")] public string m_particulasDesmontando;
        [XmlAttribute("particulasMontando")] public string m_particulasMontando;
        [XmlAttribute("particulasMoviendose")] public string m_particulasMoviendose;
        [XmlAttribute("tiempoEsperaEntreAtaques")] public string m_tiempoEsperaEntreAtaques;
        [XmlAttribute("encararEnEsperaEntreAtaques")] public string m_encararEnEsperaEntreAtaques;
        [XmlAttribute("correrAlVolver")] public string m_correrAlVolver;
        [XmlAttribute("tiempoVolver")] public string m_tiempoVolver;
        [XmlAttribute("orientarEnAnimacionVolver")] public string m_orientarEnAnimacionVolver;
        [XmlAttribute("animacionAtacar")] public string m_animacionAtacar;
        [XmlAttribute("animacionVolver")] public string m_animacionVolver;
        [XmlAttribute("explota")] public string m_explota;
        [XmlAttribute("sonidoExplosion")] public string m_sonidoExplosion;
        [XmlAttribute("particulasExplosion")] public string m_particulasExplosion;
        [XmlAttribute("particulasCorrer")] public string m_particulasCorrer;
        [XmlAttribute("sonidoArremeter")] public string m_sonidoArremeter;
        [XmlAttribute("frameSonidoAtacar")] public string m_frameSonidoAtacar;
        /// <summary>
        /// Each PuntoDeRenacimiento child becomes one array entry in document order, with no
        /// wrapper element around the children.
        /// </summary>
        [XmlElement("PuntoDeRenacimiento")] public IAZombieReappearPointRaw[] m_puntosDeRenacimiento;
        /// <summary>
        /// These two are still read as attributes even though they are declared after the element
        /// array, because XML attributes have no order.
        /// </summary>
        [XmlAttribute("numeroDeVecesALevantarse")] public string m_numeroDeVecesALevantarse;
        [XmlAttribute("tiempoParaIrse")] public string m_tiempoParaIrse;
    }
}
