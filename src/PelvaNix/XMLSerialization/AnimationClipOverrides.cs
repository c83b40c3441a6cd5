/*
 * A list of clip pairs with the same shape that Unity's AnimatorOverrideController.GetOverrides
 * fills, plus a lookup by the key clip's name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PelvaNix.XMLSerialization
{
    public class AnimationClipOverrides : List<KeyValuePair<AnimationClip, AnimationClip>>
    {
        public AnimationClipOverrides(int capacity) : base(capacity) { }
        public AnimationClip this[string name]
        {
            // With no match, Find returns a default pair, so the getter yields null.
            get { return Find(x => x.Key.name.Equals(name)).Value; }
            set
            {
                // A setter with no match does nothing; a matching entry keeps its key clip.
                int index = FindIndex(x => x.Key.name.Equals(name));
                if (index != -1)
                {
                    this[index] = new KeyValuePair<AnimationClip,AnimationClip>(this[index].Key, value);
                }
            }
        }
    }
}
