/*
 * Provides random bytes, SHA-256 hashing and raw AES-CBC decryption of whole 16-byte blocks.
 * DecodeAes checks key, IV and ciphertext sizes before decrypting, and returns the plaintext with
 * any padding still in place, because padding is turned off.
 */
using System;
using System.Security.Cryptography;

namespace ZALVAREN.Cryptogrphy
{
    public static class CryptoTools
    {
        public static byte[] CreateRandomNumber(int byteLength)
        {
            // Zero or negative lengths yield null rather than an empty array.
            if (byteLength < 1)
            {
                return null;
            }

            byte[] randomNumber = new byte[byteLength];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(randomNumber);
            }
            return randomNumber;
        }

        public static byte[] CreateSha256Hash(byte[] bytes)
        {
            using (SHA256 sha256Hash = SHA256.Create())
            {
                return sha256Hash.ComputeHash(bytes);
            }
        }


public static byte[] DecodeAes(byte[] keyBytes, byte[] iv, byte[] encryptedBytes)
{
    if (keyBytes == null)
        throw new ArgumentNullException(nameof(keyBytes));
    if (keyBytes.Length != 16)
        throw new ArgumentOutOfRangeException("keyBytes length must be 16 bytes");
    if (iv == null)
        throw new ArgumentNullException(nameof(iv));
    if (iv.Length != 16)
        throw new ArgumentOutOfRangeException("iv length must be 16 bytes");
    if (encryptedBytes == null)
        throw new ArgumentNullException(nameof(encryptedBytes));
    if (encryptedBytes.Length < 16)
        throw new ArgumentOutOfRangeException("encryptedBytes length must be >= 16 bytes");
    // With padding disabled, the ciphertext must be whole blocks; for example, 40 bytes fails here
    // because 40 % 16 is 8.
    if (encryptedBytes.Length % 16 > 0)
        throw new ArgumentOutOfRangeException("encryptedBytes length must be multiple of 16 bytes");

    using (var aes = new AesCryptoServiceProvider())
    {
        aes.Mode = CipherMode.CBC;
        aes.BlockSize = 128;
        aes.Padding = PaddingMode.None;
        var cryptoTransform = aes.CreateDecryptor(keyBytes, iv);

        if (encryptedBytes.Length > 16)
        {
            // For 48 bytes, blocks is 3: the loop decrypts offsets 0 and 16 in place, and the
            // final block at 32 is copied to offset 32.
            int blocks = encryptedBytes.Length / 16;
            
            var outputBytes = new byte[16 * blocks];
            for (int i = 0; i < blocks-1; i++)
            {
                cryptoTransform.TransformBlock(encryptedBytes, i * 16, 16, outputBytes, i * 16);

            }
            cryptoTransform.TransformFinalBlock(encryptedBytes, (blocks-1) * 16, 16).CopyTo(outputBytes, (blocks-1)*16);
            return outputBytes;
        }
        else
        {
            // A single 16-byte block goes straight to the final transform, which returns exactly
            // 16 bytes.
            return cryptoTransform.TransformFinalBlock(encryptedBytes, 0, 16);
        }
    }
}

    }
}
