/*
 * Rebuilds a scene in Unity from SceneLayer entity data and offers inspector tools over it. Start
 * walks every entity of every layer, looks up a prefab for its mesh file through FindMesh, and
 * places a copy under m_parent with InstantiateEntity. As its last step it mirrors m_parent along
 * x. FindByString logs the mesh files that contain a word. AssignNames renames each destructible
 * element after the entity whose mesh file equals the element's name and whose position is within
 * 0.1 on each axis.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;

namespace Velberen.ZPIW.Utils
{
    public class SceneEnvironmentImporter : MonoBehaviour
    {
        [Required]
        public Data.SceneLayer[ ] m_layers;
        public Entities.DestructibleElement[ ] m_elements;
        [Required]
        public Data.MeshContainer m_meshContainer;
        /// <summary>
        /// InstantiateEntity parents each copy and keeps its world transform, so only an identity
        /// parent leaves each copy's local position equal to its XML position.
        /// </summary>
        [InfoBox("The parent transform must be in 0,0,0 ; 0,0,0 ; 1,1,1", InfoMessageType.Info)]
        [Required]
        public Transform m_parent;


        public string m_wordToSearch;
        public void Start()
        {
            for (int i = 0; i < m_layers.Length; i++)
            {
                for (int j = 0; j < m_layers[i].m_entities.Length; j++)
                {
                    if (m_layers[i].m_entities[j].m_renderMesh != null && !string.IsNullOrEmpty(m_layers[i].m_entities[j].m_renderMesh.m_meshFile))
                    {
                        if (m_layers[i].m_entities[j].m_renderMesh.m_meshFile.Contains("horizonte"))
                        {
                            Debug.Log(m_layers[i].m_entities[j].m_renderMesh.m_meshFile);
                        }
                        GameObject mesh = FindMesh(m_layers[i].m_entities[j].m_renderMesh.m_meshFile);
                        // Entities whose mesh file matches no prefab are skipped without a
                        // message.
                        if (mesh != null)
                        {
                            InstantiateEntity(mesh, m_layers[i].m_entities[j]);
                        }


                    }
                }
            }
            // This runs only after all copies are parented. SetParent keeps world transforms, so
            // if the parent were already mirrored, each child's local x would be negated and the
            // copy would stay unmirrored. Applied last, the x flip mirrors every placed copy at
            // once.
            m_parent.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
        }

        private void InstantiateEntity(GameObject mesh, VelberenEngine_Entity entity)
        {
            GameObject instance = Instantiate(mesh, entity.m_placementComponent.GetPosition(), entity.m_placementComponent.GetRotation());
            // The scale is set before parenting, while the copy has no parent, so it is the world
            // scale, and GetScale already returns a negative x.
            instance.transform.localScale = entity.m_placementComponent.GetScale();
            instance.transform.SetParent(m_parent);
            instance.name = entity.m_nameEditor.m_name;
        }

        /// <summary>
        /// Searches the container's prefabs in order and returns the first one that matches either
        /// form, or null if none does. For a prefab named barrel, both "barrel" and
        /// "mallas/barrel.mesh" match.
        /// </summary>
        public GameObject FindMesh(string name)
        {
            for (int i = 0; i < m_meshContainer.m_prefabs.Length; i++)
            {
                if (name == m_meshContainer.m_prefabs[i].name)
                {
                    return m_meshContainer.m_prefabs[i];
                }
                if (name == "mallas/" + m_meshContainer.m_prefabs[i].name + ".mesh")
                {
                    return m_meshContainer.m_prefabs[i];
                }

            }
            return null;
        }

        [Button("Search by word", ButtonSizes.Medium)]
        public void FindByString()
        {
            for (int i = 0; i < m_layers.Length; i++)
            {
                for (int j = 0; j < m_layers[i].m_entities.Length; j++)
                {
                    // A null m_wordToSearch makes Contains throw, and an empty one matches every
                    // mesh file.
                    if (m_layers[i].m_entities[j].m_renderMesh != null && m_layers[i].m_entities[j].m_renderMesh.m_meshFile != null
                        && m_layers[i].m_entities[j].m_renderMesh.m_meshFile.Contains(m_wordToSearch))
                    {
                        Debug.Log("He encontrado a: " + m_layers[i].m_entities[j].m_renderMesh.m_meshFile);
                    }
                }
            }
        }

        [Button("Asignar nombres a meshes", ButtonSizes.Medium)]
        public void AssignNames()
        {
            for (int i = 0; i < m_elements.Length; i++)
            {
                for (int j = 0; j < m_layers.Length; j++)
                {
                    // Layers are searched in order, and the first rename ends the search for this
                    // element, so each call renames an element at most once.
                    if (FindName(m_elements[i], m_layers[j]))
                        break;
                }
            }
        }

        private bool FindName(Entities.DestructibleElement element, Data.SceneLayer layer)
        {
            foreach(VelberenEngine_Entity proyectEntity in layer.m_entities)
            {
                if(proyectEntity.m_renderMesh != null)
                {
                    if (!string.IsNullOrEmpty(proyectEntity.m_renderMesh.m_meshFile))
                    {
                        if (element.gameObject.name.Equals(proyectEntity.m_renderMesh.m_meshFile))
                        {
                            // Each axis must differ by strictly less than 0.1. For example, an x
                            // of 1.05 against 1.0 passes, while 1.2 against 1.0 fails.
                            if (Math.Abs(proyectEntity.m_placementComponent.m_position.x - element.transform.localPosition.x) < 0.1f)
                            {
                                if (Math.Abs(proyectEntity.m_placementComponent.m_position.y - element.transform.localPosition.y) < 0.1f)
                                {
                                    if (Math.Abs(proyectEntity.m_placementComponent.m_position.z - element.transform.localPosition.z) < 0.1f)
                                    {
                                        Debug.Log("Se renombra elemento '" + element.name + "' a '" + proyectEntity.m_nameEditor.m_name + "'");
                                        element.gameObject.name = proyectEntity.m_nameEditor.m_name;
                                        return true;
                                    }
                                }
                            }
                        }
                    }

                }

            }
            return false;
        }
    }


}
