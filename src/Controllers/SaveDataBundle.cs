/*
 * Holds a game's save string in a serializable bundle and converts it to bytes and back with
 * BinaryFormatter; the cloud save code commits and reads these bytes. Reading installs a binder
 * that accepts only this class's type name.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Assets.Scripts.Models;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    [Serializable]
    public class SaveDataBundle
    {
        public string  SaveString;
        public SaveDataBundle(string saveString)
        {
            SaveString = saveString;
        }

        public static SaveDataBundle FromByteArray(byte[] array)
        {
            // Null or empty input logs a warning and returns null. Any deserialization error also
            // returns null, so callers must handle null.
            if (array == null || array.Length == 0)
            {
                Debug.LogWarning("Serialization of zero sized array!");
                return null;
            }
            using (var stream = new MemoryStream(array))
            {
                try
                {
                    var binaryFormatter = new BinaryFormatter();
                    // The binder must be set before Deserialize. A stream that names another type
                    // makes BindToType throw, and the catch below turns that into null.
                    binaryFormatter.Binder = new SaveDataBundleBinder();
                    return (SaveDataBundle)binaryFormatter.Deserialize(stream);
                }
                catch(Exception exc)
                {
                    Debug.LogError("Error when reading stream: " + exc.Message);
                }
            }
            return null;
        }

        public static byte[] ToByteArray(SaveDataBundle bundle)
        {
            var binaryFormatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                binaryFormatter.Serialize(stream, bundle);
                return stream.ToArray();
            }
        }

        private sealed class SaveDataBundleBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Only the full type name is compared; assemblyName is ignored.
                if (typeName == typeof(SaveDataBundle).FullName)
                    return typeof(SaveDataBundle);
                throw new SerializationException("Unexpected type in save data: " + typeName);
            }
        }
    }
}
