/*
 * DtmContext holds the settings of one DTM session: user levels, tool paths, the FDT and
 * connection states, device and vendor data, and the naming of service record files. Serialize and
 * DeSerialize turn it into XML and back, with most scalars as attributes and the nested data
 * objects as child elements. Three setters copy their value into the environment-specific context,
 * and the message box helpers and OnError send their calls to that same object, so it is the link
 * between this class and the host. After a load, the XmlIgnore members (the function call object
 * and the four object-typed infos) are at their defaults and must be set again.
 */
namespace ZALVAREN.EddDtmSuite.Runtime
{
    using System.IO;
    using System.Xml.Serialization;
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
    using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;
    using ZALVAREN.EddDtmSuite.Runtime.Text;

    /// <summary>
    /// Session context shared by the runtime, saved and restored as XML. XmlSerializer uses the
    /// implicit parameterless constructor, and any constructor with parameters added here must keep
    /// a parameterless one beside it. Field initializers supply the values for attributes that are
    /// missing from the XML on load.
    /// </summary>
    public partial class DtmContext
    {
        private string languageId = "1033";
        private FdtTypes.FdtUsers fdtUser = FdtTypes.FdtUsers.Observer;
        private DtmUsers dtmUser = DtmUsers.Kunde;
        private bool fdtAdminFlag = false;
        private string dtmSystemTag = "";
        private string systemGuiLabel = "";
        /// <summary>
        /// dtmPath, viewerPath, toolsDataViewerImportPath, silPrinterPath and assemblyPath have no
        /// initializer, so they start as null, and XmlSerializer writes no attribute for a null
        /// string. A context that never had a path set keeps it null after a round trip.
        /// </summary>
        private string dtmPath;
        private string viewerPath;
        private string toolsDataViewerImportPath;
        private string silPrinterPath;
        private string assemblyPath;
        /// <summary>
        /// Starting in zombie means CommunicationPossible is false until the state is set.
        /// </summary>
        private FdtTypes.FdtStates dtmState = FdtTypes.FdtStates.zombie;
        /// <summary>
        /// typeData, onlineInfo and dtmVendor start as fresh objects, so their getters return
        /// non-null until a caller or a load assigns null. DeviceUnLocked reads onlineInfo without
        /// a null check.
        /// </summary>
        private DeviceTypeRelatedData typeData = new DeviceTypeRelatedData();
        private string deviceTypeDescriptionTextId = "";
        private string functionNameSpace = "";
        private string deviceTypeId = "";
        private OnlineDeviceTypeInfo onlineInfo = new OnlineDeviceTypeInfo();
        private string plattform = "";
        private bool privateDialogEnabled = true;
        private bool fdtLock;
        private string dtmProgId = "";
        private bool fdtLockPossible;
        private ConnectionStates connectionState = ConnectionStates.noCommSet;
        /// <summary>
        /// dtmVersion, dtmDate and helpFile also start as null, unlike most other strings here,
        /// which start as empty.
        /// </summary>
        private string dtmVersion;
        private string dtmCollection = "";
        private string dtmDate;
        private bool fdt121Frame = false;
        private string helpFile;
        private string exportFileExtension = "";
        private VendorInfo dtmVendor = new VendorInfo();
        private string dtmFamily = "";
        private int dtmLicence = 0;
        private string frameName = "";
        private string busTypeParent = "";
        private string parentDtmId = "";
        private DtmContext.ServiceRecordStates serviceRecordState = DtmContext.ServiceRecordStates.offline;
        private string serviceRecordFileName = "";
        private int serviceRecordFilePart = 0;
        private FieldbusProtocols connectedViaFieldbus = FieldbusProtocols.unknown;
        private bool pactwareDirectMode = false;
        /// <summary>
        /// Null here is the normal state. The FunctionCall getter then falls back to the namespace
        /// lookup.
        /// </summary>
        private IFunctionCall iFunc = null;
        private EnvironmentSpecificContext specificFunctionContext = new EnvironmentSpecificContext();
        private bool isApp = false;
        private object pictureInfos = null;
        private object allPictureLabelInfos = null;
        private object metApplications = null;
        private object iscoParshalFlumes = null;

