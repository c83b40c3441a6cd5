/*
 * Converts enemy XML into Unity assets and defines the raw classes for related XML roots.
 * EnemyDataXMLSerializer parses a ZombieRawData file, creates an EnemyData asset named m_name
 * under m_outPutPath, and passes the parsed data into it with SetData. The MaterialSet, Meshes and
 * Props classes each provide CorrectNameFormat, which reduces their file references in place to
 * bare names without folder or extension. GeneradoresData and Grupo describe groups of generators
 * read from a Generadores root.
 */
using System.IO;
using System.Xml;
using UnityEngine;
using System.Xml.Serialization;
using System;
using PelvaNix;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.Utils
{
    /// <summary>
    /// Inspector tool that turns one enemy XML into an EnemyData asset of the given name.
    /// </summary>
    [Serializable]
    public class EnemyDataXMLSerializer
    {
        [Required]
        public string m_name;

        [FilePath]
        [Required]
        public string m_XmlPath;

        [FilePath]
        [Required]
        public string m_outPutPath = "Assets/ScriptableObjects/Data/";

        [Button("Create enemy data from xml", ButtonSizes.Large)]
        public void CreateEnemyDataFromXML()
        {
            XmlSerializer t_parser = new XmlSerializer(typeof(ZombieRawData));
            // FileMode.Open throws when m_XmlPath doesn't exist, and a relative path resolves
            // against the working directory.
            FileStream t_fileStream = new FileStream(m_XmlPath, FileMode.Open);
            ZombieRawData t_data = t_parser.Deserialize(t_fileStream) as ZombieRawData;
            t_fileStream.Close();

            // The asset is created first, so SetData always runs on a newly made EnemyData.
            Data.EnemyData t_enemy = ScriptableObjectUtility.CreateAsset<Data.EnemyData>(m_outPutPath, m_name);
            t_enemy.SetData(t_data);
        }
    }

    [XmlRoot("MaterialSet")]
    public class EnemyMaterialSetRawData
    {
        public string m_name;
        [XmlElement("DiffuseTextureMaterial")] public EnemyMaterialRawData[] m_materials;

        /// <summary>
        /// Rewrites each texture name in place, for example "textures/zombie_a.dds" becomes
        /// "zombie_a". It is not idempotent for names containing dots: "skin.v2.dds" becomes
        /// "skin.v2" on the first call and "skin" on a second call.
        /// </summary>
        public void CorrectNameFormat()
        {
            foreach (var t_material in m_materials)
            {
                t_material.m_texture.m_name = Path.GetFileNameWithoutExtension(t_material.m_texture.m_name);
            }
        }
    }

    public class EnemyMaterialRawData
    {
        [XmlElement("DiffuseTexture")] public EnemyTextureRawData m_texture;
    }

    public class EnemyTextureRawData
    {
        [XmlAttribute("textureFile")] public string m_name;
    }

    [XmlRoot("Meshes")]
    public class EnemyMeshesSetRawData
    {
        [XmlElement("Mesh")] public EnemyMeshRawData[] m_meshes;

        public void CorrectNameFormat()
        {
            // Both the mesh file and the material file are stripped to bare names, so both must be
            // matched by name alone.
            foreach(var t_mesh in m_meshes)
            {
                t_mesh.m_materialFile = Path.GetFileNameWithoutExtension(t_mesh.m_materialFile);
                t_mesh.m_meshFile = Path.GetFileNameWithoutExtension(t_mesh.m_meshFile);
            }
        }
    }

    public class EnemyMeshRawData
    {
        [XmlAttribute("name")] public string m_name;

        [XmlAttribute("meshFile")] public string m_meshFile;

        [XmlAttribute("materialFile")] public string m_materialFile;
    }

    public class EnemyPrefabCreator
    {

    }

    [XmlRoot("Props")]
    public class EnemyPropsRawData
    {
        [XmlElement("Prop")] public EnemyPropRawData[] m_props;

        public void CorrectNameFormat()
        {
            foreach(var t_prop in m_props)
            {
                t_prop.m_propFile = Path.GetFileNameWithoutExtension(t_prop.m_propFile);                
                t_prop.m_meshFile = Path.GetFileNameWithoutExtension(t_prop.m_meshFile);                
                // The full skin path is saved before m_skinFile is stripped. Swapping these two
                // lines would store only the bare name, for example keeping "boss" instead of
                // "skins/boss.skin".
                t_prop.m_skinPath = t_prop.m_skinFile;
                t_prop.m_skinFile = Path.GetFileNameWithoutExtension(t_prop.m_skinFile);
            }
        }
    }

    public class EnemyPropRawData
    {
        [XmlAttribute("name")] public string m_name;

        [XmlAttribute("propFile")] public string m_propFile;

        [XmlAttribute("meshFile")] public string m_meshFile;

        [XmlAttribute("skinFile")] public string m_skinFile;

        /// <summary>
        /// Has no Xml attribute and is filled only by CorrectNameFormat.
        /// </summary>
        public string m_skinPath;

    }

    [XmlRoot("Generadores")]
    [System.Serializable]
    public class GeneradoresData
    {
        /// <summary>
        /// The InfoBox text only appears in the Odin inspector. segundoInicial stays unparsed text.
        /// </summary>
        [InfoBox("Al empezar el nivel se ejecutan cada grupo en orden. \n a partir de ahi se empiezan a sortear los grupos")]
        [XmlAttribute("segundoInicial")]
        public string m_segundoInicial;

        /// <summary>
        /// Grupo elements repeat directly under the root with no wrapper, and each one becomes one
        /// array entry in document order.
        /// </summary>
        [XmlElement("Grupo")]
        public Grupo[] m_grupos;

    }

    [Serializable]
    public class Grupo
    {
        [XmlAttribute("nombre")] public string m_nombre;
        /// <summary>
        /// The field name differs from the ejecutarUnaSolaVez attribute that it binds to.
        /// </summary>
        [XmlAttribute("ejecutarUnaSolaVez")] public string m_ejecutarSoloUnaVez;

        [XmlElement("Generador")]
        public Generador[] m_generadores;
    }
}
