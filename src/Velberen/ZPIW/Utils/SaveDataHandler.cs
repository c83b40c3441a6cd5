/*
 * Static save helper with string load and save calls keyed by filename. As written, LoadString and
 * SaveString always return false and touch no storage, and Initialize and Finalize do nothing.
 */
using UnityEngine;

namespace Velberen.ZPIW.Utils
{
    public class SaveDataHandler
    {
        private static readonly string _mountName;
        const int journalSaveDataSize = 16384;

        /// <summary>
        /// The private constructor blocks instances; every member is used statically.
        /// </summary>
        private SaveDataHandler() { }

        static SaveDataHandler()
        {
            _mountName = "zpiw";
        }

        public static void Initialize()
        {
        }

        public static void Finalize()
        {
        }
        public static bool LoadString(ref string saveData, string filename)
        {
            // The ref argument is left unchanged, and callers in PersistentDataManager return
            // early when the result is false.
            return false;
        }

        public static bool SaveString(string saveData, string filename)
        {
            bool result = DoSave(saveData, filename);
            return result;
        }

        private static bool DoSave(string saveData, string filename)
        {
            return false;
        }
    }
}