        /// <summary>
        /// Not marked XmlIgnore, so it is written as a child element and replaced on load. Values
        /// that other setters copied into the old instance are not carried over to a new one.
        /// </summary>
        public EnvironmentSpecificContext SpecificFunctionContext
        {
            get
            {
                return this.specificFunctionContext;
            }
            set
            {
                // The setter accepts null. After that, the SystemGuiLabel and PrivateDialogEnabled
                // setters, SynchronizedModeActive for the six listed namespaces, and every message
                // box helper throw NullReferenceException. Only OnError checks for null.
                this.specificFunctionContext = value;
            }
        }

        /// <summary>
        /// Ignored by XML. While unset, the method class of FunctionNameSpace answers the calls.
        /// After DeSerialize the object-typed infos below are null and must be set again.
        /// </summary>
        [XmlIgnore]
        public IFunctionCall FunctionCall
        {
            get
            {
                // The fallback result is not stored in iFunc, so while iFunc is null the lookup
                // runs again on every read and follows any later change to FunctionNameSpace.
                return this.iFunc ?? DtmMethodsBase.GetFunctionsByNamespace(this.functionNameSpace);
            }
            set
            {
                // Assigning null switches back to the namespace lookup.
                this.iFunc = value;
            }
        }

        /// <summary>
        /// This and the next three object-typed properties take any value with no type check.
        /// Callers must cast on read and agree on the runtime type.
        /// </summary>
        [XmlIgnore]
        public object AllPictureLabelInfos
        {
            get
            {
                return this.allPictureLabelInfos;
            }
            set
            {
                this.allPictureLabelInfos = value;
            }
        }

        [XmlIgnore]
        public object MetApplications
        {
            get
            {
                return this.metApplications;
            }
            set
            {
                this.metApplications = value;
            }
        }

        [XmlIgnore]
        public object PictureInfos
        {
            get
            {
                return this.pictureInfos;
            }
            set
            {
                this.pictureInfos = value;
            }
        }

        [XmlIgnore]
        public object IscoParshalFlumes
        {
            get
            {
                return this.iscoParshalFlumes;
            }
            set
            {
                this.iscoParshalFlumes = value;
            }
        }

        /// <summary>
        /// TypeData, OnlineInfo and DtmVendor carry no XmlAttribute, so each is written as a nested
        /// child element holding that object's own serializable members.
        /// </summary>
        public DeviceTypeRelatedData TypeData
        {
            get
            {
                return this.typeData;
            }
            set
            {
                this.typeData = value;
            }
        }

        /// <summary>
        /// DeviceUnLocked reads LockState from this object, so assigning null here makes that
        /// property throw.
        /// </summary>
        public OnlineDeviceTypeInfo OnlineInfo
        {
            get
            {
                return this.onlineInfo;
            }
            set
            {
                this.onlineInfo = value;
            }
        }

        public VendorInfo DtmVendor
        {
            get
            {
                return this.dtmVendor;
            }
            set
            {
                this.dtmVendor = value;
            }
        }

        /// <summary>
        /// The enum is written as its member name, so renaming an FdtStates member breaks loading
        /// of XML saved with the old name.
        /// </summary>
        [XmlAttribute]
        public FdtTypes.FdtStates DtmState
        {
            get
            {
                return this.dtmState;
            }
            set
            {
                this.dtmState = value;
            }
        }

