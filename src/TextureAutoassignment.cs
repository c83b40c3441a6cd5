/*
 * Assigns textures to model materials by name. For each model, textures whose names contain the
 * model name with "msh" replaced by "tex" are collected in m_textures order. The renderer's shared
 * materials are then sorted by the number after '#' in their names, and the j-th texture goes to
 * the j-th material. Materials beyond the texture count keep their current texture.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class TextureAutoassignment : MonoBehaviour {

    public List<GameObject> m_models;
    public List<Texture> m_textures;

    #region Buttons

    [Button("Assign textures to model materials", ButtonSizes.Small)]
    void Assign()
    {
        for(int i = 0; i < m_models.Count; i++)
        {
            // For example, model "rock_msh" looks for names containing "rock_tex", so "rock_tex_a"
            // and "rock_tex_b" both match, in list order.
            Texture[] allTextures = FindTexturesWithName(m_models[i].name.Replace("msh", "tex")).ToArray();
            // Setting mainTexture below changes the shared materials themselves, so every renderer
            // using them shows the new texture.
            Material[] materialsTemp = quicksort(m_models[i].GetComponent<Renderer>().sharedMaterials, 0, m_models[i].GetComponent<Renderer>().sharedMaterials.Length - 1);

            for (int j = 0; j < materialsTemp.Length; j++)
            {
                if (j < allTextures.Length)
                {
                    // For example, with materials "#1", "#2" and "#3" and two matching textures,
                    // #1 gets the first, #2 the second, and #3 is left as it is.
                    materialsTemp[j].mainTexture = allTextures[j];
                }

                if(m_models[i].name.Contains("1_1_arbol"))
                    Debug.Log(materialsTemp[j].name);
            }
        }
    }

    List<Texture> FindTexturesWithName(string str)
    {
        List<Texture> temp = new List<Texture>();

        int saveIndex = 0;
        foreach (Texture texture in m_textures)
        {
            if (texture.name.Contains(str))
            {
                temp.Add(texture);
            }

            saveIndex++;
        }

        return temp;
    }

    Material[] GetSortedList(Material[] materials)
    {
        List<Material> temp = new List<Material>();

        int biggest = int.MaxValue;

        for (int i = 0; i < materials.Length; i++)
        {
            int nombre = int.Parse(materials[i].name.Split('#')[1]);

            if (nombre < biggest)
            {
                biggest = nombre;
                temp.Insert(0, materials[i]);
            }
        }

        return temp.ToArray();
    }

    /// <summary>
    /// In-place quicksort over vector[primero..ultimo], keyed by the integer after the first '#' in
    /// each name, with the middle element's key as pivot. It needs at least one material, and every
    /// name must carry that number or int.Parse throws. For example, m#3, m#1, m#2 becomes m#1,
    /// m#2, m#3, and the same array is returned.
    /// </summary>
    Material[] quicksort(Material[] vector, int primero, int ultimo)
    {
        int i, j, central;

        central = (primero + ultimo) / 2;
        double pivote = int.Parse(vector[central].name.Split('#')[1]);
        i = primero;
        j = ultimo;
        do
        {
            while (int.Parse(vector[i].name.Split('#')[1]) < pivote)
                i = i + 1;

            while (int.Parse(vector[j].name.Split('#')[1]) > pivote)
                j = j - 1;

            // Swap when the scans have not crossed, then step both indices past the swapped pair
            // so equal keys cannot stall the loop.
            if (i <= j)
            {
                Material temp;
                temp = vector[i];
                vector[i] = vector[j];
                vector[j] = temp;
                i = i + 1;
                j = j - 1;
            }
        } while (i <= j);

        // Recurse into each side that still holds more than one element.
        if (primero < j)
            quicksort(vector, primero, j);

        if (i < ultimo)
            quicksort(vector, i, ultimo);

        return vector;
    }

    #endregion
}
