using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace Music.AvaBeats
{
    public class ObjectSerialization
    {
        public static string ObjectToString(object obj)
        {
            using var memStream = new MemoryStream();

            var binarySerializer = new BinaryFormatter();

            binarySerializer.Serialize(memStream, obj);

            var serilizedObjBytes = memStream.ToArray();

            return Convert.ToBase64String(serilizedObjBytes);
        }

        public static object StringToObject(string base64String)
        {
            var bytes = Convert.FromBase64String(base64String);

            using (MemoryStream memStream = new MemoryStream(bytes, 0, bytes.Length))
            {
                // Write the serialized data to the MemoryStream
                memStream.Write(bytes, 0, bytes.Length);
                // Set the current position of the MemoryStream to origin
                memStream.Seek(0, SeekOrigin.Begin);
                // Deserialize the object data from the memory stream.

                var binaryFormatter = new BinaryFormatter();

                return binaryFormatter.Deserialize(memStream);
            }
        }
    }
}