        /// <summary>
        /// True for online, communication_set, going_online and going_offline, and false for every
        /// other state.
        /// </summary>
        [XmlIgnore]
        public bool CommunicationPossible
        {
            get
            {
                // Worked cases: zombie fails all three inequality tests, enters the if, and
                // returns false from the going_offline check. online fails the first test, skips
                // the if, and returns true. going_offline enters the if and returns true.
                if (((this.dtmState != FdtTypes.FdtStates.online) && (this.dtmState != FdtTypes.FdtStates.communication_set)) && !(this.dtmState == FdtTypes.FdtStates.going_online))
                {
                    return (this.dtmState == FdtTypes.FdtStates.going_offline);
                }
                return true;
            }
        }

        [XmlAttribute]
        public ConnectionStates ConnectionState
        {
            get
            {
                return this.connectionState;
            }
            set
            {
                this.connectionState = value;
            }
        }

        [XmlAttribute]
        public string BusTypeParent
        {
            get
            {
                return this.busTypeParent;
            }
            set
            {
                this.busTypeParent = value;
            }
        }

        [XmlAttribute]
        public string ParentDtmId
        {
            get
            {
                return this.parentDtmId;
            }
            set
            {
                this.parentDtmId = value;
            }
        }

        [XmlAttribute]
        public string LanguageId
        {
            get
            {
                return this.languageId;
            }
            set
            {
                this.languageId = value;
            }
        }

        [XmlAttribute]
        public FdtTypes.FdtUsers FdtUser
        {
            get
            {
                return this.fdtUser;
            }
            set
            {
                this.fdtUser = value;
            }
        }

        /// <summary>
        /// This has no XmlAttribute, so it is written as a child element, unlike most other flags
        /// here.
        /// </summary>
        public bool FdtAdminFlag
        {
            get
            {
                return this.fdtAdminFlag;
            }
            set
            {
                this.fdtAdminFlag = value;
            }
        }

        [XmlAttribute]
        public DtmUsers DtmUser
        {
            get
            {
                return this.dtmUser;
            }
            set
            {
                this.dtmUser = value;
            }
        }

        [XmlAttribute]
        public string DtmSystemTag
        {
            get
            {
                return this.dtmSystemTag;
            }
            set
            {
                this.dtmSystemTag = value;
                // Also copies the tag into the environment-specific context at the time it is set.
                // If that context is null, the assignment throws.
                this.SpecificFunctionContext.DtmSystemTag = value;
            }
        }

        [XmlAttribute]
        public string SystemGuiLabel
        {
            get
            {
                return this.systemGuiLabel;
            }
            set
            {
                this.systemGuiLabel = value;
                // This setter writes the field directly, while DtmSystemTag goes through the
                // property. Both reach the same object because that getter only returns the field.
                this.specificFunctionContext.SystemGuiLabel = value;
            }
        }

        [XmlAttribute]
        public string DtmPath
        {
            get
            {
                return this.dtmPath;
            }
            set
            {
                this.dtmPath = value;
            }
        }

        [XmlAttribute]
        public string SilPrinterPath
        {
            get
            {
                return this.silPrinterPath;
            }
            set
            {
                this.silPrinterPath = value;
            }
        }

        [XmlAttribute]
        public string ViewerPath
        {
            get
            {
                return this.viewerPath;
            }
            set
            {
                this.viewerPath = value;
            }
        }

        [XmlAttribute]
        public string ToolsDataViewerImportPath
        {
            get
            {
                return this.toolsDataViewerImportPath;
            }
            set
            {
                this.toolsDataViewerImportPath = value;
            }
        }

        [XmlAttribute]
        public string AssemblyPath
        {
            get
            {
                return this.assemblyPath;
            }
            set
            {
                this.assemblyPath = value;
            }
        }

        [XmlAttribute]
        public string DtmFamily
        {
            get
            {
                return this.dtmFamily;
            }
            set
            {
                this.dtmFamily = value;
            }
        }

        [XmlAttribute]
        public string HelpFile
        {
            get
            {
                return this.helpFile;
            }
            set
            {
                this.helpFile = value;
            }
        }

