/*
 * Computes MD5 and SHA-512 digests as uppercase hex strings without separators. The stream
 * overloads hash the whole stream from its start and then restore the old position, so callers can
 * keep reading or writing where they were. This needs a seekable stream.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DataSystemWebConnector.Helper
{
    public static class Hash
    {
        public static string ComputeMd5Hash(Stream content)
        {
            long initialPosition = content.Position;
            content.Seek(0, SeekOrigin.Begin);
            var md5 = new MD5CryptoServiceProvider();
            // BitConverter gives pairs like "0A-FF"; removing the dashes leaves 32 hex characters
            // for the 16-byte MD5 digest.
            string hash = BitConverter.ToString(md5.ComputeHash(content)).Replace("-", "");
            content.Seek(initialPosition, SeekOrigin.Begin);
            return hash;
        }

        public static string ComputeMd5Hash(string content)
        {
            var md5 = new MD5CryptoServiceProvider();
            // The text is turned into bytes with Encoding.Default before hashing, so the digest
            // depends on that encoding.
            return BitConverter.ToString(md5.ComputeHash(Encoding.Default.GetBytes(content))).Replace("-", "");
        }

        /// <summary>
        /// Same as ComputeMd5Hash for a stream, with SHA-512: 128 uppercase hex characters.
        /// </summary>
        public static string ComputeSha512Hash(Stream content)
        {
            long initialPosition = content.Position;
            content.Seek(0, SeekOrigin.Begin);
            string hash = BitConverter.ToString(SHA512.HashData(content)).Replace("-", "");
            content.Seek(initialPosition, SeekOrigin.Begin);
            return hash;
        }
    }
}
