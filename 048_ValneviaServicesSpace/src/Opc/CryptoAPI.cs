/*
 * Encrypts a string to Base64 text holding a fresh random IV followed by the AES cipher text, and
 * decrypts it back. The 256-bit key comes from the password through PBKDF2 with a fixed salt, so a
 * password gives the same key on every call and only the IV changes.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Valnevia.Services.Space.Opc
{
    /// <summary>
    /// Encrypts protected property values with a password: AES with a key derived from the password,
    /// stored as Base64 of the random IV followed by the cipher text.
    /// </summary>
    public static class CryptoAPI
    {
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("Valnevia.OpcProperty");

        public static string Encrypt(string value, string password)
        {
            using var aes = CreateAes(password);
            aes.GenerateIV();
            using var stream = new MemoryStream();
            stream.Write(aes.IV);
            // Disposing the CryptoStream writes the final padded block before ToArray reads the
            // buffer; ToArray still works after the MemoryStream is closed.
            using (var crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                crypto.Write(Encoding.UTF8.GetBytes(value));
            return Convert.ToBase64String(stream.ToArray());
        }

        public static string Decrypt(string value, string password)
        {
            var data = Convert.FromBase64String(value);
            using var aes = CreateAes(password);
            // The first BlockSize/8 bytes (16 for AES) are the IV that Encrypt wrote. A 5-byte
            // value gives 32 bytes here, and the cipher text is read from offset 16 for 16 bytes.
            aes.IV = data.AsSpan(0, aes.BlockSize / 8).ToArray();
            var length = aes.BlockSize / 8;
            return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, length, data.Length - length));
        }

        private static Aes CreateAes(string password)
        {
            var aes = Aes.Create();
            aes.Key = Rfc2898DeriveBytes.Pbkdf2(password, Salt, 10000, HashAlgorithmName.SHA256, 32);
            return aes;
        }
    }
}
