/*
 * Holds a particle entity's settings as raw XML text: the particles file and two flag values kept
 * as strings rather than parsed booleans.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using PelvaNix.XMLSerialization.SceneLayer;

namespace Velberen.ZPIW.Utils
{
    [Serializable]
    public class VelberenEngine_RenderParticleSystemComponent
    {
        #region FIELDS

        [XmlElement("_particlesFile")]
        public string m_particlesFile;
        [XmlElement("_startAtCreation")]
        public string m_startAtCreation;
        [XmlElement("_destroyEntityAtEnd")]
        public string m_destroyEntityAtEnd;

        #endregion
    }
}
