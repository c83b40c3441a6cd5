/*
 * Base of every cutscene step. Each subclass's SetData calls this first to read m_delta.
 */
using System.Globalization;
using UnityEngine;
using Velberen.ZPIW.Utils;

namespace Velberen.ZPIW.Data
{
    public abstract class CutSceneTrack : ScriptableObject
    {
        public float m_delta;

        #region Public Methods

        public virtual void SetData(CutSceneTrackRawData data)
        {
            // Parsed with the invariant culture; missing or unparsable text leaves 0.
            float.TryParse(data.m_delta, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_delta);
        }
        #endregion
    }
}
