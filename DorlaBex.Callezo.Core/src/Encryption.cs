/*
 * Encrypts a string as UTF-16 bytes with DES, using the key and IV held in static fields, and
 * returns Base64 text; DecryptUsingDES reverses those steps, and both reject null or empty input
 * through ErrorGenerator.NullOrEmpty.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DorlaBex.Callezo.Core
{
    /// <summary>
    /// Encrypts and decrypts objects.
    /// </summary>
    public static class Encryption
    {
        private const string KEY = "CHANGEME";
        private const string IV = "CHANGEIV";

        private static byte[] key = Encoding.ASCII.GetBytes(KEY);
        private static byte[] iv = Encoding.ASCII.GetBytes(IV);

        /// <summary>
        ///  Encrypts any object into a string
        /// </summary>
        /// <param name="input">Object to be encrypted.</param>
        /// <returns>The encrpted input</returns>
        public static string EncryptUsingDES(string input)
        {
            var error = ErrorGenerator.NullOrEmpty(input, "input");
            if (error != null)
            {
                throw error;
            }

            // Each character becomes two UTF-16 bytes. For example, "ab" gives 4 bytes, which DES
            // pads to one 8-byte block, so the Base64 result is 12 characters.
            var buffer = new UnicodeEncoding().GetBytes(input);
            var aes = DES.Create();
            var stream = new MemoryStream();
            var cryptoStream = new CryptoStream(stream, aes.CreateEncryptor(key, iv), CryptoStreamMode.Write);
            cryptoStream.Write(buffer, 0, buffer.Length);
            // Closing the CryptoStream writes the final padded block, so the memory stream must be
            // read only after this call.
            cryptoStream.Close();
            var result = Convert.ToBase64String(stream.ToArray());
            stream.Close();
            return result;
        }

        /// <summary>
        /// Decrypts an encrypted object from a string.
        /// </summary>
        /// <param name="input">The encrypted input.</param>
        /// <returns>Decrypted input</returns>
        public static string DecryptUsingDES(string input)
        {
            var error = ErrorGenerator.NullOrEmpty(input, "input");
            if (error != null)
            {
                throw error;
            }

            var buffer = Convert.FromBase64String(input);
            // The plaintext is never longer than the ciphertext once padding is removed, so this
            // buffer is always large enough.
            var outputBuffer = new byte[buffer.Length];
            var aes = DES.Create();
            using (var stream = new MemoryStream(buffer))
            {
                using (var cryptoStream = new CryptoStream(stream, aes.CreateDecryptor(key, iv), CryptoStreamMode.Read))
                {
                    int total = 0;
                    int read;
                    // Read may return fewer bytes than asked for, so the loop keeps reading until
                    // it returns 0.
                    while ((read = cryptoStream.Read(outputBuffer, total, buffer.Length - total)) > 0)
                    {
                        total += read;
                    }
                    string output = Encoding.Unicode.GetString(outputBuffer, 0, total);
                    return output.TrimEnd('\0');
                }
            }
        }
    }
}
