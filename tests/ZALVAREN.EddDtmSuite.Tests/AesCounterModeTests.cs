/*
 * Checks AesCounterMode against a published CTR-AES128 vector: the four 16-byte blocks encrypt to
 * the expected cipher, the counter advances once per block, and a fresh decryptor with the same
 * nonce and start counter restores the plain text.
 */
using System;
using ZALVAREN.EddDtmSuite.APP.Model;

namespace ZALVAREN.EddDtmSuite.Tests
{
    public class AesCounterModeTests
    {
        /// <summary>
        /// NIST SP 800-38A, F.5.1 CTR-AES128.Encrypt: the counter block f0..ff is nonce f0..f7 and
        /// counter f8..ff.
        /// </summary>
        [Fact]
        public void EncryptsTheNistCounterModeVectorAndDecryptsItBack()
        {
            byte[] key = Convert.FromHexString("2b7e151628aed2a6abf7158809cf4f3c");
            byte[] nonce = Convert.FromHexString("f0f1f2f3f4f5f6f7");
            byte[] plain = Convert.FromHexString("6bc1bee22e409f96e93d7e117393172aae2d8a571e03ac9c9eb76fac45af8e5130c81c46a35ce411e5fbc1191a0a52eff69f2445df4f9b17ad2b417be66c3710");

            // The 8-byte nonce and the 64-bit start counter together form the 16-byte counter
            // block.
            var encryptor = new AesCounterMode(nonce, 0xf8f9fafbfcfdfeffUL).CreateEncryptor(key);
            byte[] cipher = encryptor.TransformBlock(plain);

            Assert.Equal("874d6191b620e3261bef6864990db6ce9806f66b7970fdff8617187bb9fffdff5ae4df3edbd5d35e5b4f09020db03eab1e031dda2fbe03d1792170a0f3009cee",
                Convert.ToHexString(cipher).ToLowerInvariant());
            // Four blocks advance the counter from ...feff by 4, giving ...ff03.
            Assert.Equal(0xf8f9fafbfcfdff03UL, encryptor.Counter);
            // Decryption starts a new instance, because the encryptor's counter has already moved
            // on.
            Assert.Equal(plain, new AesCounterMode(nonce, 0xf8f9fafbfcfdfeffUL).CreateDecryptor(key).TransformBlock(cipher));
        }
    }
}
