/*
 * Static helpers that turn an object into a byte array and back with BinaryFormatter over an
 * in-memory stream, and that build a file path under Unity's persistent data folder, creating the
 * folder when it is absent.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace PelvaNix
{
    public static class ExtensionUtils
    {

        public static byte[] SerializeObjectToBytes<T>(T obj)
        {
            BinaryFormatter bf = new BinaryFormatter();
            using (var ms = new MemoryStream())
            {
                bf.Serialize(ms, obj);
                return ms.ToArray();
            }
        }

        public static T DeserializeObjectToBytes<T>(byte[] dataToDeserialize)
        {
            BinaryFormatter bf = new BinaryFormatter();
            using (var memoryStream = new MemoryStream())
            {
                memoryStream.Write(dataToDeserialize, 0, dataToDeserialize.Length);
                // Writing leaves the position at the end of the stream; seeking back to 0 lets
                // Deserialize read from the first byte.
                memoryStream.Seek(0, SeekOrigin.Begin);
                return (T)bf.Deserialize(memoryStream);
            }
        }
        
        public static string GetDataPath(string fileFolder, string fileName, string extension)
        {
            string path = Path.Combine(UnityEngine.Application.persistentDataPath, fileFolder);

            if (!Directory.Exists(path))
            {
                UnityEngine.Debug.Log("<color=#8270FF>No se encuentra el directorio de datos binarios; Se creará en </color>" + path);
                Directory.CreateDirectory(path);
                path = Path.Combine(path, fileName + extension);
            }
            else
            {
                // The name plus extension is used as a search pattern; the first match is
                // returned, and with no match the path where the file would sit is built instead.
                string[] files = Directory.GetFiles(path, fileName + extension);
                if (files.Length > 0)
                {
                    path = files[0];
                }
                else
                {
                    UnityEngine.Debug.LogWarning("No se encuentra ningun archivo '" + fileName + extension + "' en " + path);
                    path = Path.Combine(path, fileName + extension);
                }
            }

            return path;
        }
    }
}
