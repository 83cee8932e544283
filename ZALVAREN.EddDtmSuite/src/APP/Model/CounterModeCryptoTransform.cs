using System;
using System.Security.Cryptography;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// AES counter mode: each 16-byte block of the data is XORed with the encryption of the
    /// counter block, the 8-byte nonce followed by the 64-bit counter high byte first. The
    /// counter goes up by one per block, so encrypting and decrypting are the same operation.
    /// </summary>
    public class CounterModeCryptoTransform
    {
        private const int BlockSize = 16;
        private readonly ICryptoTransform _blockEncryptor;
        private readonly byte[] _nonce;

        public CounterModeCryptoTransform(SymmetricAlgorithm symmetricAlgorithm, byte[] key, byte[] nonce, ulong counter)
        {
            if (nonce == null || nonce.Length != 8)
                throw new ArgumentException("The nonce must have 8 bytes", nameof(nonce));
            _blockEncryptor = symmetricAlgorithm.CreateEncryptor(key, new byte[BlockSize]);
            _nonce = nonce;
            Counter = counter;
        }

        /// <summary>
        /// The counter of the next block to be transformed.
        /// </summary>
        public ulong Counter { get; private set; }

        /// <summary>
        /// Transforms the data; a last part shorter than a block uses the start of its keystream
        /// block, and the counter still moves past that block.
        /// </summary>
        public byte[] TransformBlock(byte[] input)
        {
            var output = new byte[input.Length];
            var counterBlock = new byte[BlockSize];
            var keyStream = new byte[BlockSize];
            for (int offset = 0; offset < input.Length; offset += BlockSize)
            {
                Array.Copy(_nonce, counterBlock, 8);
                for (int i = 0; i < 8; i++)
                    counterBlock[8 + i] = (byte)(Counter >> (56 - 8 * i));
                _blockEncryptor.TransformBlock(counterBlock, 0, BlockSize, keyStream, 0);
                for (int i = 0; i < BlockSize && offset + i < input.Length; i++)
                    output[offset + i] = (byte)(input[offset + i] ^ keyStream[i]);
                Counter++;
            }
            return output;
        }
    }
}
