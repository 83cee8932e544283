/*
 * Holds the XML-serializable records that describe device types, along with collections and lookup
 * methods over them. VvoDeviceTypeInfos is the root object: its Items collection holds one
 * VvoDeviceTypeInfo per device type, and each record stores its settings as flat XML attributes
 * plus a polymorphic fieldbus element and an array of channel elements. The constructors set the
 * defaults, and XmlSerializer keeps those defaults for any attribute missing from the input. The
 * lookups scan their lists in order and return the first match, or null. Names are compared
 * exactly, except in the suite-name search, which ignores case. DeviceCapabilities and its
 * collection form a separate, smaller name-keyed list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Xml;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// XmlType gives this class the serialized type name DeviceTypeInfo. Every scalar setting below
    /// is written as an attribute, so a record is a single element whose only child elements are
    /// the fieldbus information and the channel array.
    /// </summary>
    [XmlType("DeviceTypeInfo")]
    public class VvoDeviceTypeInfo
    {
        private string name;
        private string vendorName;
        private string vendorToken;
        private string typeVersion;
        private string manufacturerId;
        private string deviceTypeId;
        private string devicesCfgEntry;
        private string subDeviceType;
        private string deviceDescriptionPostfix;
        private string typeDescriptorTextId;
        private string infoTypeDescriptorText;
        private string fdtClassificationId;
        private string yGsdFile;
        private string gsdFile;
        private string fieldbusInterface;
        private string iconFile;
        private string deviceBitmapFile;
        private string exportedVariablesReference;
        private string singleDeviceParameterReference;
        private string singleInstanceParameterReference;
        private string fieldbusInfoReference;
        private string commChannelInfoReference;
        private string deviceCapsReference;
        private string reqProtocolsReference;
        /// <summary>
        /// isFdt121 and fdtVersion are separate fields with separate attributes, and nothing in
        /// this class sets one from the other. A record can therefore say IsFdt121="false" while
        /// FdtVersion keeps its FDT121 default.
        /// </summary>
        private bool isFdt121;
        /// <summary>
        /// Enum members are serialized by their member names, and GetItemByNameAndFdtVersion
        /// compares against FdtVersion.ToString(). Renaming a member therefore changes both the
        /// stored XML text and the strings that lookup accepts.
        /// </summary>
        public enum enFdtVersions
        {
            FDT121,
            FDT2
        }
        private enFdtVersions fdtVersion;
        private string progId;
        private bool enabled;
        /// <summary>
        /// The four XmlElement attributes let XmlSerializer write and read the field's runtime
        /// type, whether the base FieldbusInfo or one of the three derived classes. A subclass not
        /// listed here cannot be serialized. The constructor leaves the field null, so no element
        /// is written until it is assigned.
        /// </summary>
        [XmlElement(typeof(FieldbusInfo))]
        [XmlElement(typeof(FieldbusInfoPB))]
        [XmlElement(typeof(FieldbusInfoHART))]
        [XmlElement(typeof(FieldbusInfoModbus))]
        public FieldbusInfo fieldbusInformation;
        /// <summary>
        /// Each entry is serialized as a repeated element directly inside the record, not wrapped
        /// in an array element.
        /// </summary>
        [XmlElement(typeof(CommChannelInfo))]
        public CommChannelInfo[] CommChannels;
        private string functionNamespace;
        private string generation;
        private string helpfile;
        private string overlayID_Sirius;
        private string deviceType_Sirius;
        private string exportFileExtension;
        private string supportedLanguages;
        private string deviceIdentificationInformation;
        private string fdt121dtmDevTypeUuid;
        private string suiteDeviceName;
        private string additionalPatches;
        private bool buildDevice;
        private string unitTable;
        private bool approvalWHG;
        private bool approvalSIL;
        private string dd_Code_PagesPrefix;
        private string note;
        private string gsd_BitmapDevice;
        private string gsd_BitmapDiag;
        private string gsd_BitmapSF;
        private string usedNavigationDefinition;
        private string usedPageDefinition;
        private bool supportedInApp;
        private bool supportedIOLinkDD;
        private bool supportedDTM;
        private bool supportedEDD;
        private bool supportedIOTDD;
        private bool supportedDisplayTexte;
        private bool betaDevice;

        private string pdm_ObjectType;
        private string pdm_Class;
        private string pdm_Subclass;
        private string pdm_Subclass2;

        private string pdm_ObjectType_Second;
        private string pdm_Class_Second;
        private string pdm_Subclass_Second;
        private string pdm_Subclass2_Second;

        private string swNumberPDM;
        private string swNumberAMS;
        private string swNumberFCx75;
        private string swNumberFCG;
        private string swNumberFDI;
        private string swNumberIOLINK;
	    private string devicenameForFFToolkit;

        /// <summary>
        /// Member names are part of the lookup contract.
        /// GetItemBySuiteDeviceNameAndDeviceCharacteristic lower-cases ToString() of the member, so
        /// the bus type "hart" selects HART and "modbus" selects MODBUS.
        /// </summary>
        public enum DeviceCharacteristics
        {
            NONE,
            CURRENT,
            HART,
            PROFIBUS,
            FF,
            MODBUS,
            SDI,
            IOLINK,

        }
        
        #region Konstruktor,       Destruktor
        /// <summary>
        /// XmlSerializer runs this constructor before it applies the attributes it finds. Each
        /// value set here is therefore what a deserialized record keeps when its attribute is
        /// absent. Fields not set here, such as name, progId, manufacturerId and deviceTypeId, stay
        /// null, and XmlSerializer writes no attribute for a null string.
        /// </summary>
        public VvoDeviceTypeInfo()
        {
            vendorToken = "";
            //  standardmässig wird ein Device nich geladen!!!!!
            enabled = false;
            functionNamespace = "";
            fieldbusInformation = null;
            // An empty array rather than null lets callers read Length or iterate without a null
            // check. Deserialization replaces the array when channel elements are present.
            CommChannels = new CommChannelInfo[0];
            generation = "";
            exportFileExtension = "export";
            singleInstanceParameterReference = "";
            singleDeviceParameterReference = "";
            // This is the same semicolon-separated default that VvoDeviceTypeInfos sets for
            // itself, so a record with no SupportedLanguages attribute carries the root's default
            // list.
            supportedLanguages = "1031;1033;1034;1036;1040;1043;1049";
            fdt121dtmDevTypeUuid = "41AC4930-B617-11D4-9393-004033A0F806";
            // vendorPrefix is excluded from XML through VendorPrefix's XmlIgnore, so after
            // deserialization it stays empty until code assigns it.
            vendorPrefix = "";
            overlayID_Sirius = "";
            deviceType_Sirius = "";
            suiteDeviceName = "";
            additionalPatches = "";
            // Build and UI flags default to their permissive values (buildDevice and
            // showSubDeviceType true), while the approval flags default to false.
            buildDevice = true;
            unitTable = "HART";
            showSubDeviceType = true;
            devicesCfgEntry = "";
            approvalSIL = false;
            approvalWHG = false;
            dd_Code_PagesPrefix = String.Empty;
            infoTypeDescriptorText = "";
            note = "";

            gsd_BitmapDevice = "";
            gsd_BitmapDiag = "";
            gsd_BitmapSF = "";
            fdtVersion = enFdtVersions.FDT121;

            usedNavigationDefinition = String.Empty;
            usedPageDefinition = String.Empty;

            // Support flags default to app, DTM and EDD on, and the IOT DD, IO-Link DD and
            // display-text outputs off. A record must set an attribute explicitly to change any of
            // these.
            supportedInApp = true;
            supportedDTM = true;
            supportedEDD = true;
            supportedIOTDD = false;
            supportedIOLinkDD = false;
            supportedDisplayTexte = false;

            swNumberPDM = String.Empty;
            swNumberAMS = String.Empty;
            swNumberFCx75 = String.Empty;
            swNumberFCG = String.Empty;
            swNumberFDI = String.Empty;
            swNumberIOLINK = String.Empty;

            devicenameForFFToolkit = String.Empty;

            betaDevice = false;
            // Because CURRENT is the default, a record without a DeviceCharacteristic attribute is
            // found by the suite-name lookup when the bus type is "current", and not when it is
            // "hart".
            deviceCharacteristic = DeviceCharacteristics.CURRENT;
            eddVendorName = String.Empty;
        }
        #region     Properties
        /// <summary>
        /// From here on, each property's XML attribute takes the property name, not the field name.
        /// For example, infoTypeDescriptorText is stored as DtmInfoTypeDescriptorText and
        /// betaDevice as Beta.
        /// </summary>
        [XmlAttribute]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [XmlAttribute]
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        [XmlAttribute]
        public string ProgId
        {
            get { return progId; }
            set { progId = value; }
        }

        [XmlAttribute]
        public string VendorName
        {
            get { return vendorName; }
            set { vendorName = value; }
        }
    
        [XmlAttribute]
        public string VendorToken
        {
            get { return vendorToken; }
            set { vendorToken = value; }
        }

        [XmlAttribute]
        public string TypeVersion
        {
            get { return typeVersion; }
            set { typeVersion = value; }
        }

        [XmlAttribute]
        public string ManufacturerId
        {
            get { return manufacturerId; }
            set { manufacturerId = value; }
        }

        [XmlAttribute]
        public string DeviceTypeId
        {
            get { return deviceTypeId; }
            set { deviceTypeId = value; }
        }

        [XmlAttribute]
        public string DevicesCfgEntry
        {
            get { return devicesCfgEntry; }
            set { devicesCfgEntry = value; }
        }

        [XmlAttribute]
        public string SubDeviceType
        {
            get { return subDeviceType; }
            set { subDeviceType = value; }
        }

        [XmlAttribute]
        public string DeviceDescriptionPostfix
        {
            get { return deviceDescriptionPostfix; }
            set { deviceDescriptionPostfix = value; }
        }

        [XmlAttribute]
        public string FunctionNamespace
        {
            get { return functionNamespace; }
            set { functionNamespace = value; }
        }

        [XmlAttribute]
        public string TypeDescriptorTextId
        {
            get { return typeDescriptorTextId; }
            set { typeDescriptorTextId = value; }
        }

        /// <summary>
        /// The attribute is named DtmInfoTypeDescriptorText, unlike its backing field, so XML files
        /// must use the property name.
        /// </summary>
        [XmlAttribute]
        public string DtmInfoTypeDescriptorText
        {
            get { return infoTypeDescriptorText; }
            set { infoTypeDescriptorText = value; }
        }

        [XmlAttribute]
        public string FdtClassificationId
        {
            get { return fdtClassificationId; }
            set { fdtClassificationId = value; }
        }
        [XmlAttribute]
        public string YGsdFile
        {
            get { return yGsdFile; }
            set { yGsdFile = value; }
        }
        [XmlAttribute]
        public string GsdFile
        {
            get { return gsdFile; }
            set { gsdFile = value; }
        }
        [XmlAttribute]
        public string FieldbusInterface
        {
            get { return fieldbusInterface; }
            set { fieldbusInterface = value; }
        }
        [XmlAttribute]
        public string IconFile
        {
            get { return iconFile; }
            set { iconFile = value; }
        }
        [XmlAttribute]
        public string DeviceBitmapFile
        {
            get { return deviceBitmapFile; }
            set { deviceBitmapFile = value; }
        }

        [XmlAttribute]
        public string ExportedVariablesReference
        {
            get { return exportedVariablesReference; }
            set { exportedVariablesReference = value; }
        }

        [XmlAttribute]
        public string SingleDeviceParameterReference
        {
            get { return singleDeviceParameterReference; }
            set { singleDeviceParameterReference = value; }
        }

        [XmlAttribute]
        public string SupportedLanguages
        {
            get { return supportedLanguages; }
            set { supportedLanguages = value; }
        }

        [XmlAttribute]
        public string SingleInstanceParameterReference
        {
            get { return singleInstanceParameterReference; }
            set { singleInstanceParameterReference = value; }
        }

        [XmlAttribute]
        public string FieldbusInfoReference
        {
            get { return fieldbusInfoReference; }
            set { fieldbusInfoReference = value; }
        }

        [XmlAttribute]
        public string CommChannelInfoReference
        {
            get { return commChannelInfoReference; }
            set { commChannelInfoReference = value; }
        }

        [XmlAttribute]
        public string ReqProtocolsReference
        {
            get { return reqProtocolsReference; }
            set { reqProtocolsReference = value; }
        }

        [XmlAttribute]
        public bool IsFdt121
        {
            get { return isFdt121; }
            set { isFdt121 = value; }
        }
        /// <summary>
        /// XmlSerializer writes this enum attribute as the member name, for example
        /// FdtVersion="FDT2". The value stays FDT121 when the attribute is absent.
        /// </summary>
        [XmlAttribute]
        public enFdtVersions FdtVersion
        {
            get { return fdtVersion; }
            set { fdtVersion = value; }
        }
        [XmlAttribute]
        public string DeviceCapsReference
        {
            get { return deviceCapsReference; }
            set { deviceCapsReference = value; }
        }
        [XmlAttribute]
        public string Generation
        {
            get { return generation; }
            set { generation = value; }
        }
        [XmlAttribute]
        public string Helpfile
        {
            get { return helpfile; }
            set { helpfile = value; }
        }
        [XmlAttribute]
        public string OverlayID_Sirius
        {
            get { return overlayID_Sirius; }
            set { overlayID_Sirius = value; }
        }
        /// <summary>
        /// The serialized attribute is DeviceTypeSirius, without the underscore that the backing
        /// field has.
        /// </summary>
        [XmlAttribute]
        public string DeviceTypeSirius
        {
            get { return deviceType_Sirius; }
            set { deviceType_Sirius = value; }
        }
        [XmlAttribute]
        public string ExportFileExtension
        {
            get { return exportFileExtension; }
            set { exportFileExtension = value; }
        }
        [XmlAttribute]
        public string DeviceIdentificationInformation
        {
            get { return deviceIdentificationInformation; }
            set { deviceIdentificationInformation = value; }
        }
        [XmlAttribute]
        public string Fdt121DtmDevTypeUuid
        {
            get { return fdt121dtmDevTypeUuid; }
            set { fdt121dtmDevTypeUuid = value; }
        }

        [XmlAttribute]
        public string PDM_ObjectType
        {
            get { return pdm_ObjectType; }
            set { pdm_ObjectType = value; }
        }

        [XmlAttribute]
        public string PDM_Class
        {
            get { return pdm_Class; }
            set { pdm_Class = value; }
        }

        [XmlAttribute]
        public string PDM_Subclass
        {
            get { return pdm_Subclass; }
            set { pdm_Subclass = value; }
        }

        [XmlAttribute]
        public string PDM_Subclass2
        {
            get { return pdm_Subclass2; }
            set { pdm_Subclass2 = value; }
        }

        [XmlAttribute]
        public string PDM_ObjectType_Second
        {
            get { return pdm_ObjectType_Second; }
            set { pdm_ObjectType_Second = value; }
        }

        [XmlAttribute]
        public string PDM_Class_Second
        {
            get { return pdm_Class_Second; }
            set { pdm_Class_Second = value; }
        }

        [XmlAttribute]
        public string PDM_Subclass_Second
        {
            get { return pdm_Subclass_Second; }
            set { pdm_Subclass_Second = value; }
        }

        [XmlAttribute]
        public string PDM_Subclass2_Second
        {
            get { return pdm_Subclass2_Second; }
            set { pdm_Subclass2_Second = value; }
        }

        [XmlAttribute]
        public string SwNumberPDM
        {
            get { return swNumberPDM; }
            set { swNumberPDM = value; }
        }

        [XmlAttribute]
        public string SwNumberAMS
        {
            get { return swNumberAMS; }
            set { swNumberAMS = value; }
        }

        [XmlAttribute]
        public string SwNumberFCx75
        {
            get { return swNumberFCx75; }
            set { swNumberFCx75 = value; }
        }

        [XmlAttribute]
        public string SwNumberFCG
        {
            get { return swNumberFCG; }
            set { swNumberFCG = value; }
        }

        [XmlAttribute]
        public string SwNumberFDI
        {
            get { return swNumberFDI; }
            set { swNumberFDI = value; }
        }

        [XmlAttribute]
        public string SwNumberIOLINK
        {
            get { return swNumberIOLINK; }
            set { swNumberIOLINK = value; }
        }

        [XmlAttribute]
        public string DevicenameForFFToolkit
        {
            get { return devicenameForFFToolkit; }
            set { devicenameForFFToolkit = value; }
        }

        /// <summary>
        /// Kept in memory only: XmlIgnore leaves it out of reading and writing, but Clone still
        /// copies it.
        /// </summary>
        string vendorPrefix;
        [XmlIgnore]
        public string VendorPrefix
        {
            get { return vendorPrefix; }
            set { vendorPrefix = value; }
        }

        [XmlAttribute]
        public string SuiteDeviceName
        {
            get { return suiteDeviceName; }
            set { suiteDeviceName = value; }

        }
        [XmlAttribute]
        public string AdditionalPatches
        {
            get { return additionalPatches; }
            set { additionalPatches = value; }
        }
        [XmlAttribute]
        public bool BuildDevice
        {
            get { return buildDevice; }
            set { buildDevice = value; }
        }
        [XmlAttribute]
        public string UnitTable
        {
            get { return unitTable; }
            set { unitTable = value; }
        }
        /// <summary>
        /// Defaults to true in the constructor, so a record must write ShowSubDeviceType="false" to
        /// turn it off.
        /// </summary>
        bool showSubDeviceType;
        [XmlAttribute]
        public bool ShowSubDeviceType
        {
            get { return showSubDeviceType; }
            set 
            {
                showSubDeviceType = value; 
            }
        }
        [XmlAttribute]
        public bool ApprovalWHG
        {
            get { return approvalWHG; }
            set { approvalWHG = value; }
        }
        [XmlAttribute]
        public bool ApprovalSIL
        {
            get { return approvalSIL; }
            set { approvalSIL = value; }
        }
        [XmlAttribute]
        public string DD_Code_PagesPrefix
        {
            get { return dd_Code_PagesPrefix; }
            set { dd_Code_PagesPrefix = value; }
        }

        [XmlAttribute]
        public string Note
        {
            get { return note; }
            set { note = value; }
        }

        [XmlAttribute]
        public string GSD_BitmapDevice
        {
            get { return gsd_BitmapDevice; }
            set { gsd_BitmapDevice = value; }
        }

        [XmlAttribute]
        public string GSD_BitmapDiag
        {
            get { return gsd_BitmapDiag; }
            set { gsd_BitmapDiag = value; }
        }

        [XmlAttribute]
        public string GSD_BitmapSF
        {
            get { return gsd_BitmapSF; }
            set { gsd_BitmapSF = value; }
        }

        [XmlAttribute]
        public string UsedNavigationDefinition
        {
            get { return usedNavigationDefinition; }
            set { usedNavigationDefinition = value; }
        }

        [XmlAttribute]
        public string UsedPageDefinition
        {
            get { return usedPageDefinition; }
            set { usedPageDefinition = value; }
        }

        [XmlAttribute]
        public bool SupportedInApp
        {
            get { return supportedInApp; }
            set { supportedInApp = value; }
        }

        [XmlAttribute]
        public bool SupportedDTM
        {
            get { return supportedDTM; }
            set { supportedDTM = value; }
        }

        [XmlAttribute]
        public bool SupportedEDD
        {
            get { return supportedEDD; }
            set { supportedEDD = value; }
        }

        [XmlAttribute]
        public bool SupportedIOLinkDD
        {
            get { return supportedIOLinkDD; }
            set { supportedIOLinkDD = value; }
        }

        [XmlAttribute]
        public bool SupportedIOTDD
        {
            get { return supportedIOTDD; }
            set { supportedIOTDD = value; }
        }

        [XmlAttribute]
        public bool SupportedDisplayTexte
        {
            get { return supportedDisplayTexte; }
            set { supportedDisplayTexte = value; }
        }

        /// <summary>
        /// The XML attribute is Beta, and it reads and writes betaDevice.
        /// </summary>
        [XmlAttribute]
        public bool Beta
        {
            get { return betaDevice; }
            set { betaDevice = value; }
        }

        /// <summary>
        /// Declared next to its property rather than with the other fields. The constructor sets it
        /// to CURRENT.
        /// </summary>
        DeviceCharacteristics deviceCharacteristic;
        [XmlAttribute]
        public DeviceCharacteristics DeviceCharacteristic
        {
            get
            {
                return deviceCharacteristic;
            }
            set { deviceCharacteristic = value; }
        }

        string eddVendorName;
        [XmlAttribute]
        public string EddVendorName
        {
            get { return eddVendorName;  }
            set { eddVendorName = value; }
        }
        #endregion
        #endregion
        #region Clone
        /// <summary>
        /// Builds a new record through the constructor, then overwrites its fields one by one. A
        /// field added to the class keeps only its constructor default in the copy unless an
        /// assignment for it is also added here. Strings and enums copy by value semantics, but see
        /// the two reference fields below.
        /// </summary>
        public VvoDeviceTypeInfo Clone()
        {
            VvoDeviceTypeInfo retVal = new VvoDeviceTypeInfo();
            retVal.name = name;
            retVal.vendorName = vendorName;
            retVal.vendorToken = vendorToken;
            retVal.typeVersion = typeVersion;
            retVal.manufacturerId = manufacturerId;
            retVal.deviceTypeId = deviceTypeId;
            retVal.devicesCfgEntry = devicesCfgEntry;
            retVal.subDeviceType = subDeviceType;
            retVal.deviceDescriptionPostfix = deviceDescriptionPostfix;
            retVal.typeDescriptorTextId = typeDescriptorTextId;
            retVal.infoTypeDescriptorText = infoTypeDescriptorText;
            retVal.fdtClassificationId = fdtClassificationId;
            retVal.yGsdFile = yGsdFile;
            retVal.gsdFile = gsdFile;
            retVal.fieldbusInterface = fieldbusInterface;
            retVal.iconFile = iconFile;
            retVal.deviceBitmapFile = deviceBitmapFile;
            retVal.exportedVariablesReference = exportedVariablesReference;
            retVal.singleDeviceParameterReference = singleDeviceParameterReference;
            retVal.singleInstanceParameterReference = singleInstanceParameterReference;
            retVal.fieldbusInfoReference = fieldbusInfoReference;
            retVal.commChannelInfoReference = commChannelInfoReference;
            retVal.deviceCapsReference = deviceCapsReference;
            retVal.reqProtocolsReference = reqProtocolsReference;
            retVal.isFdt121 = isFdt121;
            retVal.fdtVersion = fdtVersion;
            retVal.progId = progId;
            retVal.enabled = enabled;
            retVal.functionNamespace = functionNamespace;
            retVal.generation = generation;
            retVal.helpfile = helpfile;
            retVal.overlayID_Sirius = overlayID_Sirius;
            retVal.deviceType_Sirius = deviceType_Sirius;
            retVal.exportFileExtension = exportFileExtension;
            retVal.supportedLanguages = supportedLanguages;
            retVal.deviceIdentificationInformation = deviceIdentificationInformation;
            retVal.fdt121dtmDevTypeUuid = fdt121dtmDevTypeUuid;
            retVal.suiteDeviceName = suiteDeviceName;
            retVal.additionalPatches = additionalPatches;
            retVal.buildDevice = buildDevice;
            retVal.unitTable = unitTable;
            retVal.approvalWHG = approvalWHG;
            retVal.approvalSIL = approvalSIL;
            retVal.dd_Code_PagesPrefix = dd_Code_PagesPrefix;
            retVal.gsd_BitmapDevice = gsd_BitmapDevice;
            retVal.gsd_BitmapDiag = gsd_BitmapDiag;
            retVal.gsd_BitmapSF = gsd_BitmapSF;
            retVal.note = note;
            retVal.supportedInApp = supportedInApp;
            retVal.supportedDTM = supportedDTM;
            retVal.supportedEDD = supportedEDD;
            retVal.supportedIOLinkDD = supportedIOLinkDD;
            retVal.supportedIOTDD = supportedIOTDD;
            retVal.supportedDisplayTexte = supportedDisplayTexte;
            retVal.betaDevice = betaDevice;
            retVal.pdm_ObjectType = pdm_ObjectType;
            retVal.pdm_Class = pdm_Class;
            retVal.pdm_Subclass = pdm_Subclass;
            retVal.pdm_Subclass2 = pdm_Subclass2;
            retVal.pdm_ObjectType_Second = pdm_ObjectType_Second;
            retVal.pdm_Class_Second = pdm_Class_Second;
            retVal.pdm_Subclass_Second = pdm_Subclass_Second;
            retVal.pdm_Subclass2_Second = pdm_Subclass2_Second;
            retVal.swNumberPDM = swNumberPDM;
            retVal.swNumberAMS = swNumberAMS;
            retVal.swNumberFCx75 = swNumberFCx75;
            retVal.swNumberFCG = swNumberFCG;
            retVal.swNumberFDI = swNumberFDI;
            retVal.swNumberIOLINK = swNumberIOLINK;
            retVal.devicenameForFFToolkit = devicenameForFFToolkit;
            retVal.vendorPrefix = vendorPrefix;
            retVal.eddVendorName = eddVendorName;
            // fieldbusInformation and CommChannels are assigned by reference, so the clone and the
            // original share the same FieldbusInfo object and the same array. Changing an element
            // through one is visible through the other, while assigning a new array to one is not.
            retVal.fieldbusInformation = fieldbusInformation;
            retVal.CommChannels = CommChannels;
            retVal.showSubDeviceType = showSubDeviceType;
            retVal.usedNavigationDefinition = usedNavigationDefinition;
            retVal.usedPageDefinition = usedPageDefinition;
            retVal.deviceCharacteristic = deviceCharacteristic;

            return retVal;
        }
        #endregion
    }
    /// <summary>
    /// Lookups over VvoDeviceTypeInfo records. Each search walks List from index 0 and returns the
    /// first match, so when names are duplicated the earlier entry wins.
    /// </summary>
    public class DeviceTypeInfoCollection : CollectionBase<VvoDeviceTypeInfo>
    {
        #region Methoden
        /// <summary>
        /// Exact, case-sensitive string equality. A null name matches the first record whose Name
        /// was never set. Returns null when nothing matches.
        /// </summary>
        public VvoDeviceTypeInfo GetItemByName(string name)
        {
            for (int i = 0; i < List.Count; i++)
            {
                if (List[i].Name == name)
                    return List[i];
            }
            return null;
        }

        /// <summary>
        /// Both conditions must hold. fdtVersion is compared with the enum member name, so only
        /// "FDT121" or "FDT2" in that exact case can match. "fdt2", or a numeric string such as
        /// "1", returns null.
        /// </summary>
        public VvoDeviceTypeInfo GetItemByNameAndFdtVersion(string name, string fdtVersion)
        {
            for (int i = 0; i < List.Count; i++)
            {
                if (List[i].Name == name)
                {
                    if (List[i].FdtVersion.ToString() == fdtVersion)
                        return List[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Suche alle Devices mit gleichen namen
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>alle gefunden Devices</returns>
        public DeviceTypeInfoCollection GetItemsByName(string name)
        {
            // The result is always a new collection, empty when nothing matches and never null. It
            // holds the same record objects as this collection, not copies.
            DeviceTypeInfoCollection retVal = new DeviceTypeInfoCollection();
            for (int i = 0; i < List.Count; i++)
            {
                    if (List[i].Name == name)
                        retVal.Add(List[i]);
            }
            
            return retVal;
        }
       
        /// <summary>
        /// Searches by SuiteDeviceName with case ignored on both sides. When bustype is empty, the
        /// first name match is returned. Otherwise the record's DeviceCharacteristic must also
        /// match, ignoring case. For example, name "A" with bustype "Profibus" returns the first
        /// record with suite name "a" and PROFIBUS.
        /// </summary>
        public VvoDeviceTypeInfo GetItemBySuiteDeviceNameAndDeviceCharacteristic(string name, string bustype)
        {
            for (int i = 0; i < List.Count; i++)
            {
                // A null name, or a record whose SuiteDeviceName was set to null, makes ToLower
                // throw NullReferenceException. A record keeps its constructor default of an empty
                // string unless something assigns null.
                if (List[i].SuiteDeviceName.ToLower() == name.ToLower())
                {
                    // Only the empty string turns the filter off. A null bustype passes this test
                    // and then throws on ToLower. A record with a matching name but the wrong
                    // characteristic is skipped, and the scan continues with later records.
                    if (bustype != string.Empty)
                    {
                        // bustype to .devicecharacteristic mapping
                        if (List[i].DeviceCharacteristic.ToString().ToLower() == bustype.ToLower())
                            return List[i];
                    }
                    else// no filter active
                        return List[i];
                }
            }
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Holds a named set of capability attributes for one device kind. The class has no logic
    /// beyond trimming the name and no defaults, so unset strings stay null and the bool and int
    /// stay at false and 0.
    /// </summary>
    public class DeviceCapabilities
    {
        private string name;
        private bool bedienhandle;
        private int vvoProtocolVersion;
        private string deviceClass;
        private string echoLoaderType;
        private string commMethods;


        public DeviceCapabilities()
        {
        }

        #region     Properties
        [XmlAttribute]
        public string Name
        {
            get { return name; }
            // Trimming happens on every assignment, including deserialization, so " X " is stored
            // as "X". Assigning null throws NullReferenceException here.
            set { name = value.Trim(); }
        }

        [XmlAttribute ]
        public bool Bedienhandle
        {
            get { return bedienhandle; }
            set { bedienhandle = value; }
        }

        [XmlAttribute ]
        public int VvoProtocolVersion
        {
            get { return vvoProtocolVersion; }
            set { vvoProtocolVersion = value; }
        }

        [XmlAttribute ]
        public string DeviceClass
        {
            get { return deviceClass; }
            set { deviceClass = value; }
        }

        [XmlAttribute]
        public string EchoLoaderType
        {
            get { return echoLoaderType; }
            set { echoLoaderType = value; }
        }

        [XmlAttribute]
        public string CommMethods
        {
            get { return commMethods; }
            set { commMethods = value; }
        }
        #endregion
    }

    /// <summary>
    /// Collection of DeviceCapabilities keyed by name.
    /// </summary>
    public class DeviceCapabilitiesCollection: CollectionBase <DeviceCapabilities>
    {
        /// <summary>
        /// The comparison is exact and case-sensitive against the stored, already trimmed name, so
        /// a query with surrounding spaces finds nothing. When names repeat, the first match wins,
        /// and the method returns null when nothing matches.
        /// </summary>
        public DeviceCapabilities GetItemByName(string name)
        {
            for (int i = 0; i < List.Count; i++)
            {
                if (List[i].Name == name)
                    return List[i];
            }
            return null;
        }
    }

    /// <summary>
    /// Root element of a device-type file. XmlType names it DeviceTypeInfos, and its attributes
    /// carry vendor, DTM name, language and platform settings for the whole set, while Items holds
    /// the individual records.
    /// </summary>
    [XmlType("DeviceTypeInfos")]
    public class VvoDeviceTypeInfos
    {
        private string vendorName;
        private string dtmName;
        private string supportedLanguages;
        /// <summary>
        /// XmlArrayItem declares VvoDeviceTypeInfo as the item type, so each entry of Items is read
        /// and written as one record element. The field is public so that XmlSerializer can fill
        /// it.
        /// </summary>
        [XmlArrayItem(typeof(VvoDeviceTypeInfo))]
        public DeviceTypeInfoCollection Items;

        private bool plattformSupport;

        #region Konstruktor,       Destruktor
        /// <summary>
        /// Items starts as an empty collection, so the lookups below return null instead of
        /// throwing when a file contains no records. The other values are defaults that a file's
        /// attributes replace.
        /// </summary>
        public VvoDeviceTypeInfos()
        {
            Items = new DeviceTypeInfoCollection();
            vendorName = "ZALVAREN";
            dtmName = "ZALVAREN plics DTM";
            supportedLanguages = "1031;1033;1034;1036;1040;1043;1049";
            plattformSupport = false;
        }
        #endregion
        #region     Properties

        [XmlAttribute]
        public string SupportedLanguages
        {
            get { return supportedLanguages; }
            set { supportedLanguages = value; }
        }

        [XmlAttribute]
        public string VendorName
        {
            get { return vendorName; }
            set { vendorName = value; }
        }

        [XmlAttribute]
        public string DtmName
        {
            get { return dtmName; }
            set { dtmName = value; }
        }

        [XmlAttribute]
        public bool PlattformSupport
        {
            get{ return plattformSupport; }
            set{ plattformSupport = value; }
        }
        #endregion
        #region Methoden
        ///<summary >
        ///     VvoDeviceTypeInfo - Objekt anhand von DeviceDescriptionPostfix holen
        /// </summary>
        public VvoDeviceTypeInfo GetDeviceType(string typeId)
        {
            // Matches on DeviceDescriptionPostfix, not on DeviceTypeId, despite the parameter
            // name. The first match in Items order is returned, and null is returned when nothing
            // matches.
            VvoDeviceTypeInfo retVal = null;
            
            foreach (VvoDeviceTypeInfo item in Items)
            {
                if (item.DeviceDescriptionPostfix == typeId)
                {
                    retVal = item;
                    break;
                }

            }
            return retVal;
        }

        //    Holt das erste Element des Typs
        /// <summary >
        ///     VvoDeviceTypeInfo - Objekt anhand von ManufacturerID
        ///                         DeviceTypeID, SubdeviceType holen
        ///                         SubdeviceType = "" wenn nicht vorhanden
        /// </summary>
        public VvoDeviceTypeInfo GetDeviceType(string manuId, string deviceId, string subDeviceId)
        {
            VvoDeviceTypeInfo retVal = null;
            // An empty subDeviceId means "ignore SubDeviceType", so the first record with matching
            // manufacturer and device IDs wins whatever its sub type. A null subDeviceId is not
            // treated as empty: it goes to the second branch and only matches records whose
            // SubDeviceType is null.
            if (subDeviceId == "")
            {
                foreach (VvoDeviceTypeInfo item in Items)
                {
                    if (item.ManufacturerId == manuId && item.DeviceTypeId == deviceId)
                    {
                        retVal = item;
                        break;
                    }

                }
            }
            else
            {
                // All three IDs must be equal as exact strings, so "1A" and "1a" are different
                // IDs.
                foreach (VvoDeviceTypeInfo item in Items)
                {
                    if (item.ManufacturerId == manuId && item.SubDeviceType == subDeviceId && item.DeviceTypeId == deviceId )
                    {
                        retVal = item;
                        break;
                    }

                }
            }

            return retVal;
        }

        //    Holt das erste Element des Typs
        /// <summary >
        ///     VvoDeviceTypeInfo - Objekt anhand von ManufacturerID
        ///                         DeviceTypeID, FieldbusInterface holen
        /// </summary>
        public VvoDeviceTypeInfo GetDeviceType(int manuId, int deviceId, string busType)
        {
            // The integers are turned into decimal text before comparing, so manuId 26 only
            // matches a stored ManufacturerId of exactly "26". Stored values such as "0x1A" or
            // "026" are not found. busType must equal FieldbusInterface exactly.
            VvoDeviceTypeInfo retVal = null;

            foreach (VvoDeviceTypeInfo item in Items)
            {
                if (item.ManufacturerId == manuId.ToString() && item.DeviceTypeId == deviceId.ToString() && item.FieldbusInterface == busType)
                {
                    retVal = item;
                    break;
                }

            }
            return retVal;
        }

        /// <summary>
        /// Returns the first record whose Name and Generation both match. Generation defaults to an
        /// empty string, so passing "" finds records written without a Generation attribute.
        /// Returns null when nothing matches.
        /// </summary>
        public VvoDeviceTypeInfo GetDeviceTypeForGeneration(string name, string generation)
        {
            VvoDeviceTypeInfo retVal = null;

            foreach (VvoDeviceTypeInfo item in Items)
            {
                if (item.Name == name)
                {
                    if (item.Generation == generation)
                    {
                        retVal = item;
                        break;
                    }
                }
            }
            return retVal;
        }
        #endregion
    }

}
