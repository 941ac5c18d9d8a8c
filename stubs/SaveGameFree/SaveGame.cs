// Stand-in for Save Game Free (BayatGames.SaveGameFree): Save and Load of an object as a file under Application.persistentDataPath (or dataPath), through the chosen serializer and, when encode is set, encoder.
using System.IO;
using System.Text;
using BayatGames.SaveGameFree.Encoders;
using BayatGames.SaveGameFree.Serializers;
using UnityEngine;

namespace BayatGames.SaveGameFree
{
    public enum SaveGamePath { PersistentDataPath, DataPath }

    public static class SaveGame
    {
        public static string EncodePassword { get; set; } = "h@e#ll$o%^";
        public static ISaveGameSerializer Serializer { get; set; } = new SaveGameJsonSerializer();
        public static ISaveGameEncoder Encoder { get; set; } = new SaveGameSimpleEncoder();
        public static Encoding DefaultEncoding { get; set; } = Encoding.UTF8;

        public static void Save<T>(string identifier, T obj, bool encode, string password, ISaveGameSerializer serializer,
            ISaveGameEncoder encoder, Encoding encoding, SaveGamePath path)
        {
            string file = FilePath(identifier, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var stream = new MemoryStream())
            {
                (serializer ?? Serializer).Serialize(obj, stream, encoding ?? DefaultEncoding);
                byte[] bytes = stream.ToArray();
                if (encode) bytes = (encoding ?? DefaultEncoding).GetBytes((encoder ?? Encoder).Encode((encoding ?? DefaultEncoding).GetString(bytes), password));
                // The data always goes to a file, and no OnSaved event is raised; the library
                // raises that event and uses PlayerPrefs where file access is unsupported.
                File.WriteAllBytes(file, bytes);
            }
        }

        public static T Load<T>(string identifier, T defaultValue, bool encode, string password, ISaveGameSerializer serializer,
            ISaveGameEncoder encoder, Encoding encoding, SaveGamePath path)
        {
            string file = FilePath(identifier, path);
            if (!File.Exists(file)) return defaultValue;
            byte[] bytes = File.ReadAllBytes(file);
            if (encode) bytes = (encoding ?? DefaultEncoding).GetBytes((encoder ?? Encoder).Decode((encoding ?? DefaultEncoding).GetString(bytes), password));
            using (var stream = new MemoryStream(bytes))
            {
                T result = (serializer ?? Serializer).Deserialize<T>(stream, encoding ?? DefaultEncoding);
                return result == null ? defaultValue : result;
            }
        }

        static string FilePath(string identifier, SaveGamePath path)
        {
            if (Path.IsPathRooted(identifier)) return identifier;
            return Path.Combine(path == SaveGamePath.DataPath ? Application.dataPath : Application.persistentDataPath, identifier);
        }
    }
}

namespace BayatGames.SaveGameFree.Examples
{
    internal static class NamespaceMarker { }
}
