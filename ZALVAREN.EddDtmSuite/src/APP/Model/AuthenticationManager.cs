/*
 * Runs the PIN-based authentication handshake with a device over the VVO stack and, after success,
 * may start link encryption and fetch advertising decryption keys. AuthenticateReadWaitTimeP3
 * reports whether authentication is required, how long to wait and which access code format is
 * used. The Authenticate methods hash the PIN with a fresh local random number and hand a hashing
 * delegate to DoAuthenticationP3. That method writes the local random number, reads the device
 * random number, writes the combined hash and polls for the result. The instance keeps the last
 * hashed PIN and a failed-attempt counter that sets a growing local wait, and authentication items
 * go over the unencrypted characteristic before the adapter is switched back to the encrypted one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Logging;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
	public class AuthenticationManager
	{
		private DeviceDataModel _deviceModel;
		private string _serialnumber;
		/// <summary>
		/// Hashed PIN of the latest attempt; on success DoAuthenticationP3 passes it to
		/// StartVvoEncryption, so callers assign it before that call.
		/// </summary>
		private byte[] _hashTemp;

		private IAppEventLogger _logger;

		/// <summary>
		/// Counts WrongPin results across attempts on this instance; a Success resets it to 0.
		/// </summary>
		private int _failedAttempts;
		/// <summary>
		/// Earliest local retry time, set once more than three wrong PINs are counted; it is read
		/// only when the device reports TimeAvailability 0.
		/// </summary>
		private DateTime? _nextAttempt = null;

		#region Constructor

		public AuthenticationManager(DeviceDataModel DeviceModel)
		{
			_deviceModel = DeviceModel;
			_nextAttempt = null;
			_failedAttempts = 0;
			// The logger is resolved from the container once, at construction.
			_logger = Ioc.Current.GetInstance<IAppEventLogger>();
		}

		#endregion

		#region Methods used by communication

		internal bool AuthenticateDemo(CancellationToken cancel, byte[] randomNumber, byte[] hashGuiTemp, out AuthenticationResult result, out AuthenticationResultReason reason, VvoDevice _device)
		{
			reason = AuthenticationResultReason.Without;
			result = AuthenticationResult.NoAuthenticationAvailable;
			bool ok = false;
			long waitTime = 0;
			bool authRequired = true;
			ok = AuthenticateReadWaitTimeP3(cancel, out waitTime, out authRequired, out var accessCodeFormatId);
			// A failed state read or any positive wait ends the attempt with false, before any
			// authentication item is written.
			if (ok && waitTime <= 0)
			{
				if (authRequired)
				{
					_hashTemp = hashGuiTemp;
					// hashGuiTemp acts as the already hashed PIN: the delegate hashes it with the
					// device random number, and it is kept in _hashTemp so that a successful run
					// can start encryption with it.
					ok = DoAuthenticationP3(cancel, out result, out reason, randomNumber, (r) => Hash(hashGuiTemp, r), "AuthenticationEvaluate.HashPinGui");
				}
				else
				{
					// The device needs no authentication, so this returns true with result still
					// NoAuthenticationAvailable.
					return true;
				}
			}
			else
			{
				ok = false;
			}
			return ok;
		}

		/// <summary>
		/// Perform a authentication: 
		/// - create a random number, 
		/// - read the random number of the device,
		/// - create the authentication hash (from PIN, GUID and RND)
		/// - perform the authentication.
		/// </summary>
		/// <param name="cancel">Cancellation token, if authentication is cancelled this token must deliver true when checked.</param>
		/// <param name="pin">The PIN used for authentication</param>
		/// <param name="result">Result, may contain the reason for sequence error.</param>
		/// <param name="advertisingDecryptionResult">Indicates, if reading the advertising decryption data was successful</param>
		/// <returns>True, if authentication succeeded. False if hash compare fails or the sequence was not in the right order.</returns>
		internal bool Authenticate(CancellationToken cancel, uint pin, out AuthenticationResult result, out AuthenticationResultReason reason, int accessCodeFormatId, string serialnumber, out bool advertisingDecryptionResult)
		{
			_serialnumber = serialnumber;
			result = AuthenticationResult.NoAuthenticationAvailable;
			bool ok = false;
			advertisingDecryptionResult = false;
			// A new 28-byte random number for each attempt; it is hashed with the PIN and also
			// written to the device as the GUI random number.
			byte[] randomNumber = NewRandomNumber();

			byte[] hashedPinGui;
			if (accessCodeFormatId == 1)
			{
				// Format 1 encodes the PIN as zero-padded ASCII digits, e.g. pin 42 gives
				// "000042", bytes 0x30 0x30 0x30 0x30 0x34 0x32; a PIN above 999999 yields more
				// digits, and other formats hash the four bytes of the uint.
				string asciiPinString = pin.ToString("000000");

				byte[] asciiPin = new byte[asciiPinString.Length];
				char[] chars = asciiPinString.ToCharArray();
				for (int i = 0; i < asciiPin.Length; i++) { asciiPin[i] = (byte)chars[i]; };
				hashedPinGui = Hash(asciiPin, randomNumber);
			}
			else hashedPinGui = Hash(pin, randomNumber);
			// Assigned before DoAuthenticationP3 because its success branch starts encryption with
			// _hashTemp.
			_hashTemp = hashedPinGui;
			// Perform the authentication with following parameters:
			// First parameter: a cancellation token, takes care of breaking the sequence
			// Second parameter: out parameter for the result
			// Third parameter: the random number, normally created new at each authentication
			// Fourth parameter: the function to access/calculate the hash of the hashed pin and the device guid, takes the random number from the device as a parameter
			ok = DoAuthenticationP3(cancel, out result, out reason, randomNumber, (r) => Hash(hashedPinGui, r), "AuthenticationEvaluate.HashPinGui");
			// The hashed PIN is stored on the device model even when authentication failed.
			_deviceModel.CurrentHashTemp = hashedPinGui;
			// Advertising decryption data is fetched only after success, and only for a non-zero
			// access code format or when one of the two DtmId checks matches; its outcome goes to
			// the out flag and does not change the return value.
			if ((((accessCodeFormatId > 0) || DeviceDataModel.IsMetV2(DeviceDataModel.DtmId)) || DeviceDataModel.IsPlicsmobile2(DeviceDataModel.DtmId)) && ok)
			{
				advertisingDecryptionResult = ReadAdvertisingDecryptionData(hashedPinGui, cancel, _deviceModel, serialnumber);
			}
			return ok;
		}

		/// <summary>
		/// Same handshake as Authenticate, but the code arrives as a string and its hash goes to
		/// the emergency evaluate item; neither the device-model hash nor advertising data is
		/// touched here.
		/// </summary>
		internal bool AuthenticateWithPuk(CancellationToken cancel, string pinvalue, out AuthenticationResult result, out AuthenticationResultReason reason, int accessCodeFormatId)
		{
			result = AuthenticationResult.NoAuthenticationAvailable;
			bool ok = false;
			byte[] randomNumber = NewRandomNumber();
			byte[] hashedPinGui;
			// In ASCII format each character becomes one byte, so the hashed length follows the
			// string length.
			if (accessCodeFormatId == 1)
			{
				//pin in ascii format
				byte[] asciiPin = new byte[pinvalue.Length];
				char[] chars = pinvalue.ToCharArray();
				for (int i = 0; i < asciiPin.Length; i++) { asciiPin[i] = (byte)chars[i]; };
				hashedPinGui = Hash(asciiPin, randomNumber);
			}
			else
			{
				//decimal coding.
				//pin in little endian format
				long bigPin = 0;
				// A string that fails to parse leaves bigPin at 0, so the hash is built from six
				// zero bytes.
				Int64.TryParse(pinvalue, out bigPin);
				byte[] pinBytes = BitConverter.GetBytes(bigPin);
				// Reversing on big-endian hosts gives little-endian order on every platform.
				if (!BitConverter.IsLittleEndian) Array.Reverse(pinBytes);
				// Keeps the six low-order bytes, little-endian, and drops the two highest, e.g.
				// "258" = 0x102 gives 02 01 00 00 00 00.
				byte[] pinContent = { pinBytes[0], pinBytes[1], pinBytes[2], pinBytes[3], pinBytes[4], pinBytes[5] };
				hashedPinGui = Hash(pinContent, randomNumber);
			}
			_hashTemp = hashedPinGui;
			// Perform the authentication with following parameters:
			// First parameter: a cancellation token, takes care of breaking the sequence
			// Second parameter: out parameter for the result
			// Third parameter: the random number, normally created new at each authentication
			// Fourth parameter: the function to access/calculate the hash of the hashed pin and the device guid, takes the random number from the device as a parameter
			ok = DoAuthenticationP3(cancel, out result, out reason, randomNumber, (r) => Hash(hashedPinGui, r), "AuthenticationEmergencyEvaluate.HashPinGui");
			return ok;
		}

		/// <summary>
		/// Reads the device's authentication state; false means only that the read hit a
		/// communication error, while every other outcome returns true with the out values
		/// describing the state.
		/// </summary>
		internal bool AuthenticateReadWaitTimeP3(CancellationToken cancel, out long waitTime, out bool authRequired, out int accessCodeFormatId)
		{
			byte[] dummy = new byte[] { };
			waitTime = 0;
			authRequired = true;
			accessCodeFormatId = 0;
			// Timout evaluation.
			VvoDataItemInt authTimeAvailable = new VvoDataItemInt("AuthenticationState.TimeAvailability");
			VvoDataItemLong authTimeToNext = new VvoDataItemLong("AuthenticationState.TimeToNextAuthentication");
			VvoDataItemInt authUsernameNecessary = new VvoDataItemInt("AuthenticationState.UsernameNecessary");
			VvoDataItemInt authRequiredItem = new VvoDataItemInt("AuthenticationState.AuthenticationRequired");
			VvoDataItemInt accessCodeFormat = new VvoDataItemInt("AuthenticationState.AccessCodeFormat");
			// The state is read on the unencrypted characteristic; adapters that are not
			// BluetoothAdapterV2 skip both switches.
			var bar = _deviceModel.VvoCommunication.VvoStack.BluetoothAdapter as BluetoothAdapterV2;
			bar?.SelectVvoCharacteristic(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.NotEncrypted);
			CommunicationActionStatus result = _deviceModel.VvoCommunication.VvoStack.Read(new VvoDataItem[] { authTimeAvailable, authTimeToNext, authUsernameNecessary, authRequiredItem, accessCodeFormat }, dummy, cancel);
			bar?.SelectVvoCharacteristic(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.Encrypted);
			if (result.Status == CommunicationActionStatus.StatusValue.CommunicationError)
			{
				_logger.Log(String.Format("Upload AuthenticationState failed {0}", result.Status), "AuthenticationManager");
				return false;
			}
			// If the TimeAvailability read itself was rejected, the device is treated as needing
			// no authentication, and wait time and format stay 0.
			if (authTimeAvailable.VvoStatus != 0)
			{
				_logger.Log(String.Format("Upload AuthenticationState failed {0}", authTimeAvailable.VvoStatus), "AuthenticationManager");
				authRequired = false;
				return true;
			}

			_logger.Log(String.Format(@"AuthenticationState  TimeAvailability:{0} TimeToNextAuthentication:{1} authenticationRequired:{2} accessCodeFormat:{3} (Status{4})",
				authTimeAvailable,
				authTimeToNext,
				authRequiredItem,
				accessCodeFormat,
				accessCodeFormat), "AuthenticationManager");

			// Authentication is explicitly not required; the format stays 0 on this early return.
			if ((authRequiredItem.VvoStatus == 0) && (authRequiredItem.Value == 0))
			{
				authRequired = false;
				return true;
			}

			// With TimeAvailability 0 the wait comes from the local lockout, truncated to whole
			// seconds: _nextAttempt 25.4 s ahead gives 25, a past time gives 0, and no lockout
			// gives 0.
			if (authTimeAvailable.Value == 0)
			{
				// Module not ready, calculate the remaining seconds when to try 
				if (_nextAttempt.HasValue)
				{
					waitTime = (long)_nextAttempt.Value.Subtract(DateTime.Now).TotalSeconds;
					if (waitTime < 0) waitTime = 0;
				}
			}
			else if (authTimeToNext.Value != 0) waitTime = authTimeToNext.Value;
			// The format is taken only when its own read succeeded; otherwise the caller gets 0.
			if ((accessCodeFormat.VvoStatus == 0))
			{
				accessCodeFormatId = accessCodeFormat.Value;
			}

			return true;
		}

		#endregion Methods used by communication

		#region private Methods
		//P3 only
		private bool DoAuthenticationP3(CancellationToken cancel, out AuthenticationResult result, out AuthenticationResultReason reason, byte[] randomNumber, Func<byte[], byte[]> GetGuiHash, string authenticationParameter = "AuthenticationEvaluate.HashPinGui")
		{
			result = AuthenticationResult.AuthenticationSequenceError; // Let ist always break or be overwritten with the right one.
			reason = AuthenticationResultReason.Without;

			byte[] dummy = new byte[] { }; // Used for systematically occurring empty vvo parameters.
			// Four steps, each followed by a cancellation check: write the local random number,
			// read the device random number, write GetGuiHash(device random) to
			// authenticationParameter, then poll the result while it is Busy.
			_logger.Log("Authentication start", "AuthenticationManager");
			if (cancel.IsCancellationRequested)
			{
				_logger.Log("Authentication cancelled", "AuthenticationManager");
				return false;
			}

			// Initialisation for the authentication procedure -> random for gui
			var bar = _deviceModel.VvoCommunication.VvoStack.BluetoothAdapter as BluetoothAdapterV2;
			bar?.SelectVvoCharacteristic(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.NotEncrypted);
			VvoDataItemByteArray initRandomNumberGui = new VvoDataItemByteArray("AuthenticationInit.RandomNumberGui");
			initRandomNumberGui.Value = randomNumber;
			// The local random number is written while the unencrypted characteristic is selected.
			CommunicationActionStatus com = _deviceModel.VvoCommunication.VvoStack.Write(new VvoDataItem[] { initRandomNumberGui }, dummy, cancel);
			if (com.Status == CommunicationActionStatus.StatusValue.CommunicationError)
			{
				bar?.SelectVvoCharacteristic(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.Encrypted);
				_logger.Log("InitRandomNumberGui failed", "AuthenticationManager");
				return false;
			}
			else if (initRandomNumberGui.VvoStatus == 0x87)
			{
				// A status of 0x87 on the init write means no authentication is available here, so
				// the sequence stops and returns true.
				result = AuthenticationResult.NoAuthenticationAvailable;
				bar?.SelectVvoCharacteristic(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.Encrypted);
				_logger.Log("InitRandomNumberGui failed (135)", "AuthenticationManager");
				return true;
			}

			if (cancel.IsCancellationRequested)
			{
				result = AuthenticationResult.AuthenticationSequenceError;
				bar?.SelectVvoCharacteristic(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.Encrypted);
				_logger.Log("Authentication cancelled", "AuthenticationManager");
				return false;
			}

			// Get random number from device
			VvoDataItemByteArray getRandomNumber = new VvoDataItemByteArray("AuthenticationGetRandomNumber.RandomNumberDevice");
			// Only a communication error is checked on this read; the value is used as received.
			com = _deviceModel.VvoCommunication.VvoStack.Read(getRandomNumber, dummy, cancel);
			if (com.Status == CommunicationActionStatus.StatusValue.CommunicationError)
			{
				bar?.SelectVvoCharacteristic(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.Encrypted);
				_logger.Log("Authentication GetRandomNumberRandomNumberDevice failed", "AuthenticationManager");
				return false;
			}

			if (cancel.IsCancellationRequested)
			{
				result = AuthenticationResult.AuthenticationSequenceError;
				bar?.SelectVvoCharacteristic(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.Encrypted);
				_logger.Log("Authentication cancelled", "AuthenticationManager");
				return false;
			}

			// Build hash of pin, globalId and random number to authenticate
			byte[] hash = GetGuiHash(getRandomNumber.Value);
			VvoDataItemByteArray evaluateHashPinGui = new VvoDataItemByteArray(authenticationParameter);
			evaluateHashPinGui.Value = hash;
			com = _deviceModel.VvoCommunication.VvoStack.Write(new VvoDataItem[] { evaluateHashPinGui }, dummy, cancel);
			// Here any non-Ok item status also fails the attempt, not only a link error.
			if (com.Status == CommunicationActionStatus.StatusValue.CommunicationError ||
				com.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
			{
				bar?.SelectVvoCharacteristic(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.Encrypted);
				_logger.Log("Authentication EvaluateHashPinGui failed", "AuthenticationManager");
				return false;
			}

			if (cancel.IsCancellationRequested)
			{
				result = AuthenticationResult.AuthenticationSequenceError;
				bar?.SelectVvoCharacteristic(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.Encrypted);
				_logger.Log("Authentication cancelled", "AuthenticationManager");
				return false;
			}

			// Poll authentication result
			do
			{
				if (cancel.IsCancellationRequested)
				{
					result = AuthenticationResult.AuthenticationSequenceError;
					bar?.SelectVvoCharacteristic(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.Encrypted);
					_logger.Log("Authentication cancelled", "AuthenticationManager");
					return false;
				}
				VvoDataItemInt evaluateAResult = new VvoDataItemInt("AuthenticationResult.AuthenticationResult");
				VvoDataItemInt evaluateAReason = new VvoDataItemInt("AuthenticationResult.Reason");
				// Result and reason are read together on each pass, and the loop reads again at
				// once while the device answers Busy.
				com = _deviceModel.VvoCommunication.VvoStack.Read(new VvoDataItem[] { evaluateAResult, evaluateAReason }, dummy, cancel);
				// Only the result item's status is checked; a rejected reason read does not fail
				// the pass.
				if (com.Status == CommunicationActionStatus.StatusValue.CommunicationError || evaluateAResult.VvoStatus != 0)
				{
					bar?.SelectVvoCharacteristic(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.Encrypted);
					_logger.Log("Authentication AuthenticationResult failed", "AuthenticationManager");
					return false;
				}
				_logger.Log(String.Format("Authentication AuthenticationResult Result:{0} Reason:{1} (status: {2})", evaluateAResult, evaluateAReason, evaluateAReason.VvoStatus), "AuthenticationManager");
				try
				{
					result = (AuthenticationResult)evaluateAResult.Value;
					// The reason is taken only when its own read succeeded; otherwise it stays
					// Without.
					if (evaluateAReason.VvoStatus == 0)
					{
						reason = (AuthenticationResultReason)evaluateAReason.Value;
					}
				}
				catch
				{
					bar?.SelectVvoCharacteristic(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.Encrypted);
					return false;
				}
			} while (result == AuthenticationResult.Busy);


			// The local wait grows by 10 s for each wrong PIN past the third: the 4th gives 10 s,
			// the 5th 20 s, the 6th 30 s.
			if (result == AuthenticationResult.WrongPin)
			{
				_failedAttempts++;
				if (_failedAttempts > 3)
				{
					double waitSeconds = (_failedAttempts - 3) * 10;
					_nextAttempt = DateTime.Now.AddSeconds(waitSeconds);
				}
			}

			if (result == AuthenticationResult.Success)
			{
				_failedAttempts = 0;
				_nextAttempt = null;
				// When encryption is available, the selected device families first have their
				// software version read, and versions below the per-family thresholds call
				// SwitchToBleEncryption.
				if (_deviceModel.VvoCommunication.VvoStack.BluetoothAdapter.IsVvoEncryptionAvailable)
				{
					if (P3Functions.IsBar1x(DeviceDataModel.DtmId) || P3Functions.IsPoint2x(DeviceDataModel.DtmId))
					{
						VvoDataItemLong verDevInf = new VvoDataItemLong("DeviceVersionInfo_SW_Version");
						com = _deviceModel.VvoCommunication.VvoStack.Read(verDevInf, new byte[] { }, cancel, 1);
						if (com.Status == CommunicationActionStatus.StatusValue.CommunicationError)
						{
							return false;
						}
						else
						{
							if (DeviceDataModel.DtmId == "1000024") // ISA110
							{
								if (verDevInf.Value < 1000002) bar.SwitchToBleEncryption();
							}
							else if (P3Functions.IsBar1x(DeviceDataModel.DtmId) && verDevInf.Value < 1030100 || P3Functions.IsPoint2x(DeviceDataModel.DtmId) && verDevInf.Value < 1040100)
							{
								bar.SwitchToBleEncryption();
							}
						}
					}
					// Checked again after the possible switch; if StartVvoEncryption fails with
					// _hashTemp, the whole authentication returns false even though the device
					// accepted the PIN.
					if (_deviceModel.VvoCommunication.VvoStack.BluetoothAdapter.IsVvoEncryptionAvailable)
					{
						if (!_deviceModel.VvoCommunication.VvoStack.BluetoothAdapter.StartVvoEncryption(_deviceModel, _hashTemp, cancel))
						{
							bar?.SelectVvoCharacteristic(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.Encrypted);
							return false;
						}
					}
				}
			}
			bar?.SelectVvoCharacteristic(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.Encrypted);
			_logger.Log(String.Format("Authentication done: {0}", result), "AuthenticationManager");
			// True for Success and for NoAuthenticationAvailable; WrongPin and every other result
			// give false.
			return result == AuthenticationResult.Success || result == AuthenticationResult.NoAuthenticationAvailable;
		}

		//P3 only
		internal static bool ReadAdvertisingDecryptionData(byte[] hashTemp, CancellationToken cancel, DeviceDataModel deviceModel, string serialnumber)
		{
			// Null inputs return false without any device traffic.
			if (hashTemp == null || deviceModel == null || serialnumber == null)
			{
				return false;
			}

			var logger = deviceModel.Logger;

			logger.Log("Authentication ReadAdvertisingDecryptionData", "AuthenticationManager");
			byte[] dummy = new byte[] { };
			VvoDataItemInt advertisingDecryptionDataRequest = new VvoDataItemInt("AdvertisingDecryptionDataRequest.Request") { Value = 1 };
			VvoDataItemInt advertisingDecryptionDataRequestStatus = new VvoDataItemInt("AdvertisingDecryptionDataRequestStatus.Status");
			VvoDataItemByteArray advertisingDecryptionDataInitialValue = new VvoDataItemByteArray("AdvertisingDecryptionData.InitialValue");
			VvoDataItemByteArray advertisingDecryptionData = new VvoDataItemByteArray("AdvertisingDecryptionData.DecryptionData");

			var bar = deviceModel.VvoCommunication.VvoStack.BluetoothAdapter as BluetoothAdapterV2;
			bar?.SelectVvoCharacteristic(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.NotEncrypted);
			// The request value 1 is written on the unencrypted characteristic; the adapter is
			// switched back before the status is checked.
			CommunicationActionStatus com = deviceModel.VvoCommunication.VvoStack.Write(new VvoDataItem[] { advertisingDecryptionDataRequest }, dummy, cancel);
			bar?.SelectVvoCharacteristic(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.Encrypted);
			if (com.Status == CommunicationActionStatus.StatusValue.CommunicationError || com.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
			{
				logger.Log($"Authentication AdvertisingDecryptionDataRequestStatus.Request failed ({com.CummulativeVvoStatus})", "AuthenticationManager");
				return false;
			}
			// Wait until request command is processed
			do
			{
				// Polls every 100 ms until the status is non-zero, blocking the calling thread;
				// the delay itself does not observe the cancellation token.
				Task.Delay(100).Wait();
				com = deviceModel.VvoCommunication.VvoStack.Read(advertisingDecryptionDataRequestStatus, dummy, cancel);
				if (com.Status == CommunicationActionStatus.StatusValue.CommunicationError || com.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
				{
					logger.Log($"Authentication AdvertisingDecryptionDataRequestStatus.Status failed ({com.CummulativeVvoStatus})", "AuthenticationManager");
					return false;
				}
			} while (advertisingDecryptionDataRequestStatus.Value == 0);
			// The initial value and the encrypted data are read together in one request.
			com = deviceModel.VvoCommunication.VvoStack.Read(new VvoDataItem[] { advertisingDecryptionDataInitialValue, advertisingDecryptionData }, dummy, cancel);
			if (com.Status == CommunicationActionStatus.StatusValue.CommunicationError || com.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
			{
				logger.Log($"Authentication AdvertisingDecryptionData.InitialValue failed ({com.CummulativeVvoStatus})", "AuthenticationManager");
				return false;
			}
			byte[] payload;
			try
			{
				// The first 16 bytes of the hashed PIN are the DecodeAes key, so the same hash
				// used for authentication must be passed in.
				payload = DeviceDataModel.DecodeAes(hashTemp.Take(16).ToArray(), advertisingDecryptionDataInitialValue.Value, advertisingDecryptionData.Value);
			}
			catch (Exception e)
			{
				logger.Log("AdvertisingDecryptionData Decoding failed", "AuthenticationManager", e);
				return false;
			}
			// The last two payload bytes hold the CRC16 of the rest, low byte first, e.g. CRC
			// 0x1234 must appear as 0x34 then 0x12.
			ushort calcCrc = Crc16.CalculateCrc(payload.Take(payload.Length - 2).ToArray(), payload.Length - 2);
			if ((calcCrc / 0x100 == payload[payload.Length - 1]) && (calcCrc % 0x100 == payload[payload.Length - 2]))
			{
				// Bytes 0 to 15 form the advertising key and four bytes at offset 16 the counter;
				// both are stored under the serial number.
				byte[] decKey = payload.Take(16).ToArray();
				long counter = ByteArray.BytesToLongVVO2(payload, 16, 4);
				if (serialnumber != null) deviceModel.UpdateAdvertisingEncryptionData(serialnumber, decKey, counter);
			}
			else
			{
				logger.Log("AdvertisingDecryptionData Decoding failed: wrong CRC", "AuthenticationManager");
			}
			// Returns true after any successful decode, whether or not the CRC matched; a mismatch
			// only skips the update.
			return true;
		}

		/// <summary>
		/// Combines a hashed value with a random number through DeviceDataModel.Sha256Hash; both
		/// hash stages of the handshake use this overload.
		/// </summary>
		internal static byte[] Hash(byte[] h, byte[] r)
		{
			return DeviceDataModel.Sha256Hash(h, r);
		}

		private byte[] Hash(uint pin, byte[] r)
		{
			// Puts the four union bytes of the uint PIN before r and hashes the joined bytes with
			// CreateSha256Hash.
			VvoParameterStruct.ConvertUnion convertUnion = new VvoParameterStruct.ConvertUnion() { CompositeU32 = pin };
			List<byte> pinDev = new List<byte>
			{
				convertUnion.Byte0,
				convertUnion.Byte1,
				convertUnion.Byte2,
				convertUnion.Byte3,
			};
			pinDev.AddRange(r);
			var hash1 = DeviceDataModel.CreateSha256Hash(pinDev.ToArray());
			return hash1.ToArray();
		}

		private byte[] NewRandomNumber()
		{
			// Length 28 matches every random number written as AuthenticationInit.RandomNumberGui.
			return DeviceDataModel.CreateRandomNumber(28);
		}

		#endregion // Private methods
	}
}
