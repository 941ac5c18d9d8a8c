// Stand-in for Save Game Free's encoders (BayatGames.SaveGameFree.Encoders): the simple encoder XORs the text with the password and writes it as Base64.
using System;
using System.Text;

namespace BayatGames.SaveGameFree.Encoders
{
    public interface ISaveGameEncoder
    {
        string Encode(string input, string password);
        string Decode(string input, string password);
    }

    public class SaveGameSimpleEncoder : ISaveGameEncoder
    {
        public string Encode(string input, string password) { return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(input), password)); }
        public string Decode(string input, string password) { return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(input), password)); }

        static byte[] Xor(byte[] data, string password)
        {
            byte[] key = Encoding.UTF8.GetBytes(string.IsNullOrEmpty(password) ? " " : password);
            for (int i = 0; i < data.Length; i++) data[i] ^= key[i % key.Length];
            return data;
        }
    }
}