        /// <summary>
        /// Defaults to 0 and is stored as an integer attribute. Nothing in this class reads it.
        /// </summary>
        [XmlAttribute]
        public int DtmLicence
        {
            get
            {
                return this.dtmLicence;
            }
            set
            {
                this.dtmLicence = value;
            }
        }

        [XmlAttribute]
        public string DtmCollection
        {
            get
            {
                return this.dtmCollection;
            }
            set
            {
                this.dtmCollection = value;
            }
        }

        /// <summary>
        /// This value also drives the FunctionCall fallback and SynchronizedModeActive. Both
        /// compare it exactly and case-sensitively, so "p3" is not treated as "P3".
        /// </summary>
        [XmlAttribute]
        public string FunctionNameSpace
        {
            get
            {
                return this.functionNameSpace;
            }
            set
            {
                this.functionNameSpace = value;
            }
        }

        [XmlAttribute]
        public string DeviceTypeId
        {
            get
            {
                return this.deviceTypeId;
            }
            set
            {
                this.deviceTypeId = value;
            }
        }

        [XmlAttribute]
        public string Plattform
        {
            get
            {
                return this.plattform;
            }
            set
            {
                this.plattform = value;
            }
        }

        [XmlAttribute]
        public bool PrivateDialogEnabled
        {
            get
            {
                return this.privateDialogEnabled;
            }
            set
            {
                this.privateDialogEnabled = value;
                // Like SystemGuiLabel, this mirrors the value into the current environment context
                // and throws if that context is null.
                this.specificFunctionContext.PrivateDialogEnabled = value;
            }
        }

        [XmlAttribute]
        public bool FdtLock
        {
            get
            {
                return this.fdtLock;
            }
            set
            {
                this.fdtLock = value;
            }
        }

        [XmlAttribute]
        public bool FdtLockPossible
        {
            get
            {
                return this.fdtLockPossible;
            }
            set
            {
                this.fdtLockPossible = value;
            }
        }

        [XmlAttribute]
        public bool Fdt121Frame
        {
            get
            {
                return this.fdt121Frame;
            }
            set
            {
                this.fdt121Frame = value;
            }
        }

        [XmlAttribute]
        public string DeviceTypeDescriptionTextId
        {
            get
            {
                return this.deviceTypeDescriptionTextId;
            }
            set
            {
                this.deviceTypeDescriptionTextId = value;
            }
        }

        [XmlAttribute]
        public string ExportFileExtension
        {
            get
            {
                return this.exportFileExtension;
            }
            set
            {
                this.exportFileExtension = value;
            }
        }

        /// <summary>
        /// DtmProgId, DtmVersion and DtmDate have no XmlAttribute, so they are written as child
        /// elements. A null DtmVersion or DtmDate is left out of the XML.
        /// </summary>
        public string DtmProgId
        {
            get
            {
                return this.dtmProgId;
            }
            set
            {
                this.dtmProgId = value;
            }
        }

        public string DtmVersion
        {
            get
            {
                return this.dtmVersion;
            }
            set
            {
                this.dtmVersion = value;
            }
        }

        public string DtmDate
        {
            get
            {
                return this.dtmDate;
            }
            set
            {
                this.dtmDate = value;
            }
        }

        [XmlAttribute]
        public string FrameName
        {
            get
            {
                return this.frameName;
            }
            set
            {
                this.frameName = value;
            }
        }

        [XmlAttribute]
        public DtmContext.ServiceRecordStates ServiceRecordState
        {
            get
            {
                return this.serviceRecordState;
            }
            set
            {
                this.serviceRecordState = value;
            }
        }

