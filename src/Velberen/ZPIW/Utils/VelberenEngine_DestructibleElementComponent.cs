/*
 * Maps the XML block of a destructible object to flat public fields for XmlSerializer: energy,
 * score, burning, explosion, camera quake, knock-over, particle system references and sound files.
 * Element names come only from the XmlElement and XmlArray attributes, so field names can differ
 * from them without effect. Flag-like values are declared as strings, not bools, so their text is
 * kept as written and not parsed.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using PelvaNix.XMLSerialization.SceneLayer;

namespace Velberen.ZPIW.Utils
{
    [Serializable]
    public class VelberenEngine_DestructibleElementComponent
    {
        #region FIELDS

        [XmlElement("_visibleAtFirst")]
        public string _visibleAtFirst;
        /// <summary>
        /// XmlSerializer parses the numeric fields, so element text that is not a valid number
        /// makes deserialization fail, and a missing element leaves the field at 0.
        /// </summary>
        [XmlElement("_energy")]
        public int energy;
        [XmlElement("_pierceable")]
        public string pierceable;
        [XmlElement("_ignoreCollisions")]
        public string ignoreCollisions;
        [XmlElement("_burningDuration")]
        public float burningDuration;
        [XmlElement("_quakeStrength")]
        public float _quakeStrength;
        [XmlElement("_firstQuakeCameraStrength")]
        public float firstQuakeCameraStrength;
        [XmlElement("_hideMeshesWhenDestroyed")]
        public string hideMeshesWhenDestroyed;
        [XmlElement("_ignoreChildrenInCollisions")]
        public string ignoreChildrenInCollisions;
        [XmlElement("_ignoreParentTransform")]
        public string ignoreParentTransform;
        [XmlElement("_score")]
        public int score;
        [XmlElement("_quakesCamera")]
        public string quakesCamera;
        [XmlElement("_firstQuakeCameraDuration")]
        public float firstQuakeCameraDuration;
        [XmlElement("_explosionDamage")]
        public float explosionDamage;
        [XmlElement("_secondQuakeCameraStrength")]
        public float secondQuakeCameraStrength;
        [XmlElement("_secondQuakeCameraDuration")]
        public float secondQuakeCameraDuration;
        [XmlElement("_indestructible")]
        public string indestructible;
        [XmlElement("_shineOnImpact")]
        public string shineOnImpact;
        /// <summary>
        /// This is bound to an element name without the leading underscore its neighbors use, so
        /// only that exact name fills this field.
        /// </summary>
        [XmlElement("burningDamagePerSecond")]
        public float burningDamagePerSecond;
        [XmlElement("_explosionRadius")]
        public float explosionRadius;
        [XmlElement("_explosionPushPower")]
        public float explosionPushPower;
        [XmlElement("_explodesAsSphere")]
        public string explodesAsSphere;
        [XmlElement("_damageIsOfFireType")]
        public string damageIsOfFireType;
        [XmlElement("_autodestructionTime")]
        public float autodestructionTime;
        [XmlElement("_timeToShowDestroyedMesh")]
        public float timeToShowDestroyedMesh;
        /// <summary>
        /// Each particle system reference is a nested element holding a uuid, read through
        /// VelberenEngine_UuidContainer.
        /// </summary>
        [XmlElement("_onDestroyParticleSystem")]
        public VelberenEngine_UuidContainer onDestroyParticleSystem;
        [XmlElement("_onBurningParticleSystem")]
        public VelberenEngine_UuidContainer onBurningParticleSystem;
        /// <summary>
        /// The XML element name and the field name differ here: the _knockOverOnFallParticleSystem
        /// element fills onFallParticleSystem.
        /// </summary>
        [XmlElement("_knockOverOnFallParticleSystem")]
        public VelberenEngine_UuidContainer onFallParticleSystem;
        [XmlElement("_destroyEventName")]
        public string destroyEventName;
        [XmlElement("_onDestroySoundFile")]
        public string onDestroySoundFile;
        /// <summary>
        /// The count is stored as read, and nothing here relates it to the length of
        /// impactSoundFile.
        /// </summary>
        [XmlElement("_emptyImpactSoundsCount")]
        public int emptyImpactSoundsCount;
        /// <summary>
        /// Reads an _impactSoundFile element whose value children become the array entries, in
        /// document order.
        /// </summary>
        [XmlArray("_impactSoundFile")]
        [XmlArrayItem("value")]
        public string[] impactSoundFile;
        [XmlElement("_wantsToRenderBox")]
        public string wantsToRenderBox;
        [XmlElement("_ignoreBullets")]
        public string ignoreBullets;
        [XmlElement("_noEffectsOnDestroyedByParent")]
        public string noEffectsOnDestroyedByParent;
        [XmlElement("_levelLimiter")]
        public string levelLimiter;
        [XmlElement("_destructionEffect")]
        public float destructionEffect;
        [XmlElement("_sinkSpeed")]
        public float sinkSpeed;
        [XmlElement("_knockOverRotationLimit")]
        public float knockOverRotationLimit;
        [XmlElement("_knockOverRotationSpeed")]
        public float knockOverRotationSpeed;
        [XmlElement("_knockOverRotationAcceleration")]
        public float knockOverRotationAcceleration;
        [XmlElement("_knockOverQuakesCamera")]
        public string knockOverQuakesCamera;
        [XmlElement("_knockOverDoDamageAtDestroy")]
        public string knockOverDoDamageAtDestroy;
        /// <summary>
        /// Kept as a string; the axis is not converted to a vector here.
        /// </summary>
        [XmlElement("_knockOverRotationAxis")]
        public string knockOverRotationAxis;
        [XmlElement("_knockOverSoundOnFallFile")]
        public string knockOverSoundOnFallFile;
        
        #endregion
    }
}
