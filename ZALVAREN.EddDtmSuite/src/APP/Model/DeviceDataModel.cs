/*
 * Keeps the application-wide device model: a static current DeviceDataModel, static Bluetooth
 * adapters for real and simulated devices, and a shared reconnect manager. InitializeModels runs
 * first: it creates or reuses the real adapter, wires the device search model and prepares the
 * simulated adapter. PrepareForBleCommunication or PrepareForDemo then picks one adapter as the
 * active one, releases the previous model, builds a new one on a real or mock stack and hooks the
 * reconnect manager to it. Instance members hold device description data, callbacks and lazily
 * built lookups. Static helpers hash PIN data through delegates supplied from outside and add an
 * extra node to a parameter menu tree.
 */
using Robotics.Mobile.Core.Bluetooth.LE;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Logging;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.APP.ServiceInterface.KeyRingStorage;
using KeyRingStorage = ZALVAREN.APP.ServiceInterface.KeyRingStorage;
using ZALVAREN.EddDtmSuite.APP.Model.Mock;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using Zalvaren.App.Repository.Proxy;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using CyraRen;
using System.Linq;
using System.Xml;
using System.Reflection;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// The DeviceDataModel holds all business logic functions. These are not related to the device. Device related functions and data are collected in the VvoDeviceCommunication object.
    /// </summary>
    public partial class DeviceDataModel : IDiagnosis
    {
        private IEnumerable<MeasurementValueDescriptor> _measurementValuesListCache;
        private bool _measurementValuesListCacheNeedsUpdate;
        private List<EventHistoryItem> _accumulatedEventListCache = new List<EventHistoryItem>();

        /// <summary>
        /// DTM-Id of the current loaded device
        /// </summary>
        /// <remarks>
        /// new field, not existing in WPF or Android-version (VB) before (client server)
        /// </remarks>
        public static string DtmId { get; set; }

        public Parameters ParameterList { get; set; }
        public Transactions TransactionList { get; set; }
        public Treenodes ParameterTree { get; set; }
        public Pages Pages { get; set; }
        /// <summary>
        /// Type specificationl.
        /// </summary>
        public VvoDeviceTypeInfo TypeInfo { get; set; }
        public DtmContext Context { get; set; }
        public KeyRingStorage.IKeyRingStorage KeyRingStorageInterface { get; set; }

        public IApplicationSettings ApplicationSettings { get; set; }

        private ModbusRegister _modbusRegister;
        /// <summary>
        /// Built on first read and then reused. It is built with the static DeviceModel, not
        /// necessarily this instance, so it reflects whichever model was current at that first
        /// read.
        /// </summary>
        public ModbusRegister ModbusRegisterList
        {
            get
            {
                if (_modbusRegister == null)
                    _modbusRegister = new ModbusRegister(DeviceModel);
                return _modbusRegister;
            }
        }
        public ProgressPhase ProgressPhaseDefinition { get; set; }

        public byte[] CurrentHashTemp { get; internal set; }
        public GenericWizards WizardList { get; set; }
        public PictureInfos PictureInfosList { get; set; }
        public DeviceErrorCodes DeviceErrorCodesList { get; set; }

        /// <summary>
        /// These three delegates are assigned from outside before use. Sha256Hash and
        /// Generate4DigitBlePin call CreateSha256Hash directly, so calling them while it is
        /// unassigned throws.
        /// </summary>
        public static Func<int, byte[]> CreateRandomNumber { get; set; }
        public static Func<byte[], byte[]> CreateSha256Hash { get; set; }
        public static Func<byte[], byte[], byte[], byte[]> DecodeAes { get; set; }

        public static DeviceIconInfos SupportedDeviceTypeList { get; set; }

        private ICompression _unzipper;
        private IAppEventLogger _logger;
        public IAppEventLogger Logger => _logger;

        public InstanceVariables DevData { get; set; }

        private LedColorMap _ledColorMap;
        /// <summary>
        /// The color map is read from the embedded XML once and then cached. If the deserialized
        /// object is not a LedColorMap, the `as` cast gives null, the field stays null, and the
        /// next read parses the file again.
        /// </summary>
        public LedColorMap LedColorMap
        {
            get
            {
                if (_ledColorMap == null) 
                {
                    using (Stream stream = DtmXmlsLib.GetStreamOfFile("Xml/LedColors.xml")) 
                        _ledColorMap = GenericSerialization.ReadObjectFromXml(stream, typeof(LedColorMap)) as LedColorMap;
                }
                return _ledColorMap;
            }
        }

        public TextProvider Dictionary { get; set; }

        public Action<ProgressInformation> ProgressCallback { get; set; }

        public Action<ProgressInformation> PopupProgressCallback { get; set; }

        public Action AuthenticationFailedCallback { get; set; }

        public bool AuthenticationFailed { get; private set; }

        public Action<string, string, string> DeviceTagUpdateCallback { get; set; }
        public Action<string, byte[], long> AdvertisingEncryptionDataCallback { get; private set; }

        public VvoDeviceCommunication VvoCommunication { get; set; }

        private MyZalvarenCommunication _myZalvarenCommunication;
        /// <summary>
        /// Created on first access with the null-coalescing assignment and kept for the lifetime of
        /// this model.
        /// </summary>
        public MyZalvarenCommunication MyZalvarenCommunication
        {
            get => _myZalvarenCommunication ?? (_myZalvarenCommunication = new MyZalvarenCommunication());
        }

        public static IAdapter OsSpecificBluetoothAdapter { get; set; }

        private Dictionary<string, long> _parameterChangeCounters;

        /// <summary>
        /// This reads the static active adapter, so it reports the connection of whichever adapter
        /// the last Prepare call selected, real or simulated.
        /// </summary>
        public bool IsConnected => _bluetoothAdapter.IsConnected();
        public event Action OnAppSleep;
        public event Action OnAppResume;

        #region Sensor-DTM Variables
        private ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceRevisionInfos _devRevInfo;
        #endregion

        /// <summary>
        /// Returns null when no reconnect manager exists yet or when it has no active address.
        /// Otherwise it returns the manager's current address without copying it.
        /// </summary>
        public BtAddress ConnectedBluetoothDevice
        {
            get
            {
                if (_reconnectManager != null && _reconnectManager.ActiveBtDeviceAddress != null)
                {
                    return _reconnectManager.ActiveBtDeviceAddress;
                }

                return null;
            }
        }
        internal int VvoParameterRevision { get; set; }
        private AuthenticationManager _authentication;
        public static BluetoothAccessController BluetoothAccessController { get; private set; }

        private static BluetoothAdapterMock _bluetoothAdapterForSimulation;
        private static IBluetoothAdapter _bluetoothAdapterForCommunication;
        private static ReconnectManager _reconnectManager;
        /// <summary>
        /// Holds the single current model. PrepareForBleCommunication and PrepareForDemo replace
        /// it, after calling PrepareToRelease on the old one.
        /// </summary>
        public static DeviceDataModel DeviceModel { get; set; }

        public string DeviceSerialnumberForAuthentication { get; set; }
        public bool UsePinGeneratorForPlicscomPin { get; set; }

        public AllPictureLabelInfos AllPictureLabelInfos { get; set; }

        public static Func<Action<string>, long, bool> NewBlePinUiRequestForReconnect { get; set; }

        ReaderDataStatus _statusReaderData;
        private CancellationTokenSource _readStatusbarInfoCancel;

        /// <summary>
        /// Reconnection is allowed only while the shared static State is Ready. Every other state
        /// disables it, for every instance.
        /// </summary>
        internal bool ReconnectManagerIsEnabled
        {
            get { return State == States.Ready; }
        }

        /// <summary>
        /// We are in a phase where no communication to a device must take place.
        /// ReconnectManager must suspend all tests and the communication-scheduler must be paused.
        /// </summary>
        public static bool IsSleeping { get; set; }
        public static States State { get; private set; }
        public static bool BleConnectRunning { get; set; }

        public object StoredEchoCurve { get; set; }
        public object StoredImpedanceCurve { get; set; }

        public object StoredEchoCurveSettings { get; set; }
        public object StoredImpedanceCurveSettings { get; set; }

        /// <summary>
        /// In simulation, each read builds a new list from the demo devices, so changes made to one
        /// returned list do not persist. Otherwise it returns the search model's shared static list
        /// itself.
        /// </summary>
        public static List<VvoDevice> VvoDeviceList
        {
            get
            {
                return IsSimulation ? DemoDevices.GetDemoDeviceList().ToList() : BleDeviceSearchModel.VvoDeviceList;
            }
        }

        private static ParameterActivity _activity;
        public CommunicationScheduler Scheduler { get; private set; }

        public static bool IsSimulation { get; set; }

        /// <summary>
        /// Checks whether the PLICSCOM PIN generator has to be used for the given combination of device and bluetooth device.
        /// </summary>
        /// <param name="dtmId">DTM identifier id the currently connected device.</param>
        /// <param name="bluetoothDeviceDtmId">DTM identifier from advertising date of connected bluetooth device</param>
        public static bool CheckUsePinGeneratorForPlicscomPin(string dtmId, string bluetoothDeviceDtmId)
        {
            // PLICSCOM DTM -> 11260
            return (dtmId == "11260" || dtmId == "18260") && (bluetoothDeviceDtmId == "160765" || bluetoothDeviceDtmId == "160766");
        }

        public VvoGatewayDevice ParentDevice { get; set; }

        /// <summary>
        /// Setups the model for communication (BLE or HART) with a device
        /// </summary>
        /// <param name="searchModel"></param>
        /// <param name="roboticsBluetoothAdapter"></param>
        /// <param name="IsAndroid"></param>
        public static void InitializeModels(ref BleDeviceSearchModel searchModel, IAdapter roboticsBluetoothAdapter, bool IsAndroid)
        {
            // When the manufacturer name, lowercased and trimmed, starts with the listed prefix,
            // the flag is set; a null manufacturer leaves the flag unchanged.
            string m = Xamarin.Essentials.DeviceInfo.Manufacturer;
            if (m != null)
                IgnoreBluetoothConnectableInfo = m.ToLower().Trim().StartsWith("xiaomi");

            BluetoothAccessController = new BluetoothAccessController();

            // An existing real adapter is disconnected but kept. It is only created when null, so
            // the IsAndroid value from the first call stays in effect on later calls.
            if (_bluetoothAdapterForCommunication != null)
            {
                if (_bluetoothAdapterForCommunication.IsConnected())
                    _bluetoothAdapterForCommunication.Disconnect("InitializeModels remove old connections");
            }

            if (_bluetoothAdapterForCommunication == null)
            {
                _bluetoothAdapterForCommunication = new BluetoothAdapterV2(roboticsBluetoothAdapter) { IsAndroid = IsAndroid };
                ((BluetoothAdapterV2)_bluetoothAdapterForCommunication).CheckIfCommunicationIsComplete = (bytes) =>
                {
                    // A response counts as complete only when it has at least two bytes and its
                    // total length exceeds the value of its second byte. For example, {0x01, 0x03,
                    // a, b} is complete because 4 > 3, while {0x01, 0x03, a} is not because 3 <=
                    // 3.
                    if (bytes == null)
                        return false;
                    if (bytes.Length < 2)
                        return false;
                    if (bytes.Length <= bytes[1])
                        return false;
                    return true;
                };
            }

            searchModel = new BleDeviceSearchModel(_bluetoothAdapterForCommunication, BluetoothAccessController);
            BleDeviceSearchModel.Initialize(false);

            // The factory prefers the current model's stack adapter over the static one. The
            // non-BLE branch dereferences DeviceModel, so it needs a prepared model to exist.
            searchModel.CreateDeviceIdentificationFactory = (selection) =>
            {
                IBluetoothAdapter bluetoothAdapter = _bluetoothAdapterForCommunication;
                if (DeviceModel != null)
                    bluetoothAdapter = DeviceModel.VvoCommunication.VvoStack.BluetoothAdapter;
                return selection == DeviceIdentification.IdentBle ?
                new BleDeviceIdentification().InitializeBle(bluetoothAdapter) :
                new VvoDeviceIdentification().Initialize(DeviceModel.VvoCommunication.VvoStack);
            };

            // The simulated adapter is disconnected before InitSimuDevices reloads its test data,
            // so no simulated session survives reinitialization.
            if (_bluetoothAdapterForSimulation != null)
            {
                if (_bluetoothAdapterForSimulation.IsConnected())
                    _bluetoothAdapterForSimulation.Disconnect("");
            }
            InitSimuDevices();
            BleConnectRunning = false;
        }

        public static void InitSimuDevices()
        {
            // The mock adapter is created only once. Later calls just reload its test data, and
            // scan delay simulation stays enabled from the first creation.
            if (_bluetoothAdapterForSimulation == null)
            {
                _bluetoothAdapterForSimulation = new BluetoothAdapterMock();
                _bluetoothAdapterForSimulation.InitializeTestData();
                _bluetoothAdapterForSimulation.SimulateScanTime = true;
            }
            else
            {
                _bluetoothAdapterForSimulation.InitializeTestData();
            }

            LoadSupportedDeviceTypeList();
        }

        /// <summary>
        /// Relies on InitializeModels having created the communication adapter, since that adapter
        /// becomes the active one here. Steps run in order: disconnect the old active adapter,
        /// switch adapters, stop or create the reconnect manager, release the old model, then build
        /// the new model and its stack.
        /// </summary>
        public static void PrepareForBleCommunication(IKeyRingStorage keyRingStorage, IApplicationSettings applicationSettings, Action<string, string, string> deviceTagUpdateCallback, Action<string, byte[], long> advertisingEncryptionDataCallback)
        {
            if (_bluetoothAdapter != null)
            {
                if (_bluetoothAdapter.IsConnected())
                    _bluetoothAdapter.Disconnect("PrepareForBleCommunication remove old connections");
            }

            _bluetoothAdapter = _bluetoothAdapterForCommunication;

            // A reused manager is cancelled first so its pending checks do not run against the
            // model about to be replaced.
            if (_reconnectManager == null)
                _reconnectManager = new ReconnectManager();
            else
                _reconnectManager.Cancel();

            _reconnectManager.BluetoothAdapter = _bluetoothAdapter;

            if (DeviceModel != null)
            {
                DeviceModel.PrepareToRelease();
            }
            DeviceModel = new DeviceDataModel();

            BleConnectRunning = false;
            IsSimulation = false;
            // The stack is given the new model before VvoDeviceCommunication.Initialize, so the
            // communication object works with this model, not the released one.
            VvoStack vvoStack = new VvoStack();
            vvoStack.BluetoothAdapter = _bluetoothAdapter;
            vvoStack.DeviceModel = DeviceModel;
            VvoDeviceIdentification vvoDeviceIdentification = new VvoDeviceIdentification();
            vvoDeviceIdentification.Initialize(vvoStack);

            // The token counter is reset before the new communication object is built, so token
            // numbering starts over for the new session.
            VvoDeviceCommunication.CommunicationToken.ResetCounter();

            VvoDeviceCommunication vvoDeviceCommunication = new VvoDeviceCommunication();
            vvoDeviceCommunication.Initialize(vvoStack);

            DeviceModel.SetKeyRingStorage(keyRingStorage, applicationSettings);
            DeviceModel.VvoCommunication = vvoDeviceCommunication;

            DeviceModel.Dictionary = TextManager.Dictionary;
            DeviceModel.LoadAllPictureLabelInfos();
            DeviceModel._authentication = new AuthenticationManager(DeviceModel);
            DeviceModel.DeviceTagUpdateCallback = deviceTagUpdateCallback;
            DeviceModel.AdvertisingEncryptionDataCallback = advertisingEncryptionDataCallback;

            if (DeviceModel.Scheduler != null)
                DeviceModel.Scheduler.Terminate();
            DeviceModel.Scheduler = new CommunicationScheduler();

            // This is assigned last, after the model's communication, authentication and scheduler
            // exist, because the reconnect manager calls back into exactly this instance.
            _reconnectManager.DoDeviceCheckAndAuthentication = DeviceModel.DoDeviceCheckAndAuthenticationAfterReconnect;
        }

        /// <summary>
        /// Mirrors PrepareForBleCommunication but activates the simulated adapter and a mock stack.
        /// IsSimulation is set true before the new model is created, and it takes no advertising
        /// encryption callback.
        /// </summary>
        public static void PrepareForDemo(IKeyRingStorage keyRingStorage, IApplicationSettings applicationSettings, Action<string, string, string> deviceTagUpdateCallback)
        {
            if (_bluetoothAdapter != null)
            {
                if (_bluetoothAdapter.IsConnected())
                    _bluetoothAdapter.Disconnect("");
            }

            _bluetoothAdapter = _bluetoothAdapterForSimulation;
            if (_reconnectManager == null)
                _reconnectManager = new ReconnectManager();
            else
                _reconnectManager.Cancel();

            _reconnectManager.BluetoothAdapter = _bluetoothAdapter;

            if (DeviceModel != null)
            {
                DeviceModel.PrepareToRelease();
            }

            IsSimulation = true;
            DeviceModel = new DeviceDataModel();
            BleConnectRunning = false;
            VvoStackMock vvoStack = new VvoStackMock();
            vvoStack.BluetoothAdapter = _bluetoothAdapter;
            vvoStack.DeviceModel = DeviceModel;
            VvoDeviceIdentification vvoDeviceIdentification = new VvoDeviceIdentification();
            vvoDeviceIdentification.Initialize(vvoStack);

            VvoDeviceCommunication.CommunicationToken.ResetCounter();

            VvoDeviceCommunication vvoDeviceCommunication = new VvoDeviceCommunication();
            vvoDeviceCommunication.Initialize(vvoStack);

            DeviceModel.SetKeyRingStorage(keyRingStorage, applicationSettings);
            DeviceModel.VvoCommunication = vvoDeviceCommunication;
            DeviceModel.Dictionary = TextManager.Dictionary;
            DeviceModel.LoadAllPictureLabelInfos();
            DeviceModel._authentication = new AuthenticationManager(DeviceModel);
            DeviceModel.DeviceTagUpdateCallback = deviceTagUpdateCallback;

            if (DeviceModel.Scheduler != null) DeviceModel.Scheduler.Terminate();
            DeviceModel.Scheduler = new CommunicationScheduler();

            _reconnectManager.DoDeviceCheckAndAuthentication = DeviceModel.DoDeviceCheckAndAuthenticationAfterReconnect;
        }

        public IBluetoothAdapter GetBluetoothAdapter()
        {
            return _bluetoothAdapter;
        }

        /// <summary>
        /// Terminates the scheduler and drops this model's references to communication, label data
        /// and UI callbacks, so a replaced model no longer reports progress, tag updates or
        /// authentication failures.
        /// </summary>
        public void PrepareToRelease()
        {
            if (Scheduler != null)
                Scheduler.Terminate();
            Scheduler = null;
            VvoCommunication = null;
            AllPictureLabelInfos = null;
            ProgressCallback = null;
            AuthenticationFailedCallback = null;
            DeviceTagUpdateCallback = null;
        }

        /// <summary>
        /// Hashes h followed directly by r as one byte sequence. For example, h = {1,2} and r = {3}
        /// are hashed as {1,2,3}. A null h throws in ToList.
        /// </summary>
        public static byte[] Sha256Hash(byte[] h, byte[] r)
        {
            List<byte> data = h.ToList();
            data.AddRange(r);
            byte[] hash = CreateSha256Hash(data.ToArray());
            return hash.ToArray();
        }

        public static byte[] Sha256Hash(byte[] h)
        {
            List<byte> data = h.ToList();
            byte[] hash = CreateSha256Hash(data.ToArray());
            return hash.ToArray();
        }

        /// <summary>
        /// The pin is padded to six decimal digits and hashed as ASCII characters; the first two
        /// hash bytes form a big-endian number. For example, pin 42 becomes "000042", and hash
        /// bytes 0x12, 0x34 give 0x12 * 256 + 0x34 = 4660. The result lies between 0 and 65535.
        /// </summary>
        public static uint Generate4DigitBlePin(uint pin)
        {
            string pinText = pin.ToString("000000");
            byte[] pinBytes = pinText.Select(ch => (byte)ch).ToArray();
            byte[] hash = Sha256Hash(pinBytes);
            return hash[0] * 256u + hash[1];
        }

        /// <summary>
        /// Return the serialnumber of the InstanceVariables. Work for HART- or BLE-Device.
        /// </summary>
        /// <param name="devData"> InstanceVariables of Device</param>
        /// <param name="preferAsciiSerialNumber"> Return the 32 Ascii-character long serialnumber ok the Device</param>
        /// <returns></returns>
        public static string GetSerialnumber(InstanceVariables devData, bool preferAsciiSerialNumber = false)
        {

            // The argument is built from the static DeviceModel, so the ASCII serial number comes
            // from the current model's variables, not from devData. This line throws when no model
            // is prepared.
            DtmMethodArgument devArg = DeviceModel.CreateDtmMethodArgument();
            var dtmMethods = DtmMethodsBase.GetFunctionsByNamespace(devArg.Context.FunctionNameSpace);

            string serialnumber = devData.GetVariable("Serialnumber").ValueStr;

            // The value read from devData is replaced only when the ASCII form is requested and
            // the DTM methods of the current function namespace report it as available; otherwise
            // the plain serial number is returned.
            if (preferAsciiSerialNumber && dtmMethods.SerialnumberAsciiAvailable())
            {
                var serNumbAscii = devArg.Variables.GetVariable("SerialNumberAscii_SerialNumberAscii");
                serialnumber = serNumbAscii.ValueStr;
            }
            return serialnumber;
        }

        /// <summary>
        /// Clears the static model, active adapter, access controller and reconnect manager so the
        /// next test starts without state from the previous one. The real and simulated adapters
        /// are kept.
        /// </summary>
        internal static void CleanupAfterUnitTest()
        {
            _bluetoothAdapter = null;
            BluetoothAccessController = null;
            DeviceModel = null;
            _reconnectManager = null;
        }

        /// <summary>
        /// Builds a menu node shown online and offline for every device type. It is inserted
        /// directly after the technician node under the first global root that has one, falling
        /// back to the monitoring node. If neither exists, it is appended as the last child of the
        /// top-level node labelled 3398; if that is missing too, the node is not added.
        /// </summary>
        private static void AddCustomerServiceMenu(Treenodes treenodes, DtmContext context)
        {
            Treenode customerService = new Treenode
            {
                Name = "CustomerService",
                PageName = String.Empty,
                DeviceTypes = "*",
                LabelId = "DoeJ_sId_220628_080033",
                UsedOnline = true,
                UsedOffline = true,
                DtmUser = "Kunde"
            };

            customerService.PropertyList.Add(new ElementPropertyConst
            {
                Name = "FontIcon",
                ConstValue = "0xE9A6",
                ReturnType = Editor.KnownProperty.AttributeReturnTypes.tString
            });

            customerService.PropertyList.Add(new ElementPropertyConst
            {
                Name = "FontIconColor",
                ConstValue = "ARGBColor:255:226:82:12",
                ReturnType = Editor.KnownProperty.AttributeReturnTypes.tString
            });

            // 100 = Global, 4872 = Supervisor (Maintenance), 4279 = Technician, 3312 = Monitoring mode
            bool founded = false;

            // Roots are searched in order and the loop stops at the first insertion. For example,
            // root items [A, 4279, B] become [A, 4279, CustomerService, B], because the node goes
            // at index 1 + 1 = 2.
            foreach (var root in treenodes.Items.Where(it => it.LabelId == "100"))
            {
                Treenode after = root.Items.FirstOrDefault(nd => nd.LabelId == "4279");

                if (after == null)
                {
                    after = root.Items.FirstOrDefault(nd => nd.LabelId == "3312");
                }

                if (after != null)
                {
                    var index = root.Items.IndexOf(after);
                    if (index > -1)
                    {
                        root.Items.Insert(index + 1, customerService);
                        founded = true;
                        break;
                    }
                }
            }

            // Reached only when no global root contained either anchor node, so the node is added
            // at most once.
            if (!founded)
            {
                Treenode after = treenodes.Items.FirstOrDefault(it => it.LabelId == "3398");
                if (after != null)
                {
                    after.Items.Add(customerService);
                }
            }
        }
    }
}