        /// <summary>
        /// Shown name with the part number appended, for example base "rec" with part 2 gives
        /// "rec(2)". Part 0 or less gives the base alone. Setting it resets the part to 0.
        /// </summary>
        [XmlIgnore]
        public string ServiceRecordFileName
        {
            get
            {
                // This reads the part through its property, and the property returns the same
                // field, so a negative part is treated like 0 and gives the bare base name.
                if (this.ServiceRecordFilePart <= 0)
                {
                    return this.serviceRecordFileName;
                }
                // With base "rec" and part 3, this gives "rec(3)". An empty base with part 3 gives
                // "(3)".
                return (this.serviceRecordFileName + "(" + this.ServiceRecordFilePart.ToString() + ")");
            }
            set
            {
                this.serviceRecordFileName = value;
                // Resetting the part here means assigning a new base name never carries over a
                // number that belonged to the old name.
                this.serviceRecordFilePart = 0;
            }
        }

        /// <summary>
        /// XML stores the base and the part separately. This setter does not reset the part, so a
        /// loaded part survives whatever order the attributes are read in.
        /// </summary>
        [XmlAttribute]
        public string ServiceRecordFileNameBase
        {
            get
            {
                return this.serviceRecordFileName;
            }
            set
            {
                this.serviceRecordFileName = value;
            }
        }

        /// <summary>
        /// Any int is accepted, including negatives. NextServiceRecordFileNamePart is the usual way
        /// to advance it.
        /// </summary>
        [XmlAttribute]
        public int ServiceRecordFilePart
        {
            get
            {
                return this.serviceRecordFilePart;
            }
            set
            {
                this.serviceRecordFilePart = value;
            }
        }

        [XmlAttribute]
        public bool PactwareDirectMode
        {
            get
            {
                return this.pactwareDirectMode;
            }
            set
            {
                this.pactwareDirectMode = value;
            }
        }

        [XmlAttribute]
        public DtmContext.FieldbusProtocols ConnectedViaFieldbus
        {
            get
            {
                return this.connectedViaFieldbus;
            }
            set
            {
                this.connectedViaFieldbus = value;
            }
        }

        [XmlAttribute]
        public bool IsApp
        {
            get
            {
                return this.isApp;
            }
            set
            {
                this.isApp = value;
            }
        }

        /// <summary>
        /// Compares by enum order, Kunde &lt; ServiceEbene1 &lt; ServiceEbene2, so a higher user
        /// passes every lower level. A level string that matches none of them, including an empty
        /// one, always passes.
        /// </summary>
        public bool CheckUserLevel(string level)
        {
            // The level is compared exactly and case-sensitively with the enum member names. Since
            // Kunde is the lowest member, the level "Kunde" passes for every defined user.
            if (level == DtmUsers.Kunde.ToString())
            {
                return (this.dtmUser >= DtmUsers.Kunde);
            }
            // Worked case: the level "ServiceEbene1" with dtmUser Kunde compares 0 >= 1 and
            // returns false. With ServiceEbene2 it compares 2 >= 1 and returns true.
            if (level == DtmUsers.ServiceEbene1.ToString())
            {
                return (this.dtmUser >= DtmUsers.ServiceEbene1);
            }
            // A null level equals none of the names, so it reaches this line and passes through
            // the left operand, just like any unknown string.
            return ((level != DtmUsers.ServiceEbene2.ToString()) || (this.dtmUser >= DtmUsers.ServiceEbene2));
        }

        /// <summary>
        /// Does nothing when there is no environment-specific context.
        /// </summary>
        public void OnError(string message)
        {
            if (this.specificFunctionContext != null)
            {
                this.specificFunctionContext.OnError(message);
            }
        }

        /// <summary>
        /// Only the two parameterization states count as unlocked. lockedNotSIL, verifySIL and
        /// safeOperatingModeSIL count as locked.
        /// </summary>
        public bool DeviceUnLocked
        {
            get
            {
                // Because the alias members share these values, Unlocked, UnlockedSil and the long
                // table alias also count as unlocked. Every other state, including
                // NonParameterized and KeyLocked, returns false.
                return ((this.onlineInfo.LockState == DeviceLockStates.parameterizationNotSIL) || (this.onlineInfo.LockState == DeviceLockStates.parameterizationSIL));
            }
        }

