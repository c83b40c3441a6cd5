/*
 * Maps a particle-system definition file onto plain classes for XmlSerializer. The
 * <ParticleSystems> root holds a <ParticleSystemSet> wrapper whose <ComponentBasedParticleSystem>
 * items carry count, rate and timing attributes plus optional Meshes, Billboards, Emitters and
 * Affectors children. Emitters and Affectors are groups with one field per kind, so a kind is
 * present when its field is non-null. All values, including vectors, ranges and colors, stay as
 * raw attribute text, and absent ones stay null; nothing here parses or validates them.
 */
using System.Xml.Serialization;
using System;
using UnityEngine;

namespace Velberen.ZPIW.Utils
{
    public class ParticleSystemDataXMLSerializer
    {
        public ParticleSystemDataXMLSerializer()
        {
        }


    }

    [Serializable]
    [XmlRoot( "ParticleSystems" )]
    public class ParticleSystemRawData
    {
        /// <summary>
        /// Opciones para la generación del efecto de particulas.
        /// </summary>
        [XmlArray( "ParticleSystemSet" )] [XmlArrayItem( "ComponentBasedParticleSystem" )]
        public ComponentBasedParticleSystem[] m_componentBasedParticleSystem;
    }

    public class ComponentBasedParticleSystem
    {
        /// <summary>
        /// Kept as text: maxParticles="200" arrives as the string "200", not a number.
        /// </summary>
        [XmlAttribute( "maxParticles" )] public string m_maxParticles;

        [XmlAttribute( "particleRate" )] public string m_particleRate;

        [XmlAttribute( "cyclic" )] public string m_cyclic;

        [XmlAttribute( "delay" )] public string m_delay;


        /// <summary>
        /// Meshes and Billboards are separate optional elements; when both appear, both are read
        /// and nothing here chooses between them.
        /// </summary>
        [XmlElement( "Meshes" )] public ParticleMeshes m_meshes;

        [XmlElement( "Billboards" )] public ParticleBillboards m_billboards;

        [XmlElement( "Emitters" )] public ParticleEmitters m_emitters;

        [XmlElement( "Affectors" )] public ParticleAffectors m_affectors;
    }

    #region Renderers

    public class ParticleBillboards
    {
        /// <summary>
        /// texture and blendMode are kept as text, so an unknown blend mode name is not rejected
        /// when the file is read.
        /// </summary>
        [XmlAttribute( "texture" )] public string m_texture;

        [XmlAttribute( "blendMode" )] public string m_blendMode;
    }

    public class ParticleMeshes
    {
        [XmlAttribute( "meshFile" )] public string m_meshFile;

        [XmlAttribute( "skinFile" )] public string m_skinFile;
    }

    #endregion

    #region Emitters

    public class ParticleEmitters
    {
        /// <summary>
        /// Each emitter kind maps to its own field, so one system can combine kinds, for example an
        /// AABoxPositionEmitter with a SpeedEmitter and a ColorEmitter, each read into a separate
        /// object.
        /// </summary>
        [XmlElement( "PointPositionEmitter" )] public ParticlePointPositionEmitter m_pointPositionEmitter;

        [XmlElement( "AABoxPositionEmitter" )] public ParticleAABoxPositionEmiter m_aaBoxPositionEmiter;

        [XmlElement( "AACircleDirectionEmitter" )]
        public ParticleAACircleDirectionEmitter m_circleDirectionEmitter;

        [XmlElement( "ConeDirectionEmitter" )] public ParticleConeDirectionEmitter m_coneDirectionEmitter;

        [XmlElement( "SpeedEmitter" )] public ParticleSpeedEmitter m_speedEmitter;

        [XmlElement( "LifeTimeEmitter" )] public ParticleLifeTimeEmitter m_lifeTimeEmitter;

        [XmlElement( "RollEmitter" )] public ParticleRollEmitter m_rollEmitter;

        [XmlElement( "YawPitchRollEmitter" )] public ParticleYawPitchRollEmitter m_yawPitchRollEmitter;

        [XmlElement( "NonUniformScaleEmitter" )]
        public ParticleNonUniformScaleEmitter m_nonUniformScaleEmitter;

        [XmlElement( "UniformScaleEmitter" )] public ParticleUniformScaleEmitter m_uniformScaleEmitter;

        [XmlElement( "ColorEmitter" )] public ParticleColorEmitter m_colorEmitter;
    }

    /// <summary>
    /// position and axis are two separate strings; the circle emitter below reads its own axis
    /// attribute.
    /// </summary>
    public class ParticlePointPositionEmitter
    {
        [XmlAttribute( "position" )] public string m_position;

        [XmlAttribute( "axis" )] public string m_axis;
    }

    public class ParticleAABoxPositionEmiter
    {
        [XmlAttribute( "min" )] public string m_min;

        [XmlAttribute( "max" )] public string m_max;
    }

    public class ParticleAACircleDirectionEmitter
    {
        [XmlAttribute( "axis" )] public string m_axis;
    }

