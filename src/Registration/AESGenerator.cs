/*
 * Turns byte data into AES ciphertext and back, and maps ciphertext to text made of bytes from a
 * fixed 64-entry table. The constructor derives the AES key and IV from the caller's key plus the
 * subject of the signing certificate of the running executable, when one can be read. Prepare runs
 * Encrypt and then Uncompress, spreading each 6 bits of ciphertext into one table byte, and
 * Resolve runs Compress and then Decrypt to reverse it. Compress and Uncompress rest on
 * CompressBytes and UncompressBytes, which pack and unpack 6-bit values in BitConverter byte
 * order, and on RemoveTrailingNulls.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using PiSoLib.Security;

#pragma warning disable
namespace DynDNSService.Library.Registration
{
    #region Generator

    sealed class AESGenerator
    : IDisposable
    {
        private bool disposed = false;

        // Initialize the algorithm instance.
        private AesCryptoServiceProvider AESAlgorithm = new AesCryptoServiceProvider();

#pragma warning disable
        /// <summary>
        /// Sixty-four entries, so every index fits in 6 bits; Compress turns a table byte into its
        /// index and Uncompress turns an index back into the byte. No entry is zero, which Trim
        /// relies on.
        /// </summary>
        private readonly byte[] LicenseLetters = new byte[]
		{
			48,49,50,51,52,53,54,55,
			56,57,65,66,67,68,69,70,
			71,72,73,74,75,76,77,78,
			79,80,81,82,83,84,85,86,
			87,88,89,90,97,98,99,100,
			101,102,103,104,105,106,107,108,
			109,110,111,112,113,114,115,116,
			117,118,119,120,121,122,45,36
		};
#pragma warning restore

        //---------------------------------------------------------------------
        public AESGenerator(byte[] key)
        {
            string location = null;
            // Stays empty unless a signer subject is read, so for an unsigned file the key is the
            // caller's bytes alone.
            string cn = String.Empty;
            // Any exception reaching the outer catch is swallowed, leaving the algorithm with
            // whatever key, mode and padding it already had.
            try
            {
                Assembly exeAssembly = Assembly.GetEntryAssembly();
                if (exeAssembly == null)
                    exeAssembly = Assembly.GetExecutingAssembly();
                
                if (exeAssembly != null)
                    location = exeAssembly.Location;
                // A file without a readable signature throws CryptographicException, which is
                // swallowed so cn stays empty; other exceptions go to the outer catch and skip the
                // key and mode setup.
                try
                {
                    X509Certificate2 cert = new X509Certificate2(X509Certificate.CreateFromSignedFile(location));
                    cn = cert.Subject;
                }
                catch (CryptographicException) { }

                // Appending the subject ties the derived key to the signer, so the same caller key
                // gives a different AES key under another signature.
                key = Combine(key, Encoding.UTF8.GetBytes(cn));

                // Generate and set the key.
                CreateKey(Compress(key));

                // Set the algorithm mode and padding for the TransformFinalBlock method.
                AESAlgorithm.Mode = CipherMode.ECB;
                AESAlgorithm.Padding = PaddingMode.PKCS7;
            }
            catch (Exception) { }
        }

        // Implement IDisposable.
        //---------------------------------------------------------------------
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // prepare encryption string
        //---------------------------------------------------------------------
        public SecureString Prepare(SecureString clearKey)
        {
            SecureString encryptedKey = new SecureString();
            // The text becomes UTF-8 bytes, the byte Prepare turns them into table bytes, and
            // those are decoded back to text for the new SecureString.
            encryptedKey.String = Encoding.UTF8.GetString(Prepare(Encoding.UTF8.GetBytes((string)clearKey)));
            return encryptedKey;
        }

        // prepare encryption bytes
        //---------------------------------------------------------------------
        public byte[] Prepare(byte[] clearKey)
        {
            // The ciphertext is read as a packed 6-bit stream and each index is mapped to a table
            // byte. Example: 16 ciphertext bytes are 128 bits, giving up to 22 table bytes.
            byte[] encryptedKey = Encrypt(clearKey);
            return Uncompress(encryptedKey);
        }

        // resolve decryption string
        //---------------------------------------------------------------------
        public SecureString Resolve(SecureString encryptedKey)
        {
            SecureString clearKey = new SecureString();
            // Mirrors the string Prepare; the decrypted bytes are read as UTF-8.
            clearKey.String = Encoding.UTF8.GetString(Resolve(Encoding.UTF8.GetBytes((string)encryptedKey)));
            return clearKey;
        }

        // resolve decryption bytes
        //---------------------------------------------------------------------
        public byte[] Resolve(byte[] encryptedKey)
        {
            byte[] compressedKey = Compress(encryptedKey);
            return Decrypt(compressedKey);
        }

        // prepare encryption bytes
        //---------------------------------------------------------------------
        public byte[] Encrypt
        (
            byte[] DataToEncrypt
        )
        {
            // Empty input comes back as is, with no padding block, and Decrypt does the same, so
            // empty data round-trips.
            if (DataToEncrypt.Length == 0)
                return DataToEncrypt;

            // A new encryptor per call; with PKCS7 the length rounds up to the next multiple of
            // 16, adding a full block when it already is one. Example: 5 bytes give 16, and 16
            // give 32.
            byte[] encryptedString = AESAlgorithm.CreateEncryptor().TransformFinalBlock(DataToEncrypt, 0, DataToEncrypt.Length);
            return encryptedString; 
        }

        // resolve decryption bytes
        //---------------------------------------------------------------------
        public byte[] Decrypt
        (
            byte[] DataToDecrypt
        )
        {
            if (DataToDecrypt.Length == 0)
                return DataToDecrypt;

            byte[] decryptedBytes = new byte[0];
            ICryptoTransform decrypter = AESAlgorithm.CreateDecryptor();
            try
            {
                decryptedBytes = decrypter.TransformFinalBlock(DataToDecrypt, 0, DataToDecrypt.Length);
            }
            catch (CryptographicException)
            {
                // Compress drops trailing zero bytes from the packed stream, so ciphertext ending
                // in a zero byte comes back one byte short; appending a zero byte covers that
                // case, and a second failure is rethrown.
                Array.Resize(ref DataToDecrypt, DataToDecrypt.Length + 1);
                try
                {
                    decryptedBytes = decrypter.TransformFinalBlock(DataToDecrypt, 0, DataToDecrypt.Length);
                }
                catch (CryptographicException ce)
                {
                    throw;
                }
            }
            return decryptedBytes;
        }

        //---------------------------------------------------------------------
        public byte[] Compress
        (
            byte[] DataToCompress
        )
        {
            if (DataToCompress.Length == 0)
                return DataToCompress;

            // Works on a clone, so the caller's array keeps its table bytes.
            byte[] new_DataToCompress = (byte[])DataToCompress.Clone();
            for (int i = 0; i < new_DataToCompress.Length; i++)
            {
                // Each table byte becomes its index 0..63; a byte not in the table gets IndexOf's
                // -1, which the cast stores as 255.
                new_DataToCompress[i] = (byte)Array.IndexOf(LicenseLetters, new_DataToCompress[i]);
            }
            new_DataToCompress = CompressBytes(new_DataToCompress, 6);
            return new_DataToCompress;
        }

        //---------------------------------------------------------------------
        public byte[] Uncompress
        (
          byte[] DataToUncompress
        )
        {
            if (DataToUncompress.Length == 0)
                return DataToUncompress;

            byte[] new_DataToUncompress = UncompressBytes(DataToUncompress, 6);

            for (int i = 0; i < new_DataToUncompress.Length; i++)
            {
                // The 6-bit mask in UncompressBytes keeps each index at 63 or less, so this lookup
                // stays in range.
                new_DataToUncompress[i] = (byte)LicenseLetters[new_DataToUncompress[i]];
            }
            return new_DataToUncompress;
        }

        //---------------------------------------------------------------------
        public SecureString Trim(SecureString encryptedKey)
        {
            byte[] encryptedBytes = Encoding.UTF8.GetBytes((string)encryptedKey);
            List<byte> bytes = new List<byte>();
            bool start = false;
            bool end = false;

            // Keeps only the first unbroken run of table bytes. Non-table bytes before it are
            // skipped, the first one after it sets end, and later bytes are ignored. Example: with
            // bytes 0 and 3 outside the table and bytes 1, 2 and 4 inside, the result holds bytes
            // 1 and 2.
            for (int i = 0; i < encryptedBytes.Length; i++)
            {
                // Array.Find gives 0 for a byte not in the table, and since no entry is zero, 0
                // marks a non-table byte.
                byte found = Array.Find(LicenseLetters, x => x.Equals(encryptedBytes[i]));
                if (found != (byte)0 && !start)
                {
                    bytes.Add(found);
                    start = true;
                }
                else if (found == (byte)0 && start & !end)
                {
                    end = true;
                }
                else if (found != (byte)0 && start & !end)
                {
                    bytes.Add(found);
                }
            }

            byte[] b = bytes.ToArray();
            return new SecureString { String = Encoding.UTF8.GetString(b) };
        }

        /// <summary>
        /// Calls Clear on the algorithm only when reached from Dispose(), and the flag makes later
        /// calls do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // If disposing equals true, dispose all managed and unmanaged resources.
                if (disposing)
                {
                    // Clear the property value.
                    if (AESAlgorithm != null)
                    {
                        AESAlgorithm.Clear();
                    }
                }
                disposed = true;
            }
        }

        //---------------------------------------------------------------------
        static byte[] CompressBytes
        (
            byte[] input,
            byte bitmax
        )
        {
            // Six bits per value, plus two spare bytes so the 16-bit read and write stay inside
            // the buffer. Example: 2 values need 12 bits, so the buffer is 12/8+2 = 3 bytes.
            int tempsize = input.Length * bitmax;
            byte[] temp = new byte[(tempsize/8)+ 2];
            // i is the bit position of each value; the bound lets i reach input.Length*6, and the
            // inchar check skips that extra step.
            for (int i = 0; i < tempsize + bitmax; i += bitmax)
            {
                int inchar = (byte)(i / bitmax);

                if (inchar < input.Length)
                {
                    byte maska = input[inchar];
                    // Zero values are skipped because the buffer already holds zero bits there.
                    if (maska > 0)
                    {
                        int tempit = (byte)(i / 8);
                        int bitoffset = (byte)(i % 8);
                        // At a bit offset of up to 7, a value can spill into the next byte, so it
                        // is shifted into a 16-bit word.
                        short tempin = (short)(maska << bitoffset);
                        short dd;
                        byte[] trait;
                        if (tempit < temp.Length - 1)
                        {
                            // ORs into the two bytes at tempit. Example on a little-endian
                            // machine, with values 5 and 7: i=0 ORs 5 into byte 0; i=6 gives
                            // tempin 7<<6 = 0x1C0, so byte 0 becomes 197 and byte 1 becomes 1.
                            dd = (short)(BitConverter.ToInt16(temp, tempit) | tempin);
                            trait = BitConverter.GetBytes(dd);
                            temp[tempit] = trait[0];
                            temp[tempit + 1] = trait[1];
                        }
                        else
                        {
                            // At the last byte only one byte can be written, so only the low 8
                            // bits of tempin are kept.
                            dd = temp[tempit];
                            dd |= tempin;
                            temp[tempit] = (byte)dd;
                        }
                    }
                }
            }
            // Trailing zero bytes are cut, so the example above returns [197, 1].
            return RemoveTrailingNulls(temp);
        }

        //---------------------------------------------------------------------
        static byte[] UncompressBytes
        (
            byte[] input,
            byte bitmax
        )
        {
            int inchar;
            byte bitoffset;
            short tempin = 0;
            short flag;
            short maska;
            int valuesize = input.Length * 8;
            byte[] value = new byte[(valuesize / bitmax)+2];

            for (int i = 0; i < valuesize + bitmax; i += bitmax)
            {
                inchar = (byte)(i / 8);
                if (inchar < input.Length)
                {
                    // The last byte has no neighbour, so it is read alone instead of as a 16-bit
                    // word.
                    if (inchar == input.Length - 1)
                    {
                        tempin = input[inchar];
                    }
                    else
                    {
                        tempin = BitConverter.ToInt16(input, inchar);
                    }
                    bitoffset = (byte)(i % 8);
                    flag = GetMask(bitoffset, bitmax);
                    // Masks the 6 bits that start at bitoffset and shifts them down. Example with
                    // [197, 1]: i=0 reads 0x01C5 with mask 0x003F and gives 5; i=6 uses mask
                    // 0x0FC0 and gives 7; i=12 reads byte 1 alone with mask 0x03F0 and gives 0,
                    // which is not stored.
                    maska = (byte)((tempin & flag) >> bitoffset);
                    int outintcar = (byte)(i / bitmax);
                    if (outintcar < value.Length && maska > 0)
                    {
                        value[outintcar] = (byte)maska;
                    }
                }
            }
            // Trims trailing zero values, so [5, 7, 0, 0] becomes [5, 7].
            return RemoveTrailingNulls(value);
        }

        //---------------------------------------------------------------------
        static byte[] RemoveTrailingNulls
        (
            byte[] input
        )
        {
            // first find the end from the back
            int inpos = input.Length - 1;
            // Needs at least one nonzero byte; with none, inpos falls below zero and the array
            // access throws IndexOutOfRangeException.
            while (input[inpos] == 0)
            {
                inpos--;
            }

            byte[] output = new byte[inpos + 1];
            Array.Copy(input, output, inpos + 1);
            return output;
        }

        //---------------------------------------------------------------------
        static short GetMask
        (
            byte offset,
            byte max
        )
        {
            short mask = 0;
            short value = 1;

            // Sets bits offset through offset+max-1 of a 16-bit mask. Example: offset 6 and max 6
            // give 0x0FC0.
            for (int i = 0; i < 16; i++)
            {
                if (i >= offset && i < offset + max)
                {
                    mask |= value;
                }
                value <<= 1;
            }
            return mask;
        }

        //---------------------------------------------------------------------
        private byte[] CreateKey
        (
            byte[] key
        )
        {
            // Needs 24 key bytes and 16 IV bytes, and shorter input sets neither. At 6 bits per
            // value, 40 packed bytes need at least 53 combined input bytes, because 53 × 6 = 318
            // bits rounds up to 40 bytes.
            if (key.Length >= 40)
            {
                byte[] clearKey = new byte[24];
                Array.Copy(key, clearKey, clearKey.Length);
                // Twenty-four bytes give a 192-bit AES key.
                AESAlgorithm.Key = clearKey;
                byte[] iv = new byte[16];
                // The IV is taken from bytes 24 to 39, and any bytes after those are not used.
                Array.Copy(key, clearKey.Length, iv, 0, iv.Length);
                AESAlgorithm.IV = iv;
            }
            return key;
        }

        //---------------------------------------------------------------------
        private static byte[] Combine
        (
            byte[] first,
            byte[] second
        )
        {
            byte[] ret = new byte[first.Length + second.Length];
            Buffer.BlockCopy(first, 0, ret, 0, first.Length);
            Buffer.BlockCopy(second, 0, ret, first.Length, second.Length);
            return ret;
        }
    }
    #endregion
}