        /// <summary>
        /// Always true for any namespace other than the six listed. For those six, it follows the
        /// SynchronizedMode start option.
        /// </summary>
        public bool SynchronizedModeActive
        {
            get
            {
                // The comparisons are ordinal, and short-circuiting means StartOptions is read
                // only when the namespace is one of the six. For any other namespace, including an
                // empty one, a null environment context is never touched.
                return (((((this.functionNameSpace != "P3") && (this.functionNameSpace != "P3Bar")) && ((this.functionNameSpace != "P3FMCW") && (this.functionNameSpace != "P3Bar1x"))) && (this.functionNameSpace != "Point2x")) && (this.functionNameSpace != "Puls2x")) || this.specificFunctionContext.StartOptions.SynchronizedMode;
            }
        }

        /// <summary>
        /// The button, icon and default-button enums are passed to the environment as their int
        /// values, and the returned value is mapped back. Reordering these enums changes what the
        /// environment receives.
        /// </summary>
        public VvoMessageBox.VvoDialogResult VvoFdtMessageBox(string text, string caption, VvoMessageBox.VvoMessageBoxButtons buttons, VvoMessageBox.VvoMessageBoxIcon icon, VvoMessageBox.VvoMessageBoxDefaultButton defaultButton)
        {
            // The host returns a plain value, and GetVvoDialogResult maps it back to the enum. For
            // example, OK with Information and Button1 is passed as the int values of those three
            // members.
            return VvoMessageBox.GetVvoDialogResult(this.specificFunctionContext.SystemSpecificMessageBox(text, caption, (int) buttons, (int) icon, (int) defaultButton));
        }

        /// <summary>
        /// Overloads without a caption go through this method, so all of them end in the
        /// environment's SystemSpecificMessageBox call.
        /// </summary>
        public VvoMessageBox.VvoDialogResult VvoFdtMessageBox(string text, VvoMessageBox.VvoMessageBoxButtons buttons, VvoMessageBox.VvoMessageBoxIcon icon, VvoMessageBox.VvoMessageBoxDefaultButton defaultButton)
        {
            // Overloads without a caption use SystemGuiLabel.
            return this.VvoFdtMessageBox(text, this.SystemGuiLabel, buttons, icon, defaultButton);
        }

        /// <summary>
        /// The icon is always Question. The caller still chooses the buttons, such as yes and no.
        /// </summary>
        public VvoMessageBox.VvoDialogResult VvoFdtQuestionBox(string text, VvoMessageBox.VvoMessageBoxButtons buttons, VvoMessageBox.VvoMessageBoxDefaultButton defaultButton)
        {
            return this.VvoFdtMessageBox(text, this.SystemGuiLabel, buttons, VvoMessageBox.VvoMessageBoxIcon.Question, defaultButton);
        }