    public class ParticleConeDirectionEmitter
    {
        [XmlAttribute( "coneDirection" )] public string m_coneDirection;

        [XmlAttribute( "xAperture" )] public string m_xAperture;

        [XmlAttribute( "yAperture" )] public string m_yAperture;
    }

    /// <summary>
    /// speed, minSpeed and maxSpeed are read independently; nothing here relates them or compares
    /// min with max. The same holds for the lifetime, roll, scale and color emitters below.
    /// </summary>
    public class ParticleSpeedEmitter
    {
        [XmlAttribute( "speed" )] public string m_speed;

        [XmlAttribute( "minSpeed" )] public string m_minSpeed;

        [XmlAttribute( "maxSpeed" )] public string m_maxSpeed;
    }

    public class ParticleLifeTimeEmitter
    {
        [XmlAttribute( "lifeTime" )] public string m_lifeTime;

        [XmlAttribute( "minLifeTime" )] public string m_minLifeTime;

        [XmlAttribute( "maxLifeTime" )] public string m_maxLifeTime;
    }

    public class ParticleRollEmitter
    {
        [XmlAttribute( "roll" )] public string m_roll;

        [XmlAttribute( "minRoll" )] public string m_minRoll;

        [XmlAttribute( "maxRoll" )] public string m_maxRoll;
    }

    public class ParticleYawPitchRollEmitter
    {
        [XmlAttribute( "minRange" )] public string m_minRange;

        [XmlAttribute( "maxRange" )] public string m_maxRange;
    }

    public class ParticleNonUniformScaleEmitter
    {
        [XmlAttribute( "scales" )] public string m_scales;

        [XmlAttribute( "minScales" )] public string m_minScales;

        [XmlAttribute( "maxScales" )] public string m_maxScales;
    }

    public class ParticleUniformScaleEmitter
    {
        [XmlAttribute( "scale" )] public string m_scale;

        [XmlAttribute( "minScale" )] public string m_minScale;

        [XmlAttribute( "maxScale" )] public string m_maxScale;
    }

    public class ParticleColorEmitter
    {
        [XmlAttribute( "color" )] public string m_color;

        [XmlAttribute( "minColor" )] public string m_minColor;

        [XmlAttribute( "maxColor" )] public string m_maxColor;
    }

    #endregion

    #region Affectors

    public class ParticleAffectors
    {
        /// <summary>
        /// Each affector kind is one optional child element, read into its own field in the same
        /// way as the emitters.
        /// </summary>
        [XmlElement( "LifeTimeAffector" )] public ParticleLifeTimeAffector m_lifeTimeAffector;

        [XmlElement( "LinearTrajectoryPositionAffector" )]
        public ParticleLinearTrajectoryPositionAffector m_linearTrajectoryPositionAffector;

        [XmlElement( "NonUniformScaleAffector" )]
        public ParticleNonUniformScaleAffector m_nonUniformScaleAffector;

        [XmlElement( "UniformScaleAffector" )] public ParticleUniformScaleAffector m_uniformScaleAffector;

        [XmlElement( "GravityAffector" )] public ParticleGravityAffector m_gravityAffector;

        [XmlElement( "RollAffector" )] public ParticleRollAffector m_rollAffector;

        [XmlElement( "SpinYawPitchRollAffector" )]
        public ParticleSpinYawPitchRollAffector m_spinYawPitchRollAffector;

        [XmlElement( "AlphaAffector" )] public ParticleAlphaAffector m_alphaAffector;

        [XmlElement( "ColorAffector" )] public ParticleColorAffector m_colorAffector;
    }

    /// <summary>
    /// Has no members, so only the element's presence is recorded, as a non-null
    /// m_lifeTimeAffector; any attributes on it are ignored.
    /// </summary>
    public class ParticleLifeTimeAffector
    {
    }

    /// <summary>
    /// Read by presence only, the same way as ParticleLifeTimeAffector.
    /// </summary>
    public class ParticleLinearTrajectoryPositionAffector
    {
    }

    public class ParticleNonUniformScaleAffector
    {
        [XmlAttribute( "targetScales" )] public string m_targetScales;
    }

    public class ParticleUniformScaleAffector
    {
        [XmlAttribute( "targetScale" )] public string m_targetScale;
    }

    public class ParticleGravityAffector
    {
        [XmlAttribute( "force" )] public string m_force;
    }

    public class ParticleRollAffector
    {
        [XmlAttribute( "speed" )] public string m_speed;
    }

    public class ParticleSpinYawPitchRollAffector
    {
        /// <summary>
        /// The whole attribute text lands in one string; nothing here splits it.
        /// </summary>
        [XmlAttribute( "rotationXYZSpeeds" )] public string m_rotationXYZSpeeds;
    }

    public class ParticleAlphaAffector
    {
        [XmlAttribute( "target" )] public string m_target;
    }

    public class ParticleColorAffector
    {
        [XmlAttribute( "targetColor" )] public string m_targetColor;
    }

    #endregion
}
