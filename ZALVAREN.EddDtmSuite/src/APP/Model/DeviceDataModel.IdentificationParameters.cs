/*
 * Builds and loads the device data model's identification and reference data. The constructor sets
 * a disconnected default state and narrows feature flags using the branch configuration from the
 * IoC container. The static helpers append VVO and VVO G3 read transactions for identification and
 * version data to a caller's transaction list, and some also add matching read-only parameters,
 * chosen by platform. The loaders unpack gzip XML resources and deserialize them into picture
 * label infos and the supported device-type list. The constructor must run first, because
 * LoadAllPictureLabelInfos and LoadParameterDefinitionsForDeviceType use the compression and
 * logger services it resolves.
 */
namespace ZALVAREN.EddDtmSuite.APP.Model
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Serialization;
    using ZALVAREN.APP.ServiceInterface;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.Text;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;
    using DtmLib = CyraRen.DtmXmlsLib;
    using Zalvaren.App.Logging;
    using Zalvaren.App.Core.Ioc;
    using Zalvaren.App.Core.Helper;
    using Zalvaren.App.Core.Enums;
    using System.Collections.Generic;
    using Zalvaren.App.Core.Helper.Interfaces;

    public partial class DeviceDataModel : IDiagnosis
    {
        private uint _lastEventId = 1u;
        private uint _lastSecurityEventId = 1u;
        private uint _lastParameterChangeId = 1u;
        /// <summary>
        /// Per-instance lock used by LoadParameterDefinitionsForDeviceType, so at most one
        /// definition load runs at a time on a given model; loads on different instances are not
        /// serialized against each other.
        /// </summary>
        private object _lockObject = new object();

        /// <summary>
        /// Starts with no parent device, the State NotConnected, no stored echo curve and an empty
        /// measurement-value cache flagged for update, then applies the configuration-dependent
        /// settings below.
        /// </summary>
        public DeviceDataModel() : base()
        {
            ParentDevice = null;
            VvoParameterRevision = int.MaxValue;
            State = States.NotConnected;
            DeviceSerialnumberForAuthentication = null;
            UsePinGeneratorForPlicscomPin = false;
            StoredEchoCurve = null;
            StoredEchoCurveSettings = null;
            _measurementValuesListCache = null;
            _measurementValuesListCacheNeedsUpdate = true;
            CurrentHashTemp = null;
            _parameterChangeCounters = new Dictionary<string, long>();
            
            // Resolved at construction time, so IAppConfiguration must already be registered in
            // the IoC container before any DeviceDataModel is created.
            var appConfiguration = Ioc.Current.GetInstance<IAppConfiguration>();
            BranchConfiguration config = appConfiguration.CurrentBranchConfiguration;
            // Each flag is ANDed with its current value, so configuration can only switch a
            // feature off here, never on; for example, with BranchId 3 both
            // FeatureEnableBerechnungsassistent and FeatureFlagAutoServiceLogin become false
            // whatever they were before.
            FeatureShowBerechnungsassistent = FeatureShowBerechnungsassistent && (config.EnvironmentType != EnvironmentType.Live);
            FeatureEnableBerechnungsassistent = FeatureEnableBerechnungsassistent && (config.BranchId == 0);
            FeatureFlagAutoServiceLogin = FeatureFlagAutoServiceLogin && (config.BranchId == 0);
            // Only iOS tablets are affected; on every other idiom or platform
            // CommunicateInSleepState keeps whatever value it already had.
            if ((Xamarin.Forms.Device.Idiom == Xamarin.Forms.TargetIdiom.Tablet) && (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS))
            {
                // FS4 high gives iOS timeout at start of sleep  => no sleep communication => only one network data request
                // (but also a connection check every 30 seconds...)
                CommunicateInSleepState = false;
            }

            // _unzipper is needed by LoadAllPictureLabelInfos and _logger by
            // LoadParameterDefinitionsForDeviceType, so both must be set before those methods are
            // called.
            _unzipper = Ioc.Current.GetInstance<ICompression>();
            _logger = Ioc.Current.GetInstance<IAppEventLogger>();
        }

        /// <summary>
        /// The platform decides which groups are appended. Null or empty adds every group, "P2"
        /// adds the common and P2 groups, and "P3" adds the common group plus the G3 identification
        /// block. Any other value adds only the five common transactions below.
        /// </summary>
        private static void AddIdentificationParameters(Transactions transactionList, Parameters parameterList,string plattform = null)
        {
            AddIdentParameter("VVO1.93.0", 93, new VvoIndex[] { new VvoIndexConst() { IndexValue = 0 } }, false, VvoTransaction.VVODataTypes.OctetString, transactionList, parameterList);
            AddIdentParameter("VVO2.10.2.0", 10, new VvoIndex[] { new VvoIndexConst() { IndexValue = 2 }, new VvoIndexConst() { IndexValue = 0 } }, true, VvoTransaction.VVODataTypes.Unsigned16, transactionList, parameterList);
            AddIdentParameter("VVO2.10.2.1", 10, new VvoIndex[] { new VvoIndexConst() { IndexValue = 2 }, new VvoIndexConst() { IndexValue = 1 } }, true, VvoTransaction.VVODataTypes.Unsigned16, transactionList, parameterList);
            AddIdentParameter("VVO2.10.2.2", 10, new VvoIndex[] { new VvoIndexConst() { IndexValue = 2 }, new VvoIndexConst() { IndexValue = 2 } }, true, VvoTransaction.VVODataTypes.Unsigned16, transactionList, parameterList);
            AddIdentParameter("VVO2.10.2.3", 10, new VvoIndex[] { new VvoIndexConst() { IndexValue = 2 }, new VvoIndexConst() { IndexValue = 3 } }, true, VvoTransaction.VVODataTypes.Unsigned16, transactionList, parameterList);

            if (string.IsNullOrEmpty(plattform) || plattform == "P2")
            {
                AddIdentParameter("VVO1.93.7", 93, new VvoIndex[] { new VvoIndexConst() { IndexValue = 7 } }, false, VvoTransaction.VVODataTypes.OctetString, transactionList, parameterList);
                AddIdentParameter("VVO2.159.1.0.0", 159, new VvoIndex[] { new VvoIndexConst() { IndexValue = 1 }, new VvoIndexConst() { IndexValue = 0 }, new VvoIndexConst() { IndexValue = 0 } }, true, VvoTransaction.VVODataTypes.String, transactionList, parameterList);
                AddIdentParameter("VVO2.159.2.0.0", 159, new VvoIndex[] { new VvoIndexConst() { IndexValue = 2 }, new VvoIndexConst() { IndexValue = 0 }, new VvoIndexConst() { IndexValue = 0 } }, true, VvoTransaction.VVODataTypes.String, transactionList, parameterList);
                AddIdentParameter("VVO2.29.0", 29, new VvoIndex[] { new VvoIndexConst() { IndexValue = 0 } }, true, VvoTransaction.VVODataTypes.OctetString, transactionList, parameterList);

                // few parameter with unknown origin  
                AddIdentParameter("VVO2.10.0.0", 10, new VvoIndex[] { new VvoIndexConst() { IndexValue = 0 }, new VvoIndexConst() { IndexValue = 0 } }, true, VvoTransaction.VVODataTypes.Unsigned16, transactionList, null);
                // Like the call just above, passes null for the parameter list, so these three
                // transactions can be read but get no Parameter entry.
                AddIdentParameter("VVO2.10.0.1", 10, new VvoIndex[] { new VvoIndexConst() { IndexValue = 0 }, new VvoIndexConst() { IndexValue = 1 } }, true, VvoTransaction.VVODataTypes.Unsigned16, transactionList, null);
                AddIdentParameter("VVO2.10.0.2", 10, new VvoIndex[] { new VvoIndexConst() { IndexValue = 0 }, new VvoIndexConst() { IndexValue = 2 } }, true, VvoTransaction.VVODataTypes.Unsigned16, transactionList, null);
                // Unlike the other calls, the first index here is an enum-typed index, so its
                // value is not fixed in this code.
                AddIdentParameter("VVO2.41.X.0", 41, new VvoIndex[] { new VvoIndexEnum() { IndexType = VvoIndexEnum.IndexEnumType.DisplayUnitBarF }, new VvoIndexConst() { IndexValue = 0 } }, true, VvoTransaction.VVODataTypes.String, transactionList, parameterList);
            }

            // For P3, the G3 block is added only when no transaction yet carries
            // DeviceIdentification.ManufacturerID; when no platform is given, it is added without
            // that check.
            if (string.IsNullOrEmpty(plattform) || ((plattform == "P3") && (transactionList.GetItemForContent("DeviceIdentification.ManufacturerID") == null)))
            {
                // A single read transaction at G3 index 1 carries seven contents of mixed widths;
                // no Parameter entries are created for them, unlike in AddIdentParameter.
                var traP3 = new VvoG3Transaction()
                {
                    Index = 1,
                    Name = "DeviceIdentification",
                    Handling = Transaction.HandlingType.Read,
                    Content = new[]{
                        new TransactionContent() { ParameterName = "DeviceIdentification.ManufacturerID", DataType = VvoTransaction.VVODataTypes.Unsigned32 },
                        new TransactionContent() { ParameterName = "DeviceIdentification.DeviceType", DataType = VvoTransaction.VVODataTypes.Unsigned32 },
                        new TransactionContent() { ParameterName = "DeviceIdentification.FieldbusType", DataType = VvoTransaction.VVODataTypes.Unsigned16 },
                        new TransactionContent() { ParameterName = "DeviceIdentification.SensorType", DataType = VvoTransaction.VVODataTypes.Unsigned16 },
                        new TransactionContent() { ParameterName = "DeviceIdentification.SerialNumber", DataType = VvoTransaction.VVODataTypes.Unsigned32 },
                        new TransactionContent() { ParameterName = "DeviceIdentification.DTM_ID", DataType = VvoTransaction.VVODataTypes.Unsigned32 },
                        new TransactionContent() { ParameterName = "DeviceIdentification.DeviceRevision", DataType = VvoTransaction.VVODataTypes.OctetString }
                    }
                };
                transactionList.Items.Add(traP3);
                // DeviceName (G3 index 2) and DeviceTag (G3 index 11) are each added only if no
                // existing transaction already has that content; both are read as 20-element ASCII
                // strings.
                if (transactionList.GetItemForContent("Identification.DeviceName") == null)
                {
                    traP3 = new VvoG3Transaction()
                    {
                        Index = 2,
                        Name = "Identification.DeviceName",
                        Handling = Transaction.HandlingType.Read,
                        Content = new[]{
                            new TransactionContent() { ParameterName = "Identification.DeviceName", DataType = VvoTransaction.VVODataTypes.AsciiString, ArrayLength = 20 }
                        }
                    };
                    transactionList.Items.Add(traP3);
                }
                if (transactionList.GetItemForContent("Identification.DeviceTag")==null)
                {
                    traP3 = new VvoG3Transaction()
                    {
                        Index = 11,
                        Name = "Identification.DeviceTag",
                        Handling = Transaction.HandlingType.Read,
                        Content = new[]{
                            new TransactionContent() { ParameterName = "Identification.DeviceTag", DataType = VvoTransaction.VVODataTypes.AsciiString, ArrayLength = 20 }
                        }
                    };
                    transactionList.Items.Add(traP3);
                }
            }

            // These four transactions are built inline and get no Parameter entries. VVO1.100 is a
            // 64-element visible string, and VVO1.7 and VVO2.47 have no index list.
            if (string.IsNullOrEmpty(plattform) || plattform == "P2")
            { 
                VvoTransaction tra = new VvoTransaction()
                {
                    Content = new[]
                    {
                        new TransactionContent() { ArrayLength= 64, DataType= VvoTransaction.VVODataTypes.VisibleString, ParameterName="VVO1.100" }
                    },
                    Name = "VVO1.100",
                    Escape = 0,
                    Number = 100,
                    IndexList= new VvoIndex[] { new VvoIndexConst() { IndexValue = 0 } }
                };
                transactionList.Items.Add(tra);
                // Escape follows the same mapping as in AddIdentParameter: 0 for the VVO1
                // transactions and 1 for the VVO2 ones.
                tra = new VvoTransaction()
                {
                    Content = new[]
                    {
                        new TransactionContent() { ArrayLength= 0, DataType= VvoTransaction.VVODataTypes.Unsigned16, ParameterName="VVO1.7" }
                    },
                    Name = "VVO1.7",
                    Escape = 0,
                    Number = 7,
                    IndexList = null
                };
                transactionList.Items.Add(tra);
                tra = new VvoTransaction()
                {
                    Content = new[]
                    {
                        new TransactionContent() { ArrayLength= 0, DataType= VvoTransaction.VVODataTypes.VisibleString, ParameterName="VVO2.47" }
                    },
                    Name = "VVO2.47",
                    Escape = 1,
                    Number = 47,
                    IndexList = null
                };
                transactionList.Items.Add(tra);
                tra = new VvoTransaction()
                {
                    Content = new[]
                    {
                        new TransactionContent() { ArrayLength= 0, DataType= VvoTransaction.VVODataTypes.Unsigned16, ParameterName="VVO2.20" }
                    },
                    Name = "VVO2.20",
                    Escape = 1,
                    Number = 20,
                    IndexList = new VvoIndex[] { new VvoIndexConst() { IndexValue = 0 } }
                };
                transactionList.Items.Add(tra);
            }
        }

        /// <summary>
        /// Appends one G3 read transaction at index 12 holding ten software and hardware version
        /// contents; the name check below makes repeated calls add it only once.
        /// </summary>
        private static void AddPointBar2x3xVersionParameters(Transactions transactionList, Parameters parameterList)
        {
            var traP3 = new VvoG3Transaction()
            {
                Index = 12,
                Name = "DeviceVersionInfoBar2030",
                Handling = Transaction.HandlingType.Read,
                Content = new[]{
                    new TransactionContent() { ParameterName = "DeviceVersionInfo_SW_VersionSystem", DataType = VvoTransaction.VVODataTypes.Unsigned16 },
                    new TransactionContent() { ParameterName = "DeviceVersionInfo_SW_VersionFunction", DataType = VvoTransaction.VVODataTypes.Unsigned16 },
                    new TransactionContent() { ParameterName = "DeviceVersionInfo_SW_VersionError", DataType = VvoTransaction.VVODataTypes.Unsigned16 },
                    new TransactionContent() { ParameterName = "DeviceVersionInfo_SW_VersionCustomer", DataType = VvoTransaction.VVODataTypes.Unsigned16 },
                    new TransactionContent() { ParameterName = "DeviceVersionInfo_SW_Version", DataType = VvoTransaction.VVODataTypes.Unsigned32 },
                    new TransactionContent() { ParameterName = "DeviceVersionInfo_HW_VersionSystem", DataType = VvoTransaction.VVODataTypes.Unsigned16 },
                    new TransactionContent() { ParameterName = "DeviceVersionInfo_HW_VersionFunction", DataType = VvoTransaction.VVODataTypes.Unsigned16 },
                    new TransactionContent() { ParameterName = "DeviceVersionInfo_HW_VersionError", DataType = VvoTransaction.VVODataTypes.Unsigned16 },
                    new TransactionContent() { ParameterName = "DeviceVersionInfo_HW_VersionCustomer", DataType = VvoTransaction.VVODataTypes.Unsigned16 },
                    new TransactionContent() { ParameterName = "DeviceVersionInfo_HW_Version", DataType = VvoTransaction.VVODataTypes.Unsigned32 }
                }
            };
            // Duplicates are detected by transaction name here, whereas
            // AddIdentificationParameters checks by content name.
            if (!transactionList.Items.Exists(t => t.Name == traP3.Name))
            {
                transactionList.Items.Add(traP3);
            }
        }

        /// <summary>
        /// Escape is 1 for VVO2 and 0 for VVO1, and ArrayLength is always 0. The optional parameter
        /// is always typed STRING whatever vVODataTypes is; for example, an Unsigned16 transaction
        /// still gets a STRING parameter. It is tied to its transaction through the TransactionName
        /// property, which holds the same name.
        /// </summary>
        private static void AddIdentParameter(string name, int parameterNo, VvoIndex[] index, bool isVvo2, VvoTransaction.VVODataTypes vVODataTypes, Transactions transactionList, Parameters parameterList)
        {
            var tra = new VvoTransaction()
            {
                Content = new[]
                {
                    new TransactionContent() { ArrayLength= 0, DataType= vVODataTypes, ParameterName=name }
                },
                Name = name,
                Escape = (byte)((isVvo2) ? 1 : 0),
                Number = parameterNo,
                IndexList = index
            };
            transactionList.Items.Add(tra);
            if (parameterList != null)
            {
                Parameter par = new Parameter()
                {
                    DtmDataType = InstanceVariables.InstanceDataTypes.STRING,
                    Name = name,
                    PropertyList =
                    {
                        new ElementPropertyConst { Name = "TransactionName", ReturnType = Editor.KnownProperty.AttributeReturnTypes.tString, ConstValue = name },
                        new ElementPropertyConst { Name = "ReadOnly", ReturnType = Editor.KnownProperty.AttributeReturnTypes.tInt, ConstValue = "1" },
                        new ElementPropertyConst { Name = "UploadException", ReturnType = Editor.KnownProperty.AttributeReturnTypes.tDouble, ConstValue = "1" }
                    }
                };
                parameterList.Items.Add(par);
            }
        }

        /// <summary>
        /// Loads only once: if AllPictureLabelInfos is already set, it returns true without
        /// touching the resource. Otherwise it returns true only when unzipping succeeds and
        /// deserialization yields a non-null object.
        /// </summary>
        public bool LoadAllPictureLabelInfos()
        {
            bool loadOk = true;
            if (AllPictureLabelInfos == null)
            {
                // Assumes failure until deserialization succeeds, so a failed unzip also returns
                // false.
                loadOk = false;

                string xmlStream = @"Xml/PictureLabelInfos.xml.gz";
                using (Stream xmlStreamZipped = DtmLib.GetStreamOfFile(xmlStream))
                using (Stream xmlStreamUnzipped = new MemoryStream())
                {
                    bool unZippedOk = _unzipper.GetSingleFileAsStream(xmlStreamZipped, xmlStreamUnzipped);
                    if (unZippedOk)
                    {
                        var ser2 = new XmlSerializer(typeof(AllPictureLabelInfos));
                        try
                        {
                            AllPictureLabelInfos = (AllPictureLabelInfos)ser2.Deserialize(xmlStreamUnzipped);
                            loadOk = (AllPictureLabelInfos != null);
                        }
                        catch
                        {
                            // Any deserialization exception is swallowed and reported as false,
                            // leaving AllPictureLabelInfos null; the using blocks still dispose
                            // both streams on this return.
                            return false;
                        }
                    }
                }
            }
            return loadOk;
        }

        /// <summary>
        /// Static, so it resolves ICompression from the IoC container itself instead of using the
        /// instance field _unzipper. It writes the shared SupportedDeviceTypeList.
        /// </summary>
        internal static void LoadSupportedDeviceTypeList()
        {
            string xmlStream = @"Xml/DeviceIcons.xml.gz";
            using (Stream xmlStreamZipped = DtmLib.GetStreamOfFile(xmlStream))
            using (Stream xmlStreamUnzipped = new MemoryStream())
            {
                bool unzipOk = Ioc.Current.GetInstance<ICompression>().GetSingleFileAsStream(xmlStreamZipped, xmlStreamUnzipped);
                if (unzipOk)
                {
                    var ser2 = new XmlSerializer(typeof(DeviceIconInfos));
                    try
                    {
                        SupportedDeviceTypeList = (DeviceIconInfos)ser2.Deserialize(xmlStreamUnzipped);
                    }
                    catch
                    {
                        // A deserialization failure clears the list; if unzipping fails instead,
                        // the list keeps its previous value.
                        SupportedDeviceTypeList = null;
                    }
                }
            }
            // Adds this one entry only when the list exists and the XML did not already define the
            // key, so an entry loaded from the file takes precedence.
            if (SupportedDeviceTypeList != null && !SupportedDeviceTypeList.ContainsKey("163011")) SupportedDeviceTypeList.Add("163011", "F-IoT-Terminal.png");
        }

        /// <summary>
        /// Both arguments are optional; a null dtmId is logged as the initialization load. The real
        /// work is done by ExecuteLoadParameterDefinitionsForDeviceType, whose result is returned
        /// unchanged.
        /// </summary>
        public bool LoadParameterDefinitionsForDeviceType(string dtmId = null, VvoDevice device = null)
        {
            if (dtmId == null)
            {
                _logger.Log($"Loading XMLs initialization (DTM id is null)", "LoadParameterDefinitionsForDeviceType");
            }
            else
            {
                _logger.Log($"Loading XMLs for {dtmId}", "LoadParameterDefinitionsForDeviceType");
            }
            var res = false;
            // Holding _lockObject makes concurrent callers on the same instance wait, so their
            // loads run one after another rather than interleaving.
            lock (_lockObject)
            {
                res = this.ExecuteLoadParameterDefinitionsForDeviceType(dtmId, device);
            }
            return res;
        }
    }
}
