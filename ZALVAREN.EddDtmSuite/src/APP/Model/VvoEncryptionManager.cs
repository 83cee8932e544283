/*
 * Sets up and uses an encrypted channel to a device. StartEncryption runs a handshake over the
 * unencrypted characteristics: it writes a fresh random number, polls a status item until it
 * leaves 0, and reads an initial value and an encrypted block. It decrypts that block with the
 * last 16 bytes of the supplied hash, checks its CRC and keeps the device random number and
 * session key from it. Encrypt and EvalResponse then use AES counter mode with those values, each
 * direction keeping its own counter across calls, so both depend on a prior successful
 * StartEncryption. Every StartEncryption path switches the selector back to Encrypted before
 * returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Logging;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
  public class VvoEncryptionManager
    {
        /// <summary>
        /// The logger is resolved from the Ioc container once, when the object is built.
        /// </summary>
        public VvoEncryptionManager()
        {
            encryptedResponse = new List<byte>();
            logger = Ioc.Current.GetInstance<IAppEventLogger>();
        }

        /// <summary>
        /// One shared empty subaddress, passed to every read and write of the handshake.
        /// </summary>
        private static byte[] subaddress = new byte[0];

        /// <summary>
        /// Block counters for device-to-app and app-to-device traffic. A successful handshake
        /// resets them to 0, and each transform advances them so the keystream continues across
        /// messages.
        /// </summary>
        private ulong counterDev;
        private ulong counterGui;
        private byte[] aeskey;
        private byte[] randomNumberDev;
        private byte[] randomNumberGui;
        /// <summary>
        /// Collects encrypted response fragments until they form a whole message that can be
        /// decrypted.
        /// </summary>
        private List<byte> encryptedResponse;
        private IAppEventLogger logger;

        internal bool StartEncryption(DeviceDataModel deviceModel, byte[] hashTemp, CancellationToken cancel, Action<BluetoothVvoDeviceConnection.VvoCharacteristicsSelector> setSelector)
        {
            logger.Log($"StartEncryption","VvoEncryptionManager");
            //set not encrypted for Init sequence
            setSelector(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.NotEncrypted);

            //encryption initialisation
            randomNumberGui = DeviceDataModel.CreateRandomNumber(8);
            var decryptionRandomNumber = new VvoDataItemByteArray("BleEncryptionDataRequest.DecryptionRandomNumber") { Value = randomNumberGui };
            var cas = deviceModel.VvoCommunication.VvoStack.Write(new[] { decryptionRandomNumber }, subaddress, cancel, default(Action<ProgressInformation>));
            if (cas.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
            {
                //set back encrypted channel
                setSelector(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.Encrypted);
                logger.Log($"Encryption failed {decryptionRandomNumber.Id} {cas.CummulativeVvoStatus}", "VvoEncryptionManager");
                return false;
            }

            var status = new VvoDataItemInt("BleEncryptionDataRequestStatus.Status");
            // The status is read again while it is 0; a failed read ends the loop and the
            // handshake with false.
            do
            {
                cas = deviceModel.VvoCommunication.VvoStack.Read(status, subaddress, cancel);
                if (cas.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                {
                    //set back encrypted channel
                    setSelector(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.Encrypted);
                    logger.Log($"Encryption failed {status.Id} {cas.CummulativeVvoStatus}", "VvoEncryptionManager");
                    return false;
                }
            } while (status.Value == 0);

            // 1 is the only value accepted as success; any other nonzero status aborts the
            // handshake.
            if (status.Value != 1)
            {
                //set back encrypted channel
                setSelector(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.Encrypted);
                logger.Log($"Encryption failed {decryptionRandomNumber.Id} {status.Value}", "VvoEncryptionManager");
                return false;
            }

            var initial = new VvoDataItemByteArray("BleEncryptionData.InitialValue");
            var encrypted = new VvoDataItemByteArray("BleEncryptionData.EncryptionData");
            cas = deviceModel.VvoCommunication.VvoStack.Read(new[] { initial, encrypted }, subaddress, cancel);
            if (cas.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
            {
                //set back encrypted channel
                setSelector(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.Encrypted);
                logger.Log($"Encryption failed {initial.Id} {cas.CummulativeVvoStatus}", "VvoEncryptionManager");
                return false;
            }


            // The key is the last 16 bytes of hashTemp, so hashTemp must hold at least 16 bytes;
            // for example, a 32-byte hash gives bytes 16..31.
            var stepHash = new byte[16];
            for (int i = 0; i < 16; i++)
                stepHash[i] = hashTemp[hashTemp.Length - 16 + i];

            //see documentation
            byte[] responseData;
            try
            {
                responseData = DeviceDataModel.DecodeAes(stepHash, initial.Value, encrypted.Value);
            }
            catch (Exception exp)
            {
                logger.Log($"Encryption failed DecodeAes error {exp.Message}", "VvoEncryptionManager");
                setSelector(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.Encrypted);
                return false;
            }
            
            // The last two decrypted bytes are a CRC over the rest, stored low byte first: a CRC
            // of 0x1234 must appear as 0x34 then 0x12.
            var crc = Crc16.CalculateCrc(responseData.Take(responseData.Length - 2).ToArray(), responseData.Length - 2, 0xffff);
            if (crc / 256 == responseData[responseData.Length-1] && crc%256== responseData[responseData.Length - 2])
            {
                // Decrypted layout: bytes 0-7 hold the device random number, bytes 8-23 the
                // session key, and the last two the CRC, so at least 26 bytes are needed.
                randomNumberDev = new byte[8];
                for (int i = 0; i < 8; i++)
                    randomNumberDev[i] = responseData[i];

                aeskey = new byte[16];
                for (int i = 0; i < 16; i++)
                    aeskey[i] = responseData[i+8];

                // Each new session starts both keystreams at counter 0.
                counterDev = 0;
                counterGui = 0;

                //init buffer for reading
                encryptedResponse.Clear();

                logger.Log("Encryption success", "VvoEncryptionManager");

                //set back encrypted channel
                setSelector(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.Encrypted);

                return true;
            } else
            {
                logger.Log("Encryption failed crc error", "VvoEncryptionManager");
                //set back encrypted channel
                setSelector(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.Encrypted);
                return false;
            }
        }

        internal byte[] Encrypt(byte[] inBytes)
        {
            // Each call continues from counterGui and stores the advanced counter, so calls must
            // happen in the order the device receives the data.
            var cm = new AesCounterMode(randomNumberGui, counterGui);
            CounterModeCryptoTransform cmt = cm.CreateEncryptor(aeskey);
            byte[] result = cmt.TransformBlock(inBytes);
            counterGui = cmt.Counter;
            return result;
        }

        /// <summary>
        /// Drops any partly collected fragments before a new response is awaited.
        /// </summary>
        internal void InitResponse()
        {
            encryptedResponse.Clear();
        }

        /// <summary>
        /// Returns true only once the buffered bytes decrypt to a complete message.
        /// decryptedResponseData then holds bytes 0 through the value of the length byte.
        /// </summary>
        internal bool EvalResponse(byte[] responseBytesFragment, List<byte> decryptedResponseData)
        {
            encryptedResponse.AddRange(responseBytesFragment);
            //Responses of 1.5, 2, 3 and 4 bluetooth packages can occur
            if (encryptedResponse.Count % 16 == 0)
            {
                // The whole buffer is decrypted again from counterDev at every 16-byte boundary.
                // counterDev moves on only when the message is complete, so an incomplete attempt
                // can be repeated once more data arrives.
                var cm = new AesCounterMode(randomNumberDev, counterDev);
                CounterModeCryptoTransform cmt = cm.CreateDecryptor(aeskey);
                byte[] result = cmt.TransformBlock(encryptedResponse.ToArray());
                if (result.Length > 2)
                {
                    // Byte 1 holds the length and the message is bytes 0..length. For example,
                    // result[1] = 20 in a 32-byte result gives 21 bytes, and the remaining 11 are
                    // dropped.
                    var length = result[1];
                    if (result.Length > length)
                    {
                        // The buffer is not cleared here; InitResponse or a new handshake clears
                        // it.
                        counterDev = cmt.Counter;
                        decryptedResponseData.Clear();
                        decryptedResponseData.AddRange(result.Take(length + 1));
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
