/*
 * Holds an inspector-filled array of animation clips and looks one up by name. When the exact name
 * fails, it retries with progressively altered names. It returns null if none of the attempts
 * matches.
 */
using System.Linq;

using UnityEngine;

namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(menuName = "Containers/Animations")]
    public class AnimationClipsContainer : ScriptableObject
    {
        public AnimationClip[] m_animations;

        /// <summary>
        /// Tries up to three names in order, each time returning the first clip in array order
        /// whose name is equal. The first try uses the name as given. The second drops its first
        /// four characters. The third also swaps a "00" or "02" for "01". For example,
        /// "abcdWalk_02" becomes "Walk_02" and then "Walk_01". A null or empty name logs and
        /// returns null before any search.
        /// </summary>
        public AnimationClip Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                Debug.Log("Quiero buscar un nombre vacio o null");
                return null;
            }

            Debug.Log("Voy a buscar a "+name);
            foreach (AnimationClip a in m_animations.Where(a => a.name == name))
            {
                Debug.Log("---Exito---");
                return a as AnimationClip;
            }
            // The parameter is overwritten here and again below, so the warning at the end shows
            // the last name tried, not the one passed in.
            name = name.Remove(0, 4);
            foreach (AnimationClip a in m_animations.Where(a => a.name == name))
            {
                Debug.Log("---Exito---");
                return a as AnimationClip;
            }

            // Only one substitution runs, and "00" takes precedence. Replace changes every
            // occurrence, so "a00b00" becomes "a01b01".
            if (name.Contains("00"))
            {
                name = name.Replace("00", "01");
            }
            else if (name.Contains("02"))
            {
                name = name.Replace("02", "01");
            }

            foreach (AnimationClip a in m_animations.Where(a => a.name == name))
            {
                Debug.Log("---Exito---");
                return a as AnimationClip;
            }

            Debug.LogWarning($"No se ha podido encontrar animacion '{name}'");
            return null;
        }
    }
}
