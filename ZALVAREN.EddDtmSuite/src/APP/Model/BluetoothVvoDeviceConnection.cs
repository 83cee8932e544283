/*
 * Turns a Bluetooth LE device into a blocking request/response channel.
 * DiscoverVvoServicesAndCharacteristics and ReadDeviceInformation start asynchronous discovery and
 * reads, then block on the shared manual-reset waitHandle until an event handler sets it or a
 * timeout passes; discovery also assigns the read/write characteristics by UUID. StartVvoUpdate
 * attaches the notification handlers, and Communicate routes each request by
 * SelectedVvoCharacteristic to one of three send methods. Each send method raises a listen flag,
 * writes the request and waits until a handler has gathered a complete response in responseData.
 * Close cancels the token and sets the handle, so any blocked call returns at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Robotics.Mobile.Core.Bluetooth.LE;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Logging;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public class BluetoothVvoDeviceConnection
    {
        /// <summary>
        /// Resolved from the Ioc container in the constructor and used for both error messages and
        /// request/response traffic logs.
        /// </summary>
        IAppEventLogger logger;

        public IDevice Device { get; set; }
        ICharacteristic WriteCharacteristic { get; set; }
        ICharacteristic ReadCharacteristic { get; set; }

        ICharacteristic WriteCharacteristicNotEncrypted { get; set; }
        ICharacteristic ReadCharacteristicNotEncrypted { get; set; }
        ICharacteristic WriteCharacteristicZalvarenEncrypted { get; set; }
        ICharacteristic ReadCharacteristicZalvarenEncrypted { get; set; }

        /// <summary>
        /// Receives the bytes of one response; each send method replaces it with a new list before
        /// writing, and the notification handlers append to it only while a listen flag is true.
        /// </summary>
        List<byte> responseData = null;
        /// <summary>
        /// One manual-reset event shared by every blocking wait in the class: service discovery,
        /// characteristic discovery, device-information reads and all three send methods. Each
        /// waiter resets it before starting its operation, and a Set from any handler, from
        /// StopVvoUpdate or from Close releases whichever wait is current.
        /// </summary>
        EventWaitHandle waitHandle;
        /// <summary>
        /// Cleared before each write; set on a write exception, on a wait timeout, by the handler
        /// when no completeness callback exists, and by Close. It decides between Ok and
        /// NoOrIncompleteResponse.
        /// </summary>
        bool errorOccured;
        /// <summary>
        /// Wait time in milliseconds for the BleEncryption path only; the constructor sets 10000.
        /// </summary>
        public int CommunicationTimeout { get; set; }
        /// <summary>
        /// Wait time in milliseconds for both the NotEncrypted and the Encrypted paths; the
        /// constructor sets 5000.
        /// </summary>
        public int CommunicationTimeout4Encrypted { get; set; }
        /// <summary>
        /// Gets the whole accumulated response after every notification and returns true once it is
        /// complete; all three send methods throw ArgumentNullException if it is unset.
        /// </summary>
        public Func<byte[], bool> CheckIfCommunicationIsComplete { get; set; }
        /// <summary>
        /// True only while CommunicateBleEncrypted or CommunicateNotEncrypted is waiting; it gates
        /// ReadCharacteristic_ValueUpdated and makes a second overlapping call return NoConnection.
        /// </summary>
        bool listen;
        /// <summary>
        /// Same role as listen, but for CommunicateZalvarenEncrypted and its notification handler.
        /// </summary>
        bool listenZalvarenEncrypted;
        /// <summary>
        /// Created once in the constructor and cancelled only by Close; it is never replaced, so
        /// after Close every method of this instance returns false or NoConnection.
        /// </summary>
        System.Threading.CancellationTokenSource cancel;
        /// <summary>
        /// Becomes true only in discovery, when FeatureFlagVvoEncryption is set and all four extra
        /// characteristics were found; SwitchToBleEncryption clears it.
        /// </summary>
        public bool IsVvoEncryptionAvailable { get; private set; }
        public enum VvoCharacteristicsSelector { BleEncryption, NotEncrypted, Encrypted }
        /// <summary>
        /// Chooses the send method in Communicate; stays BleEncryption until discovery or a switch
        /// changes it.
        /// </summary>
        public VvoCharacteristicsSelector SelectedVvoCharacteristic { get; private set; }

        /// <summary>
        /// Gets the next value of the static counter at construction, so instances are numbered 1,
        /// 2, 3 in creation order.
        /// </summary>
        private int instanceNo = 0;
        private static int instanceNoCounter;

        public BluetoothVvoDeviceConnection()
        {
            logger = Ioc.Current.GetInstance<IAppEventLogger>();
            deviceInformation = new BluetoothDeviceInformation();
            // Manual reset means a Set that arrives before WaitOne is not lost; the handle stays
            // signaled until the next Reset, which is why every waiter resets before it starts its
            // operation.
            waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
            CommunicationTimeout = 10000;
            CommunicationTimeout4Encrypted = 5000;
            cancel = new System.Threading.CancellationTokenSource();
            instanceNoCounter++;
            instanceNo = instanceNoCounter;
            IsVvoEncryptionAvailable = false;
            SelectedVvoCharacteristic = VvoCharacteristicsSelector.BleEncryption;
            vvoEncryptionManager = new VvoEncryptionManager();
        }

        /// <summary>
        /// Encrypts requests and evaluates response chunks for the Encrypted path; it is also
        /// handed the handshake in StartVvoEncryption.
        /// </summary>
        VvoEncryptionManager vvoEncryptionManager;

        /// <summary>
        /// Versucht mit Zalvaren Verschlüsselung ein Handshake
        /// </summary>
        /// <param name="deviceModel"></param>
        /// <param name="hashTemp"></param>
        /// <param name="cancel"></param>
        /// <returns></returns>
        internal bool StartVvoEncryption(DeviceDataModel deviceModel, byte[] hashTemp, System.Threading.CancellationToken cancel)
        {
            // The manager gets SelectVvoCharacteristics as a callback, so it can switch the active
            // characteristic pair during the handshake; the result is the manager's own success
            // flag.
            bool success = vvoEncryptionManager.StartEncryption(deviceModel, hashTemp, cancel, selector => SelectVvoCharacteristics(selector));

            return success;
        }

        /// <summary>
        /// Does nothing unless encryption is available. On Android, a change of selection stops
        /// notifications on one read characteristic before starting them on the other. Any target
        /// other than Encrypted re-enables the NotEncrypted read characteristic. For example, going
        /// from Encrypted to BleEncryption stops the encrypted read, starts the NotEncrypted read
        /// and then records BleEncryption. Other platforms only record the selection.
        /// </summary>
        internal void SelectVvoCharacteristics(VvoCharacteristicsSelector selector)
        {
            if (IsVvoEncryptionAvailable)
            {
                if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android)
                {
                    if (SelectedVvoCharacteristic != selector)
                    {
                        // siehe Android Doku (siehe BluetoothGattCharacteristic.setValue & BluetoothGattCharacteristic.write()
                        // This function should not be invoked multiple times before an asynchronous[2] write is completed 
                        //(see onCharacteristicWrite(android.bluetooth.BluetoothGatt, android.bluetooth.BluetoothGattCharacteristic, int).
                        // Calling this function will overwrite the pending data.

                        // ein Characteristic darf nur ausgewählt sein, wenn das andere abgemeldet ist
                        if (selector == VvoCharacteristicsSelector.Encrypted)
                        {
                            // Not Encrypted Zugriff abmelden vor verschlüsselten Zugriff 
                            ReadCharacteristicNotEncrypted.StopUpdates();
                            // Blocks the calling thread for 100 ms after each request, so that on
                            // Android the stop and start calls are not issued back to back.
                            Task.Delay(100).Wait();
                            ReadCharacteristicZalvarenEncrypted.StartUpdates();
                            Task.Delay(100).Wait();
                        }
                        else
                        {
                            // verschlüsselten Zugriff abmelden vor Not Encrypted Zugriff 
                            ReadCharacteristicZalvarenEncrypted.StopUpdates();
                            Task.Delay(100).Wait();
                            ReadCharacteristicNotEncrypted.StartUpdates();
                            Task.Delay(100).Wait();
                        }
                    }
                }
                // Recorded on every platform and even when the selection is unchanged; Communicate
                // reads this value on its next call.
                SelectedVvoCharacteristic = selector;
            }
        }

        /// <summary>
        /// nach einem Fehlgeschlagenen Encryption-Handshake muß der Bluetooth-Zugriff auf BleEncryption geswitcht werden
        /// </summary>
        internal void SwitchToBleEncryption()
        {
            // Cleared first, so later SelectVvoCharacteristics calls do nothing and StartVvoUpdate
            // takes the BLE branch.
            IsVvoEncryptionAvailable = false;
            // The encrypted read characteristic is detached only inside this block, so it is left
            // alone when the NotEncrypted read characteristic was never found.
            if (ReadCharacteristicNotEncrypted != null)
            {
                ReadCharacteristicNotEncrypted.ValueUpdated -= ReadCharacteristic_ValueUpdated;
                ReadCharacteristicNotEncrypted.StopUpdates();
                Task.Delay(100).Wait();
                if (ReadCharacteristicZalvarenEncrypted != null)
                {
                    ReadCharacteristicZalvarenEncrypted.ValueUpdated -= ReadCharacteristicZalvarenEncrypted_ValueUpdated;
                    ReadCharacteristicZalvarenEncrypted.StopUpdates();
                    Task.Delay(100).Wait();
                }
            }
            SelectedVvoCharacteristic = VvoCharacteristicsSelector.BleEncryption;
        }

        /// <summary>
        /// Ends the connection from any thread. Unhooking the handler stops further appends, and
        /// the cancellation makes every later call fail early. Setting errorOccured and the handle
        /// releases a blocked send or discovery wait, which then sees the cancelled token and
        /// returns NoConnection or false.
        /// </summary>
        internal void Close()
        {
            if (ReadCharacteristic != null)
            {
                ReadCharacteristic.ValueUpdated -= ReadCharacteristic_ValueUpdated;
            }
            cancel.Cancel();
            errorOccured = true;
            waitHandle.Set();
        }

        /// <summary>
        /// Must run after a successful DiscoverVvoServicesAndCharacteristics, because it reads
        /// vvoService without a null check. It attaches the handlers that feed responseData, so
        /// Communicate cannot receive anything before this call.
        /// </summary>
        internal void StartVvoUpdate()
        {
            if (vvoService.Characteristics != null)
            {
                if (!cancel.IsCancellationRequested)
                {
                    if (IsVvoEncryptionAvailable)
                    {
                        // With encryption available, both read characteristics notify at the same
                        // time; each handler drops data unless its own listen flag is raised, so
                        // the running send method decides which stream is collected.
                        if (ReadCharacteristicNotEncrypted != null && ReadCharacteristicZalvarenEncrypted != null)
                        {
                            ReadCharacteristicNotEncrypted.ValueUpdated += ReadCharacteristic_ValueUpdated;
                            ReadCharacteristicNotEncrypted.StartUpdates();
                            ReadCharacteristicZalvarenEncrypted.ValueUpdated += ReadCharacteristicZalvarenEncrypted_ValueUpdated;
                            ReadCharacteristicZalvarenEncrypted.StartUpdates();
                        }
                        // Starts on the Encrypted path; StartVvoEncryption or
                        // SwitchToBleEncryption may change this afterwards.
                        SelectedVvoCharacteristic = VvoCharacteristicsSelector.Encrypted;
                    }
                    else
                    {
                        if (ReadCharacteristic != null)
                        {
                            ReadCharacteristic.ValueUpdated += ReadCharacteristic_ValueUpdated;
                            ReadCharacteristic.StartUpdates();
                        }
                        SelectedVvoCharacteristic = VvoCharacteristicsSelector.BleEncryption;
                    }
                }
            }
        }

        /// <summary>
        /// Detaches and stops all three read characteristics that exist, then sets the handle so
        /// that a send method still waiting is released at once.
        /// </summary>
        internal void StopVvoUpdate()
        {
            if (ReadCharacteristic != null)
            {
                ReadCharacteristic.ValueUpdated -= ReadCharacteristic_ValueUpdated;
                ReadCharacteristic.StopUpdates();
            }
            if (ReadCharacteristicNotEncrypted != null)
            {
                ReadCharacteristicNotEncrypted.ValueUpdated -= ReadCharacteristic_ValueUpdated;
                ReadCharacteristicNotEncrypted.StopUpdates();
                if (ReadCharacteristicZalvarenEncrypted != null)
                {
                    ReadCharacteristicZalvarenEncrypted.ValueUpdated -= ReadCharacteristicZalvarenEncrypted_ValueUpdated;
                    ReadCharacteristicZalvarenEncrypted.StopUpdates();
                }
            }
            waitHandle.Set();
        }

        /// <summary>
        /// Autodiscover emits discovery events asynchronously, probably on UI thread. To hide asynchronous programming pattern 
        /// this code waits (with timeout) for discovery events for sequential detection of VVO services and characteristics .
        /// </summary>
        /// <returns></returns>
        internal bool DiscoverVvoServicesAndCharacteristics()
        {
            // Blocks for up to 10 s on service discovery and then up to 10 s on characteristic
            // discovery. It returns false on cancellation, on a timeout, when fewer than two
            // services are reported, or when the VVO service is missing. Each failure path unhooks
            // the event it attached.
            Device.ServicesDiscovered += connectedDevice_ServicesDiscovered;
            // Reset before DiscoverServices, because the handle may still be signaled from an
            // earlier Set, and the event may fire before WaitOne is reached.
            waitHandle.Reset();
            Device.DiscoverServices();
            // WaitOne returns false after 10000 ms without a Set, so timeout is true in that case.
            bool timeout = !waitHandle.WaitOne(10000);
            if (cancel.IsCancellationRequested)
            {
                Device.ServicesDiscovered -= connectedDevice_ServicesDiscovered;
                return false;
            }
            else if (timeout)
            {
                logger.Log("DiscoverVvoServicesAndCharacteristics failed: Timeout", nameof(BluetoothVvoDeviceConnection));
                Device.ServicesDiscovered -= connectedDevice_ServicesDiscovered;
                return false;
            }
            else if (Device.Services.Count < 2)
            {
                Device.ServicesDiscovered -= connectedDevice_ServicesDiscovered;
                logger.Log("DiscoverVvoServicesAndCharacteristics failed: Services.Count < 2", nameof(BluetoothVvoDeviceConnection));
                return false;
            }
            Device.ServicesDiscovered -= connectedDevice_ServicesDiscovered;

            vvoService = null;
            // Service UUIDs are compared as lowercase strings; if several services match, the last
            // one wins.
            foreach (IService service in Device.Services)
            {
                if (service.ID.ToString().ToLowerInvariant() == VvoBtDevice.VvoBtUuid.ToString().ToLowerInvariant())
                {
                    vvoService = service;
                }
                // Standard Bluetooth Device Information Service (0x180A); may stay null, and
                // ReadDeviceInformation then treats the optional data as missing.
                if (service.ID.ToString().ToLowerInvariant() == "0000180a-0000-1000-8000-00805f9b34fb")
                {
                    deviceInformationService = service;
                }
            }
            if (vvoService == null)
            {
                logger.Log("DiscoverVvoServicesAndCharacteristics failed: vvoService == null", nameof(BluetoothVvoDeviceConnection));
                return false; // not a valid VVO
            }

            // When the service exposes no characteristic list, characteristic discovery is skipped
            // and the method still returns true, because vvoService is set.
            if (vvoService.Characteristics != null)
            {
                if (!cancel.IsCancellationRequested)
                {
                    vvoService.CharacteristicsDiscovered += vvoService_CharacteristicsDiscovered;
                    waitHandle.Reset();
                    vvoService.DiscoverCharacteristics();
                    // Same reset-then-start-then-wait pattern as service discovery, with the same
                    // 10 s limit.
                    timeout = !waitHandle.WaitOne(10000);
                    if (!cancel.IsCancellationRequested)
                    {
                        if (timeout)
                        {
                            logger.Log("DiscoverCharacteristics failed: Timeout", nameof(BluetoothVvoDeviceConnection));
                            vvoService.CharacteristicsDiscovered -= vvoService_CharacteristicsDiscovered;
                            return false;
                        }

                        // Characteristic UUIDs are compared exactly as strings. 2000 and 2001 form
                        // the BleEncryption pair, 2004 and 2005 the NotEncrypted pair, and 2006
                        // and 2007 the encrypted pair; characteristics with any other UUID are
                        // ignored.
                        foreach (ICharacteristic characteristic in vvoService.Characteristics)
                        {
                            if (characteristic.Uuid == "569a2001-b87f-490c-92cb-11ba5ea5167c")
                                WriteCharacteristic = characteristic;
                            if (characteristic.Uuid == "569a2000-b87f-490c-92cb-11ba5ea5167c")
                            {
                                ReadCharacteristic = characteristic;
                            }
                            if (characteristic.Uuid == "569a2004-b87f-490c-92cb-11ba5ea5167c")
                            {
                                ReadCharacteristicNotEncrypted = characteristic;
                            }
                            if (characteristic.Uuid == "569a2005-b87f-490c-92cb-11ba5ea5167c")
                            {
                                WriteCharacteristicNotEncrypted = characteristic;
                            }
                            if (characteristic.Uuid == "569a2006-b87f-490c-92cb-11ba5ea5167c")
                            {
                                ReadCharacteristicZalvarenEncrypted = characteristic;
                            }
                            if (characteristic.Uuid == "569a2007-b87f-490c-92cb-11ba5ea5167c")
                            {
                                WriteCharacteristicZalvarenEncrypted = characteristic;
                            }
                        }
                        // Without the feature flag, IsVvoEncryptionAvailable keeps its previous
                        // value, so a device that has all four characteristics still uses the BLE
                        // path.
                        if (DeviceDataModel.FeatureFlagVvoEncryption)
                        {
                            IsVvoEncryptionAvailable = ReadCharacteristicNotEncrypted != null && WriteCharacteristicNotEncrypted != null && ReadCharacteristicZalvarenEncrypted != null && WriteCharacteristicZalvarenEncrypted != null;
                        }
                    }
                    if (IsVvoEncryptionAvailable)
                    {
                        SelectedVvoCharacteristic = VvoCharacteristicsSelector.Encrypted;
                    }
                    else
                    {
                        SelectedVvoCharacteristic = VvoCharacteristicsSelector.BleEncryption;
                    }

                    vvoService.CharacteristicsDiscovered -= vvoService_CharacteristicsDiscovered;
                }
            }
            // Always true at this point, since a null vvoService has already returned false.
            return vvoService != null;
        }

        /// <summary>
        /// The device-information service is optional. The method returns true when it is absent or
        /// its characteristic discovery times out, and false only on cancellation or when reading a
        /// characteristic fails.
        /// </summary>
        public bool ReadDeviceInformation()
        {
            if (cancel.IsCancellationRequested)
                return false;
            if (deviceInformationService == null)
                return true;
            deviceInformationService.CharacteristicsDiscovered += deviceInfoService_CharacteristicsDiscovered;
            waitHandle.Reset();
            deviceInformationService.DiscoverCharacteristics();
            bool timeout = !waitHandle.WaitOne(10000);
            // Unhooked directly after the wait, whatever its outcome, so a late discovery event
            // cannot set the handle during a later wait.
            deviceInformationService.CharacteristicsDiscovered -= deviceInfoService_CharacteristicsDiscovered;

            if (cancel.IsCancellationRequested)
                return false;
            if (timeout)
            {
                // Ist optional und darf nicht scheitern
            }

            // After a discovery timeout, this may still hold characteristics known from before;
            // any found are read, and otherwise the method simply succeeds.
            if (deviceInformationService.Characteristics != null)
            {
                if (ReadCharacteristicValues(deviceInformationService.Characteristics))
                {

                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads each readable characteristic of the device-information service in turn, waiting up
        /// to 5000 ms for each. The first timeout, fault or cancellation stops the loop with false.
        /// Null results are skipped. Each value is decoded as ASCII and stored in deviceInformation
        /// according to its standard characteristic UUID.
        /// </summary>
        bool ReadCharacteristicValues(IList<ICharacteristic> characteristics)
        {
            ICharacteristic readCharacteristic;
            foreach (ICharacteristic characteristic in deviceInformationService.Characteristics)
            {
                if (cancel.IsCancellationRequested)
                    return false;
                if (characteristic.CanRead)
                {
                    Task<ICharacteristic> task;
                    // Runs ReadAsync on a pool thread and blocks there on Result, so that the
                    // bounded Wait below can time the read out.
                    task = new Task<ICharacteristic>(() => characteristic.ReadAsync().Result);
                    task.Start();
                    bool success = false;
                    try
                    {
                        // Wait returns false after 5000 ms, and it throws when the task faults or
                        // the token is cancelled; the catch turns both into a failure.
                        success = task.Wait(5000, cancel.Token);
                    }
                    catch
                    {
                        success = false;
                    }
                    if (!success)
                    {
                        return false;
                    }
                    readCharacteristic = task.Result;

                    if (cancel.IsCancellationRequested)
                        return false;
                    if (readCharacteristic == null)
                        continue;
                    if (readCharacteristic.Value == null)
                        continue;

                    string readString = ByteArray.ByteArrayToAscii(readCharacteristic.Value);
                    string readHex = ByteArray.BytesToHex(readCharacteristic.Value);
                    switch (readCharacteristic.ID.ToString().ToLowerInvariant())
                    {
                        // The manufacturer name is read but not stored.
                        case "00002a29-0000-1000-8000-00805f9b34fb": // ManufacturerName
                            break;
                        case "00002a24-0000-1000-8000-00805f9b34fb": // ModelNumber      "Mobilett(300313002)"
                            // For example, "Sensor(42)" becomes DeviceName "Sensor" and DeviceTag
                            // "42".
                            deviceInformation.SetCombinedTagAndDevicename(readString);
                            break;
                        case "00002a25-0000-1000-8000-00805f9b34fb": // SerialNumber     "PLICSCOMM_123456780 ";
                            // For example, "AB_123 " becomes DtmID "AB" and SerialNumber "123"
                            // after trimming.
                            deviceInformation.ConnectedDevice.SetCombinedDtmIdAndSerialNumber(readString);
                            break;
                        case "00002a27-0000-1000-8000-00805f9b34fb": // HardwareRevision "BT_12345678"
                            deviceInformation.BluetoothDevice.SetCombinedDtmIdAndSerialNumber(readString);
                            break;
                        case "00002a28-0000-1000-8000-00805f9b34fb": // SoftwareRevision "BT_12345678"
                            deviceInformation.BluetoothModulVersion = readString;
                            break;
                    }
                }
            }
            return true;

        }
        /// <summary>
        /// Used to set a waithandle to synchronize asynchronous programming 
        /// </summary>
        void vvoService_CharacteristicsDiscovered(object sender, EventArgs e)
        {
            // Because the handle is shared, this Set releases whatever wait is current at that
            // moment.
            waitHandle.Set();
        }
        /// <summary>
        /// Used to set a waithandle to synchronize asynchronous programming 
        /// </summary>
        void deviceInfoService_CharacteristicsDiscovered(object sender, EventArgs e)
        {
            waitHandle.Set();
        }
        /// <summary>
        /// Used to set a waithandle to synchronize asynchronous programming 
        /// </summary>
        void connectedDevice_ServicesDiscovered(object sender, EventArgs e)
        {
            waitHandle.Set();
        }

        /// <summary>
        /// Picks the send method that fits the selected characteristic pair; a value outside the
        /// three enum members falls back to the BLE path.
        /// </summary>
        internal CommunicationExecutionResultState Communicate(byte[] requestBytes, out byte[] responseBytes)
        {
            switch (SelectedVvoCharacteristic)
            {
                case VvoCharacteristicsSelector.BleEncryption:
                    return CommunicateBleEncrypted(requestBytes, out responseBytes);
                case VvoCharacteristicsSelector.NotEncrypted:
                    return CommunicateNotEncrypted(requestBytes, out responseBytes);
                case VvoCharacteristicsSelector.Encrypted:
                    return CommunicateZalvarenEncrypted(requestBytes, out responseBytes);
            }
            return CommunicateBleEncrypted(requestBytes, out responseBytes);
        }

        /// <summary>
        /// Returns NoConnection when the token is cancelled or another call is already listening.
        /// It throws when the callback or the characteristics are missing. Otherwise it returns Ok
        /// with the collected bytes if the handler signals completion within CommunicationTimeout,
        /// and NoOrIncompleteResponse on a timeout or a write exception.
        /// </summary>
        internal CommunicationExecutionResultState CommunicateBleEncrypted(byte[] requestBytes, out byte[] responseBytes)
        {
            responseBytes = null;

            if (CheckIfCommunicationIsComplete == null)
                throw new ArgumentNullException("Callback CheckIfCommunicationIsComplete not set");
            if (cancel.IsCancellationRequested)
            {
                return CommunicationExecutionResultState.NoConnection;
            }
            if (listen)
            {
                return CommunicationExecutionResultState.NoConnection; // Telegramme werden ohne jede Trennung hintereinader übertragen
            }
            if ((ReadCharacteristic == null) || (WriteCharacteristic == null))
                throw new InvalidOperationException("No Connection (ReadCharacteristic == null)");
            if (!WriteCharacteristic.CanWrite)
            {
                throw new InvalidOperationException("WriteCharacteristic not writable)");
            }

            // LogRequest
            if (logger.IsLoggingEnabled)
            {
                logger.VvoRequest(ByteArray.BytesToHex(requestBytes), DateTime.Now);
            }

            CommunicationExecutionResultState state = CommunicationExecutionResultState.NoOrIncompleteResponse;
            // Fresh buffer per call, so bytes from an earlier, timed-out exchange are not mixed
            // into this response.
            responseData = new List<byte>();
            errorOccured = false;
            try
            {
                try
                {
                    listen = true; // vor der Anforderung, da sonst die Reihenfolge in unserem BT-Receivebuffer nicht stimmen kann und da die Antwort sofort da sein kann
                    waitHandle.Reset();
                    // An exception from Write is logged and sets errorOccured, so the method
                    // returns NoOrIncompleteResponse.
                    WriteCharacteristic.Write(requestBytes);
                    if (errorOccured) // bei notify schon im write errorOccured gesetzt falls disconnected
                        waitHandle.Set();
                    // A timeout leaves errorOccured true. A Set from the handler, from
                    // StopVvoUpdate or from Close makes it false here; after Close, the
                    // cancellation check below takes over.
                    errorOccured = !waitHandle.WaitOne(CommunicationTimeout);
                }
                catch (Exception ex)
                {
                    logger.Log("WriteCharacteristic failed", nameof(BluetoothVvoDeviceConnection), ex);
                    errorOccured = true;
                }
            }
            finally
            {
                // Lowered in finally, so notifications that arrive late are ignored and the next
                // call is not refused as busy.
                listen = false;
            }

            // Checked after the wait, so a wait that Close ended reports NoConnection and not a
            // result.
            if (cancel.IsCancellationRequested)
                return CommunicationExecutionResultState.NoConnection;

            if (errorOccured)
            {
                responseBytes = null;
                state = CommunicationExecutionResultState.NoOrIncompleteResponse;
                logger.Log("NoOrIncompleteResponse", nameof(BluetoothVvoDeviceConnection));

            }
            else
            {
                state = CommunicationExecutionResultState.Ok;
                // Copies the buffer, so the caller's array is unaffected by later appends.
                responseBytes = responseData.ToArray();
                // LogResponse
                if (logger.IsLoggingEnabled)
                {
                    logger.VvoResponse(ByteArray.BytesToHex(responseBytes), DateTime.Now);
                }

            }

            return state;
        }
        /// <summary>
        /// Same flow as CommunicateBleEncrypted, but on the 2004/2005 pair and with
        /// CommunicationTimeout4Encrypted. It shares the listen flag and
        /// ReadCharacteristic_ValueUpdated with the BLE path, so the two cannot overlap.
        /// </summary>
        internal CommunicationExecutionResultState CommunicateNotEncrypted(byte[] requestBytes, out byte[] responseBytes)
        {
            responseBytes = null;

            if (CheckIfCommunicationIsComplete == null)
                throw new ArgumentNullException("Callback CheckIfCommunicationIsComplete not set");
            if (cancel.IsCancellationRequested)
            {
                return CommunicationExecutionResultState.NoConnection;
            }
            if (listen)
            {
                return CommunicationExecutionResultState.NoConnection; // Telegramme werden ohne jede Trennung hintereinader übertragen
            }
            if ((ReadCharacteristicNotEncrypted == null) || (WriteCharacteristicNotEncrypted == null))
                throw new InvalidOperationException("No Connection (ReadCharacteristicNotEncrypted == null)");
            if (!WriteCharacteristicNotEncrypted.CanWrite)
            {
                throw new InvalidOperationException("WriteCharacteristicNotEncrypted not writable)");
            }

            // LogRequest
            if (logger.IsLoggingEnabled)
            {
                logger.VvoRequest(ByteArray.BytesToHex(requestBytes), DateTime.Now);
            }

            CommunicationExecutionResultState state = CommunicationExecutionResultState.NoOrIncompleteResponse;
            responseData = new List<byte>();
            errorOccured = false;
            try
            {
                try
                {
                    listen = true; // vor der Anforderung, da sonst die Reihenfolge in unserem BT-Receivebuffer nicht stimmen kann und da die Antwort sofort da sein kann
                    waitHandle.Reset();
                    WriteCharacteristicNotEncrypted.Write(requestBytes);
                    if (errorOccured) // bei notify schon im write errorOccured gesetzt falls disconnected
                        waitHandle.Set();
                    // Times out after CommunicationTimeout4Encrypted, 5000 ms by default, not
                    // after CommunicationTimeout.
                    errorOccured = !waitHandle.WaitOne(CommunicationTimeout4Encrypted);
                }
                catch (Exception ex)
                {
                    logger.Log("WriteCharacteristicNotEncrypted failed", nameof(BluetoothVvoDeviceConnection), ex);
                    errorOccured = true;
                }
            }
            finally
            {
                listen = false;
            }

            if (cancel.IsCancellationRequested)
                return CommunicationExecutionResultState.NoConnection;

            if (errorOccured)
            {
                responseBytes = null;
                state = CommunicationExecutionResultState.NoOrIncompleteResponse;
                logger.Log("NoOrIncompleteResponse", nameof(BluetoothVvoDeviceConnection));

            }
            else
            {
                state = CommunicationExecutionResultState.Ok;
                responseBytes = responseData.ToArray();
                // LogResponse
                if (logger.IsLoggingEnabled)
                {
                    logger.VvoResponse(ByteArray.BytesToHex(responseBytes), DateTime.Now);
                }

            }

            return state;
        }
        /// <summary>
        /// Encrypts the request with the manager, writes it to the encrypted write characteristic
        /// and waits up to CommunicationTimeout4Encrypted. The encrypted handler hands each
        /// notification chunk, together with responseData, to EvalResponse and sets the handle when
        /// that reports the response finished. The result states follow the same rules as the other
        /// two send methods.
        /// </summary>
        internal CommunicationExecutionResultState CommunicateZalvarenEncrypted(byte[] requestBytes, out byte[] responseBytes)
        {
            responseBytes = null;

            if (CheckIfCommunicationIsComplete == null)
                throw new ArgumentNullException("Callback CheckIfCommunicationIsComplete not set");
            if (cancel.IsCancellationRequested)
            {
                return CommunicationExecutionResultState.NoConnection;
            }
            if (listenZalvarenEncrypted)
            {
                return CommunicationExecutionResultState.NoConnection; // Telegramme werden ohne jede Trennung hintereinader übertragen
            }
            if ((ReadCharacteristicZalvarenEncrypted == null) || (ReadCharacteristicZalvarenEncrypted == null))
                throw new InvalidOperationException("No Connection (ReadCharacteristic == null)");
            if (!WriteCharacteristicZalvarenEncrypted.CanWrite)
            {
                throw new InvalidOperationException("ReadCharacteristicZalvarenEncrypted not writable)");
            }

            // encrypt
            byte[] encRequestBytes = vvoEncryptionManager.Encrypt(requestBytes);


            // LogRequest
            if (logger.IsLoggingEnabled)
            {
                logger.VvoRequest(ByteArray.BytesToHex(requestBytes), DateTime.Now);
            }

            // Prepared before listenZalvarenEncrypted is raised, so the manager is ready before
            // any notification can reach EvalResponse.
            vvoEncryptionManager.InitResponse();
            CommunicationExecutionResultState state = CommunicationExecutionResultState.NoOrIncompleteResponse;
            responseData = new List<byte>();
            errorOccured = false;
            try
            {
                try
                {
                    listenZalvarenEncrypted = true; // vor der Anforderung, da sonst die Reihenfolge in unserem BT-Receivebuffer nicht stimmen kann und da die Antwort sofort da sein kann
                    waitHandle.Reset();
                    WriteCharacteristicZalvarenEncrypted.Write(encRequestBytes);
                    if (errorOccured) // bei notify schon im write errorOccured gesetzt falls disconnected
                        waitHandle.Set();
                    errorOccured = !waitHandle.WaitOne(CommunicationTimeout4Encrypted);
                }
                catch (Exception ex)
                {
                    logger.Log("WriteCharacteristicZalvarenEncrypted failed", nameof(BluetoothVvoDeviceConnection), ex);
                    errorOccured = true;
                }
            }
            finally
            {
                // Lowered in finally, so a late encrypted chunk is not passed to EvalResponse
                // after the wait has ended.
                listenZalvarenEncrypted = false;
            }

            if (cancel.IsCancellationRequested)
                return CommunicationExecutionResultState.NoConnection;

            if (errorOccured)
            {
                responseBytes = null;
                state = CommunicationExecutionResultState.NoOrIncompleteResponse;
                logger.Log("NoOrIncompleteResponse", nameof(BluetoothVvoDeviceConnection));
            }
            else
            {
                state = CommunicationExecutionResultState.Ok;
                responseBytes = responseData.ToArray();

                // LogResponse
                if (logger.IsLoggingEnabled)
                {
                    logger.VvoResponse(ByteArray.BytesToHex(responseBytes), DateTime.Now);
                }

            }

            return state;
        }

        /// <summary>
        /// Serves both the BLE read characteristic and the NotEncrypted one. Each chunk is
        /// appended, and the callback sees the whole buffer every time. For example, a response
        /// split into chunks of 20, 20 and 12 bytes is checked at 20, 40 and 52 bytes, and the
        /// handle is set once the callback returns true.
        /// </summary>
        void ReadCharacteristic_ValueUpdated(object sender, CharacteristicReadEventArgs e)
        {
            if (cancel.IsCancellationRequested)
                return;
            if (listen)
            {
                responseData.AddRange(e.Characteristic.Value);

                if (CheckIfCommunicationIsComplete != null)
                {
                    if (CheckIfCommunicationIsComplete(responseData.ToArray()))
                        waitHandle.Set();
                }
                else
                {
                    // Without a callback, completeness cannot be judged, so the wait is ended at
                    // once and marked as failed.
                    errorOccured = true; // Error wenn nicht fertig
                    waitHandle.Set();
                }
            }
        }

        /// <summary>
        /// No cancellation check here; Close ends the wait through the handle, and the send method
        /// then reports NoConnection.
        /// </summary>
        void ReadCharacteristicZalvarenEncrypted_ValueUpdated(object sender, CharacteristicReadEventArgs e)
        {
            if (listenZalvarenEncrypted)
            {
                bool isFinish = vvoEncryptionManager.EvalResponse(e.Characteristic.Value, responseData);
                if (isFinish)
                {
                    waitHandle.Set();
                }
            }
        }

        /// <summary>
        /// Created in the constructor and filled by ReadCharacteristicValues; GetDeviceInformation
        /// returns this same object, so callers see later reads.
        /// </summary>
        BluetoothDeviceInformation deviceInformation;
        public BluetoothDeviceInformation GetDeviceInformation()
        {
            return deviceInformation;
        }

        /// <summary>
        /// True once discovery has found the VVO service.
        /// </summary>
        public bool IsVvo { get { return vvoService != null; } }
        public bool IsCancelled { get { return cancel.IsCancellationRequested; } }

        IService deviceInformationService { get; set; }
        IService vvoService { get; set; }
    }
}
