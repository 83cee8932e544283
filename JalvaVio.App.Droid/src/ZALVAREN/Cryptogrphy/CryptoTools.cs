/*
 * Supplies the random-number, SHA-256 and AES decryption routines that MainActivity assigns to
 * DeviceDataModel. Each method creates and disposes its own provider, so no state is kept between
 * calls.
 */
using System;
using System.Security.Cryptography;

namespace ZALVAREN.Cryptogrphy
{
    public static class CryptoTools
    {
        public static byte[] CreateRandomNumber(int byteLength)
        {
            // Lengths below one yield null rather than an empty array.
            if (byteLength < 1) { return null; }

            var byteArrayRandomNumber = new byte[byteLength];
            using (var crypto = new RNGCryptoServiceProvider())
            {
                crypto.GetBytes(byteArrayRandomNumber);
            }

            return byteArrayRandomNumber;
        }

        public static byte[] CreateSha256Hash(byte[] bytes)
        {
            byte[] hash;
            using (var sha = SHA256.Create())
            {
                // Produces a 32-byte digest; a null array makes ComputeHash throw.
                hash = sha.ComputeHash(bytes);
            }

            return hash;
        }

        public static byte[] DecodeAes(byte[] keyBytes, byte[] iv, byte[] encryptedBytes)
        {
            if(null == keyBytes) { throw new ArgumentNullException("keyBytes"); }
            // Key and IV must be exactly 16 bytes, and the ciphertext must be a non-empty multiple
            // of 16. For example, 48 bytes passes and 40 bytes throws.
            if(keyBytes.Length != 16) { throw new ArgumentOutOfRangeException("keyBytes length must be 16 bytes"); }
            if(null == iv) { throw new ArgumentNullException("iv"); }
            if(iv.Length != 16) { throw new ArgumentOutOfRangeException("iv length must be 16 bytes"); }
            if(null == encryptedBytes) { throw new ArgumentNullException("encryptedBytes"); }
            if(encryptedBytes.Length < 16) { throw new ArgumentOutOfRangeException("encryptedBytes length must be >= 16 bytes"); }
            if(encryptedBytes.Length % 16 > 0) { throw new ArgumentOutOfRangeException("encryptedBytes length must be multiple of 16 bytes"); }

            using (var provider = new AesCryptoServiceProvider())
            {
                provider.Mode = CipherMode.CBC;
                provider.BlockSize = 128;
                // With no padding, the plaintext is as long as the ciphertext, and any padding
                // bytes added by the sender are returned unchanged.
                provider.Padding = PaddingMode.None;
                var transformer = provider.CreateDecryptor(keyBytes, iv);
                if(encryptedBytes.Length > 16)
                {
                    var numberOfBlocks = encryptedBytes.Length / 16;
                    var result = new byte[16 * numberOfBlocks];
                    // For 48 bytes there are three blocks: blocks 0 and 1 go through
                    // TransformBlock into offsets 0 and 16. Block 2 is finished with
                    // TransformFinalBlock and copied to offset 32.
                    for (int blockNumber = 0; blockNumber < numberOfBlocks - 1; blockNumber++)
                    {
                        transformer.TransformBlock(encryptedBytes, blockNumber * 16, 16, result, blockNumber * 16);
                    }
                    transformer.TransformFinalBlock(encryptedBytes, (numberOfBlocks - 1) * 16, 16).CopyTo(result, (numberOfBlocks - 1) * 16);

                    return result;
                }

                // A single 16-byte block is decrypted with one final call.
                return transformer.TransformFinalBlock(encryptedBytes, 0, 16);
            }
        }
    }
}
