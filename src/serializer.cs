using System.IO;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;

/// <summary>
/// Writes and reads one object per file with BinaryFormatter.
/// </summary>
public class Serializer
{
    /// <summary>
    /// Returns null when the file is absent, unreadable or holds another type.
    /// </summary>
    public static T Load<T>(string filename) where T : class
    {
        if (File.Exists(filename)) // if the file exists
        {
            try
            {
                // Open the file we want to load
                using (Stream stream = File.OpenRead(filename))
                {
                    // Get a binary serializer object
                    BinaryFormatter deserializer = new BinaryFormatter();
                    // Only the type asked for is read back; any other type in the file fails the load
                    deserializer.Binder = new only_type<T>();
                    // Deserialize the data
                    return deserializer.Deserialize(stream) as T;
                }
            }
            catch (System.Exception e)
            {
                // Any failure is logged, and the load then returns null, just as for a missing
                // file.
                Debug.Log(e.Message);
            }
        }
        return null; // otherwise, we can't return anything
    }

    // Serialize the given data with the given name/path
    public static void Save<T>(string filename, T data) where T : class
    {
        //Open the file where we want to write the data
        using (Stream stream = File.OpenWrite(filename))
        {
            // Create an object that will serialize to binary
            BinaryFormatter serializer = new BinaryFormatter();
            // Serialize the data
            serializer.Serialize(stream, data);
        }
    }

    /// <summary>
    /// Rejects every serialized type except T.
    /// </summary>
    class only_type<T> : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            // Only the full type name is compared and the assembly name is ignored. A match always
            // binds to this T.
            if (typeName != typeof(T).FullName)
            {
                throw new SerializationException(typeName + " is not a " + typeof(T).Name);
            }
            return typeof(T);
        }
    }
}
