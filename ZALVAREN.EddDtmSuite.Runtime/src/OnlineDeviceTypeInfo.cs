/*
 * Carries what is known about a device found online: fieldbus and manufacturer ids, name, firmware
 * versions, address, SIL/WHG values, lock state and connection flags. Each value sits in a private
 * field behind a get/set property marked XmlAttribute, so XmlSerializer writes and reads every one
 * as an attribute of a single element. The constructor sets defaults before any setter or
 * deserialization runs. Equals and GetHashCode use the same eight type-identifying fields, so
 * instances can serve as keys in hashed collections.
 */
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Identity and state of the device found online, stored as XML attributes for serialization.
    /// </summary>
    public partial class OnlineDeviceTypeInfo
    {
        /// <summary>
        /// The values are explicit so the numeric meaning stays fixed when the state is stored or
        /// compared as an int.
        /// </summary>
        public enum TypeCheckInfo { typeUnknown = 0, checkedOk = 1, checkedWrong = 2 };
        /// <summary>
        /// Starts as typeUnknown and is one of the eight fields that decide equality.
        /// </summary>
        TypeCheckInfo typeCheckState;
        string fieldbusDeviceId;
        string fieldbusMfrId;
        string subDeviceType;
        string deviceName;
        string plattform;
        string serialNumber;
        int firmwareVersion;
        int firmwareVersionBoot;
        int vvo3ParameterVersion;
        int fieldBusAddress;
        /// <summary>
        /// Neither value is checked or ranged here; whgDevice is set to 0 in the constructor, and
        /// silDevice keeps the int default, which is also 0.
        /// </summary>
        int whgDevice;
        int silDevice;

        /// <summary>
        /// The constructor does not set this flag, so it starts false like the other flags; unlike
        /// those three, it is left to the field default.
        /// </summary>
        bool isSpareElectronics;
        bool isRunningBootPart;
        bool isDeviceConnected;
        bool isSimulationLocked;
        /// <summary>
        /// Defaults to parameterizationNotSIL, not to the enum's zero value, so a new instance
        /// starts with that lock state.
        /// </summary>
        DtmContext.DeviceLockStates lockState;
        /// <summary>
        /// These three back the P3-prefixed properties. The constructor does not set them, so they
        /// start at 0.
        /// </summary>
        int measurementPrinciple;
        int deviceRev;
        int busTypeId;

        /// <summary>
        /// Strings start as "" rather than null, so Equals compares them as values and the
        /// serializer writes them as empty attributes instead of leaving them out. The parameter
        /// version starts at 1, not 0.
        /// </summary>
        public OnlineDeviceTypeInfo()
        {
            // typeUnknown is 0, so this matches the field default; Equals therefore sees two new
            // instances as equal.
            typeCheckState = TypeCheckInfo.typeUnknown;
            fieldbusDeviceId = "";
            fieldbusMfrId = "";
            subDeviceType = "";
            deviceName = "";
            plattform = "";
            firmwareVersion = 0;
            firmwareVersionBoot = 0;
            fieldBusAddress = 0;
            whgDevice = 0;
            lockState = DtmContext.DeviceLockStates.parameterizationNotSIL;
            vvo3ParameterVersion = 1;
            serialNumber = "";
            isRunningBootPart = false;
            isDeviceConnected = false;
            isSimulationLocked = false;
        }

        /// <summary>
        /// XmlSerializer writes enum values by member name, so this attribute reads as typeUnknown,
        /// checkedOk or checkedWrong.
        /// </summary>
        [XmlAttribute]
        public TypeCheckInfo TypeCheckState
        {
            get { return typeCheckState; }
            set { typeCheckState = value; }
        }

        [XmlAttribute]
        public string FieldbusDeviceId
        {
            get { return fieldbusDeviceId; }
            set { fieldbusDeviceId = value; }
        }

        [XmlAttribute]
        public string FieldbusMfrId
        {
            get { return fieldbusMfrId; }
            set { fieldbusMfrId = value; }
        }

        [XmlAttribute]
        public string SubDeviceType
        {
            get { return subDeviceType; }
            set { subDeviceType = value; }
        }

        [XmlAttribute]
        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; }
        }

        [XmlAttribute]
        public int FirmwareVersion
        {
            get { return firmwareVersion; }
            set { firmwareVersion = value; }
        }

        [XmlAttribute]
        public int FirmwareVersionBoot
        {
            get { return firmwareVersionBoot; }
            set { firmwareVersionBoot = value; }
        }

        [XmlAttribute]
        public int Vvo3ParameterVersion
        {
            get { return vvo3ParameterVersion; }
            set { vvo3ParameterVersion = value; }
        }

        [XmlAttribute]
        public int FieldBusAddress
        {
            get { return fieldBusAddress; }
            set { fieldBusAddress = value; }
        }

        [XmlAttribute]
        public int WhgDevice
        {
            get { return whgDevice; }
            set { whgDevice = value; }
        }


        [XmlAttribute]
        public int SilDevice
        {
            get { return silDevice; }
            set { silDevice = value; }
        }

        [XmlAttribute]
        public string Plattform
        {
            get { return plattform; }
            set { plattform = value; }
        }

        /// <summary>
        /// Serialized by the DtmContext.DeviceLockStates member name, like TypeCheckState.
        /// </summary>
        [XmlAttribute]
        public DtmContext.DeviceLockStates LockState
        {
            get { return lockState; }
            set { lockState = value; }
        }

        [XmlAttribute]
        public bool IsSpareElectronics
        {
            get { return isSpareElectronics; }
            set { isSpareElectronics = value; }
        }

        [XmlAttribute]
        public bool IsRunningBootPart
        {
            get { return isRunningBootPart; }
            set { isRunningBootPart = value; }
        }

        [XmlAttribute]
        public bool IsDeviceConnected
        {
            get { return isDeviceConnected; }
            set { isDeviceConnected = value; }
        }

        [XmlAttribute]
        public bool IsSimulationLocked
        {
            get { return isSimulationLocked; }
            set { isSimulationLocked = value; }
        }

        [XmlAttribute]
        public string SerialNumber
        {
            get { return serialNumber; }
            set { serialNumber = value; }
        }

        /// <summary>
        /// The P3 properties keep their own names in XML, which differ from the backing fields
        /// measurementPrinciple, deviceRev and busTypeId.
        /// </summary>
        [XmlAttribute]
        public int P3MeasurementPrinciple
        {
            get { return measurementPrinciple; }
            set { measurementPrinciple = value; }
        }
        [XmlAttribute]
        public int P3DeviceRev
        {
            get { return deviceRev; }
            set { deviceRev = value; }
        }
        [XmlAttribute]
        public int P3BusTypeId
        {
            get { return busTypeId; }
            set { busTypeId = value; }
        }

        /// <summary>
        /// Equality covers only the fields that identify the device type: check state, fieldbus
        /// ids, sub type, name, firmware and boot versions, and parameter version. Address, serial
        /// number, SIL/WHG values, lock, platform and connection flags are ignored. So the same
        /// device type at another bus address compares equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The as cast yields null both for a null argument and for an object of another type,
            // so both cases return false.
            OnlineDeviceTypeInfo ddi = obj as OnlineDeviceTypeInfo;
            if( ddi == null )
            {
				return false;
            }

            // String fields are compared with ==, which is ordinal and case-sensitive: "ABC" and
            // "abc" make two instances unequal.
            if( typeCheckState == ddi.typeCheckState &&
                fieldbusDeviceId == ddi.fieldbusDeviceId &&
                fieldbusMfrId == ddi.fieldbusMfrId &&
                subDeviceType == ddi.subDeviceType &&
                deviceName == ddi.deviceName &&
                firmwareVersion == ddi.firmwareVersion &&
                vvo3ParameterVersion == ddi.vvo3ParameterVersion &&
                firmwareVersionBoot == ddi.firmwareVersionBoot)
            {
				return true;
            }
            else
            {
				return false;
            }
        }

        /// <summary>
        /// Combines exactly the fields that Equals compares, so equal instances hash alike. A field
        /// added to Equals must also be added here.
        /// </summary>
        public override int GetHashCode()
        {
            // unchecked lets the multiplications wrap on overflow instead of throwing when the
            // build checks arithmetic.
            unchecked
            {
                // Each step multiplies the running value by 31 and adds the next field, so field
                // order matters. For checkedOk the first step gives 17 * 31 + 1 = 528.
                int hash = 17;
                hash = hash * 31 + (int)typeCheckState;
                // The setters accept null, so a null string contributes 0 here; Equals also treats
                // two nulls as equal.
                hash = hash * 31 + (fieldbusDeviceId == null ? 0 : fieldbusDeviceId.GetHashCode());
                hash = hash * 31 + (fieldbusMfrId == null ? 0 : fieldbusMfrId.GetHashCode());
                hash = hash * 31 + (subDeviceType == null ? 0 : subDeviceType.GetHashCode());
                hash = hash * 31 + (deviceName == null ? 0 : deviceName.GetHashCode());
                // Integers are added as they are, serving as their own hash.
                hash = hash * 31 + firmwareVersion;
                hash = hash * 31 + vvo3ParameterVersion;
                hash = hash * 31 + firmwareVersionBoot;
                // All setters are public, so changing any of these eight values after an instance
                // is placed in a dictionary or set changes its hash while it is stored.
                return hash;
            }
        }
    }

}