        /// <summary>
        /// Button1 is the default for questions that give no default button.
        /// </summary>
        public VvoMessageBox.VvoDialogResult VvoFdtQuestionBox(string text, VvoMessageBox.VvoMessageBoxButtons buttons)
        {
            return this.VvoFdtMessageBox(text, this.SystemGuiLabel, buttons, VvoMessageBox.VvoMessageBoxIcon.Question, VvoMessageBox.VvoMessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// The dialog result is discarded, because an OK-only box gives no choice worth returning.
        /// </summary>
        public void VvoFdtInfoBox(string text)
        {
            this.VvoFdtMessageBox(text, this.SystemGuiLabel, VvoMessageBox.VvoMessageBoxButtons.OK, VvoMessageBox.VvoMessageBoxIcon.Information, VvoMessageBox.VvoMessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// This matches VvoFdtInfoBox except for the Exclamation icon.
        /// </summary>
        public void VvoFdtExclamationBox(string text)
        {
            this.VvoFdtMessageBox(text, this.SystemGuiLabel, VvoMessageBox.VvoMessageBoxButtons.OK, VvoMessageBox.VvoMessageBoxIcon.Exclamation, VvoMessageBox.VvoMessageBoxDefaultButton.Button1);
        }

        public string Serialize()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(DtmContext));
            StringWriter writer = new StringWriter();
            // A StringWriter reports UTF-16 as its encoding, so the XML declaration in the
            // returned string names utf-16 and not utf-8.
            serializer.Serialize(writer, this);
            // XmlIgnore members and CommunicationPossible, which has no setter, are not written.
            // ServiceRecordFileNameBase and ServiceRecordFilePart carry the record name.
            return writer.ToString();
        }

        /// <summary>
        /// Throws from XmlSerializer when the text is not a valid DtmContext document.
        /// </summary>
        public static DtmContext DeSerialize(string content)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(DtmContext));
            // The serializer creates the object through the parameterless constructor, so the
            // field initializers run first. Only the attributes and elements present in the XML
            // then overwrite them.
            StringReader textReader = new StringReader(content);
            return (DtmContext) serializer.Deserialize(textReader);
        }

        /// <summary>
        /// Starting from 0, the first call returns 1, so ServiceRecordFileName becomes "name(1)".
        /// </summary>
        public int NextServiceRecordFileNamePart()
        {
            // This increments before returning, so successive calls give 1, 2, 3, and
            // ServiceRecordFileName follows them as "name(1)", "name(2)", and so on. Setting
            // ServiceRecordFileName resets the sequence.
            this.serviceRecordFilePart++;
            return this.serviceRecordFilePart;
        }

        /// <summary>
        /// Members are stored in XML by name, so renaming one makes previously saved contexts fail
        /// to load. noCommSet is the starting value.
        /// </summary>
        public enum ConnectionStates
        {
            noCommSet,
            commSet,
            onlineCommError,
            onlineNotChecked,
            onlineChecked,
            Simulation
        }

        public enum DeviceLockStates
        {
            parameterizationNotSIL,
            lockedNotSIL,
            parameterizationSIL,
            verifySIL,
            safeOperatingModeSIL,
            LockedFailure,
            NonParameterized,
            Parameterized,
            ProTrac,
            P4,
            KeyLocked,
            SUL_SIL2_Unlocked_SIL3_Locked,
            SUL_SIL2_Locked_SIL3_Locked,
            /// <summary>
            /// The aliases reuse existing values and add no new states, so a comparison against
            /// Locked is exactly a comparison against lockedNotSIL.
            /// </summary>
            Unlocked = parameterizationNotSIL,
            tableDeviceLockState_tableenumInst_unlocked = parameterizationNotSIL,
            Locked = lockedNotSIL,
            UnlockedSil = parameterizationSIL,
            SIL = verifySIL,
            LockedSil = safeOperatingModeSIL
        }

        /// <summary>
        /// CheckUserLevel relies on this order from lowest to highest. New levels must be inserted
        /// in rank order.
        /// </summary>
        public enum DtmUsers
        {
            /// <summary>
            /// Kunde is the starting user in the field initializer, so a fresh context passes only
            /// the Kunde level and unknown levels.
            /// </summary>
            Kunde,
            ServiceEbene1,
            ServiceEbene2
        }

        /// <summary>
        /// unknown is the starting value. The member names are stored in XML, so the same renaming
        /// caution applies here.
        /// </summary>
        public enum FieldbusProtocols
        {
            unknown,
            HART,
            PB,
            FF,
            MODBUS
        }

        /// <summary>
        /// This state is separate from DtmState, and CommunicationPossible does not look at it. It
        /// starts as offline.
        /// </summary>
        public enum ServiceRecordStates
        {
            offline,
            online,
            goingOnline,
            goingOffline
        }
    }
}
