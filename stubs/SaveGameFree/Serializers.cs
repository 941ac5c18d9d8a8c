// Stand-in for Save Game Free's serializers (BayatGames.SaveGameFree.Serializers): JSON hands on to Newtonsoft.Json, binary writes that JSON through a BinaryWriter, XML uses System.Xml's XmlSerializer.
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace BayatGames.SaveGameFree.Serializers
{
    public interface ISaveGameSerializer
    {
        void Serialize<T>(T obj, Stream stream, Encoding encoding);
        T Deserialize<T>(Stream stream, Encoding encoding);
    }

    public class SaveGameJsonSerializer : ISaveGameSerializer
    {
        // Loaded lists replace the ones a constructor made, rather than being appended to them.
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

        public void Serialize<T>(T obj, Stream stream, Encoding encoding)
        {
            using (var writer = new StreamWriter(stream, encoding, 1024, true)) writer.Write(JsonConvert.SerializeObject(obj, SaveGameJsonSerializer.Settings));
        }

        public T Deserialize<T>(Stream stream, Encoding encoding)
        {
            using (var reader = new StreamReader(stream, encoding, false, 1024, true)) return JsonConvert.DeserializeObject<T>(reader.ReadToEnd(), SaveGameJsonSerializer.Settings);
        }
    }

    public class SaveGameBinarySerializer : ISaveGameSerializer
    {
        public void Serialize<T>(T obj, Stream stream, Encoding encoding)
        {
            // The JSON text is written as one length-prefixed BinaryWriter string, while the
            // library's binary serializer uses BinaryFormatter, so their files do not read each
            // other.
            using (var writer = new BinaryWriter(stream, encoding, true)) writer.Write(JsonConvert.SerializeObject(obj, SaveGameJsonSerializer.Settings));
        }

        public T Deserialize<T>(Stream stream, Encoding encoding)
        {
            using (var reader = new BinaryReader(stream, encoding, true)) return JsonConvert.DeserializeObject<T>(reader.ReadString(), SaveGameJsonSerializer.Settings);
        }
    }

    public class SaveGameXmlSerializer : ISaveGameSerializer
    {
        public void Serialize<T>(T obj, Stream stream, Encoding encoding)
        {
            using (var writer = new StreamWriter(stream, encoding, 1024, true)) new XmlSerializer(typeof(T)).Serialize(writer, obj);
        }

        public T Deserialize<T>(Stream stream, Encoding encoding)
        {
            using (var reader = new StreamReader(stream, encoding, false, 1024, true)) return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
    }
}
