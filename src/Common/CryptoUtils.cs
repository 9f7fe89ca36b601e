using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Lorvolin.RapidConfiguration.Common
{
    /// <summary>
    /// AES encryption of profile files and barcode data with a key derived from a password
    /// (PBKDF2), plus the string, hash and id helpers that the program shares.
    /// </summary>
    internal class CryptoUtils
    {
        /// <summary>
        /// Used when no password is given, so that such data is still encrypted.
        /// </summary>
        private const string DefaultPassword = "Lorvolin.RapidConfiguration";

        private const int FileSaltLength = 16;
        private const int BarcodeSaltLength = 8;
        private const int FileIterations = 10000;
        private const int BarcodeIterations = 1000;
        private const int KeyLength = 32;
        private const int IvLength = 16;
        private const int MacLength = 32;

        private const int IdLength = 8;
        private const int IdLengthMicro = 2;

        private readonly string password;

        /// <summary>
        /// A file's output carries a 16-byte salt and a MAC that makes a wrong password fail on
        /// Decrypt; barcode data, which must stay small, an 8-byte salt and no MAC.
        /// </summary>
        private readonly bool forFile;

        internal CryptoUtils(string password, bool forFile)
        {
            this.password = IsEmpty(password) ? DefaultPassword : password;
            this.forFile = forFile;
        }

        private int SaltLength => forFile ? FileSaltLength : BarcodeSaltLength;

        internal void Encrypt(string srcFile, string destFile)
        {
            using (var output = new FileStream(destFile, FileMode.Create, FileAccess.Write))
            {
                Encrypt(File.ReadAllBytes(srcFile), output);
            }
        }

        internal void Decrypt(string srcFile, string destFile)
        {
            File.WriteAllBytes(destFile, Decrypt(File.ReadAllBytes(srcFile)));
        }

        /// <summary>
        /// Writes salt, IV and the AES-CBC cipher text, then the MAC for a file.
        /// </summary>
        internal void Encrypt(byte[] data, Stream output)
        {
            byte[] salt = RandomBytes(SaltLength);
            byte[] iv = RandomBytes(IvLength);
            byte[] key, macKey;
            DeriveKeys(salt, out key, out macKey);
            byte[] cipher;
            using (var aes = Aes.Create())
            using (var encryptor = aes.CreateEncryptor(key, iv))
            {
                cipher = encryptor.TransformFinalBlock(data, 0, data.Length);
            }

            byte[] body = salt.Concat(iv).Concat(cipher).ToArray();
            output.Write(body, 0, body.Length);
            if (forFile)
            {
                byte[] mac = ComputeMac(macKey, body, body.Length);
                output.Write(mac, 0, mac.Length);
            }
        }

        /// <summary>
        /// Throws CryptographicException when the data was not encrypted with this password.
        /// </summary>
        private byte[] Decrypt(byte[] data)
        {
            int macLength = forFile ? MacLength : 0;
            int headerLength = SaltLength + IvLength;
            if (data.Length < headerLength + macLength)
            {
                throw new CryptographicException("The encrypted data is too short");
            }

            byte[] salt = data.Take(SaltLength).ToArray();
            byte[] iv = data.Skip(SaltLength).Take(IvLength).ToArray();
            byte[] key, macKey;
            DeriveKeys(salt, out key, out macKey);
            int bodyLength = data.Length - macLength;
            if (forFile && !ComputeMac(macKey, data, bodyLength).SequenceEqual(data.Skip(bodyLength)))
            {
                throw new CryptographicException("The password does not match the encrypted data");
            }

            using (var aes = Aes.Create())
            using (var decryptor = aes.CreateDecryptor(key, iv))
            {
                return decryptor.TransformFinalBlock(data, headerLength, bodyLength - headerLength);
            }
        }

        private void DeriveKeys(byte[] salt, out byte[] key, out byte[] macKey)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, salt, forFile ? FileIterations : BarcodeIterations))
            {
                key = pbkdf2.GetBytes(KeyLength);
                macKey = pbkdf2.GetBytes(KeyLength);
            }
        }

        private static byte[] ComputeMac(byte[] macKey, byte[] data, int length)
        {
            using (var hmac = new HMACSHA256(macKey))
            {
                return hmac.ComputeHash(data, 0, length);
            }
        }

        private static byte[] RandomBytes(int length)
        {
            byte[] bytes = new byte[length];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            return bytes;
        }

        internal static bool IsEmpty(string text)
        {
            return string.IsNullOrEmpty(text);
        }

        internal static bool EqualsIgnoreCase(string text1, string text2)
        {
            return string.Equals(text1, text2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// SHA-256 of the UTF-8 text, as lower-case hex.
        /// </summary>
        internal static string ComputeHash256(string text)
        {
            using (var sha = SHA256.Create())
            {
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// A random barcode id: 8 bytes, or 2 for the micro header.
        /// </summary>
        internal static byte[] GenerateId(bool micro)
        {
            return RandomBytes(micro ? IdLengthMicro : IdLength);
        }

        /// <summary>
        /// XORs buffer[start..end] with a key stream made from the id (SHA-256 of the id and a
        /// block counter), so a second call restores the bytes.
        /// </summary>
        internal static void EncryptDataById(byte[] buffer, int start, int end, byte[] id)
        {
            using (var sha = SHA256.Create())
            {
                byte[] block = null;
                for (int i = start; i <= end; i++)
                {
                    int offset = (i - start) % KeyLength;
                    if (offset == 0)
                    {
                        block = sha.ComputeHash(id.Concat(BitConverter.GetBytes((i - start) / KeyLength)).ToArray());
                    }
                    buffer[i] ^= block[offset];
                }
            }
        }

        /// <summary>
        /// Protects a setting for the current user (DPAPI).
        /// </summary>
        internal static byte[] EncryptPrivateData(string text)
        {
            return ProtectedData.Protect(Encoding.UTF8.GetBytes(text), null, DataProtectionScope.CurrentUser);
        }

        internal static string DecryptPrivateData(byte[] data)
        {
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(data, null, DataProtectionScope.CurrentUser));
        }
    }

    /// <summary>
    /// The string helpers of CryptoUtils as extension methods.
    /// </summary>
    internal static class StringExtensions
    {
        internal static bool IsEmpty(this string text)
        {
            return CryptoUtils.IsEmpty(text);
        }

        internal static bool EqualsIgnoreCase(this string text1, string text2)
        {
            return CryptoUtils.EqualsIgnoreCase(text1, text2);
        }
    }
}
