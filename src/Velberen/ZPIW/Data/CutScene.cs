/*
 * Builds a cutscene asset from raw data. Each raw step's action type picks a CutSceneTrack
 * subclass by reflection, the new track fills itself from its raw entry, and tracks are kept in
 * input order. The music name, loop flag and a 2D offset are read after the tracks.
 */
using System.Collections.Generic;
using UnityEngine;
using Velberen.ZPIW.Utils;
using System;
using System.Globalization;

namespace Velberen.ZPIW.Data
{
    public class CutScene : ScriptableObject
    {
        public string m_musica;
        public bool m_loop;
        public Vector2 m_offset;
        public List<CutSceneTrack> m_tracks;

        #region Public Methods

        public void SetData(CutSceneRawData data)
        {
            // Replaces any earlier list, so calling SetData again drops steps read before.
            m_tracks = new List<CutSceneTrack>();
            if (data.m_tracksRawData != null)
            {
                foreach (CutSceneTrackRawData trackData in data.m_tracksRawData)
                {
                    // An unknown action type logs a warning and that step is skipped, so later
                    // steps still load.
                    CutSceneTrack track = CreateTrack(trackData.m_tipoAccion);
                    if (track == null)
                    {
                        Debug.LogWarning("Cinematica '" + name + "': tipo de accion desconocido '" + trackData.m_tipoAccion + "'");
                        continue;
                    }
                    // Each track parses its own fields, starting with the shared m_delta in
                    // CutSceneTrack.SetData.
                    track.SetData(trackData);
                    m_tracks.Add(track);
                }
            }

            m_musica = data.m_musica;
            // Only "true" or "1" set looping; any other value leaves the previous one.
            if (data.m_loop == "true" || data.m_loop == "1")
                m_loop = true;
            m_offset = new Vector2();
            // The offset is read as "x y" split on whitespace; a missing value stays 0.
            if (data.m_offset != null)
            {
                // For example, "1.5  -2" gives (1.5, -2), since null separators split on any
                // whitespace and empty entries are dropped. A lone "3" gives (3, 0).
                string[] parts = data.m_offset.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length > 0)
                    Single.TryParse(parts[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_offset.x);
                if (parts.Length > 1)
                    Single.TryParse(parts[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_offset.y);
            }
        }
        #endregion

        /// <summary>
        /// The step class the action type names (e.g. "Mover"); "Sonido" and "CambiarMusica" name
        /// the *CutSceneTrack classes, since level event actions bear those names.
        /// </summary>
        private static CutSceneTrack CreateTrack(string tipoAccion)
        {
            // For example, "Mover" becomes "Velberen.ZPIW.Data.Mover". Type.GetType without an
            // assembly name searches the calling assembly.
            string typeName = typeof(CutSceneTrack).Namespace + "." + tipoAccion;
            Type type = Type.GetType(typeName);
            if (type == null || !type.IsSubclassOf(typeof(CutSceneTrack)))
            {
                // For example, "Sonido" fails the first lookup and resolves here to
                // SonidoCutSceneTrack.
                type = Type.GetType(typeName + "CutSceneTrack");
            }
            if (type == null || !type.IsSubclassOf(typeof(CutSceneTrack)))
            {
                return null;
            }
            // ScriptableObject instances are made through CreateInstance, not a constructor.
            CutSceneTrack track = (CutSceneTrack)CreateInstance(type);
            track.name = tipoAccion;
            return track;
        }
    }
}
