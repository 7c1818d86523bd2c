// Stands in for the maker's PiSoLib library: text kept AES-encrypted in memory.
using System;
using System.Security.Cryptography;
using System.Text;

namespace PiSoLib.Security {

    /// <summary>
    /// Holds its text encrypted with the key and IV given to SetKey, which must come first.
    /// </summary>
    [Serializable]
    public sealed class SecureString {
        private static byte[] key;
        private static byte[] iv;
        private byte[] data = new byte[0];

        public static SecureString Empty {
            get { return new SecureString(); }
        }

        public static void SetKey(byte[] key, byte[] iv) {
            SecureString.key = key;
            SecureString.iv = iv;
        }

        public string String {
            get { return data.Length == 0 ? string.Empty : Encoding.UTF8.GetString(Transform(data, false)); }
            set { data = Transform(Encoding.UTF8.GetBytes(value), true); }
        }

        public int Length {
            get { return String.Length; }
        }

        public static explicit operator string(SecureString value) {
            return value.String;
        }

        private static byte[] Transform(byte[] input, bool encrypt) {
            using (Aes aes = Aes.Create()) {
                aes.Key = key;
                aes.IV = iv;
                using (ICryptoTransform transform = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor()) {
                    return transform.TransformFinalBlock(input, 0, input.Length);
                }
            }
        }
    }
}
