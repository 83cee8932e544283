using System.Security.Cryptography;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// AES in CounterMode
    /// </summary>
    public class AesCounterMode
    {
        private readonly byte[] _nonce;
        /// <summary>
        /// Every transform that is created starts at this initial counter value.
        /// </summary>
        private readonly ulong _counter;
        private readonly AesManaged _aes;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="nonce">Nonce</param>
        /// <param name="counter">Initial Counter value</param>
        public AesCounterMode(byte[] nonce, ulong counter)
        {
            // ECB without padding maps each 16-byte block independently, which is the plain block
            // operation counter mode is built on.
            _aes = new AesManaged {Mode = CipherMode.ECB, Padding = PaddingMode.None};
            _nonce = nonce;
            _counter = counter;
        }

        /// <summary>
        /// Encryptor erstellen
        /// </summary>
        /// <param name="rgbKey">Key</param>
        /// <returns>Counter Mode Crypto Transform</returns>
        public CounterModeCryptoTransform CreateEncryptor(byte[] rgbKey)
        {
            // Built exactly like the decryptor: in counter mode both directions XOR the same
            // keystream, so nonce, counter and key must match on both sides.
            return new CounterModeCryptoTransform(_aes, rgbKey, _nonce, _counter);
        }

        /// <summary>
        /// Decryptor erstellen
        /// </summary>
        /// <param name="rgbKey">Key</param>
        /// <returns>Counter Mode Crypto Transform</returns>
        public CounterModeCryptoTransform CreateDecryptor(byte[] rgbKey)
        {
            return new CounterModeCryptoTransform(_aes, rgbKey, _nonce, _counter);
        }
    }
}
