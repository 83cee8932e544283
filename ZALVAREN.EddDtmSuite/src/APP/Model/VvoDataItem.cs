using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Base of the typed parameter values; ordering uses DownloadOrder only.
    /// </summary>
    public abstract partial class VvoDataItem : IComparable<VvoDataItem>
    {
        public VvoDataItem(string id)
        {
            Id = id;
            // Items count as compatible until they are marked otherwise.
            IsCompatibleWithDeviceVersion = true;
        }

        /// <summary>
        /// Item states a device answers: 0 is fine; the process data faults mean the device has
        /// not finished preparing the data, and the request is repeated.
        /// </summary>
        public static class VvoStatusValues
        {
            public const int Ok = 0;
            public const int ProcessDataTypeFault = 0x94;
            public const int ProcessDataValueFault = 0x95;
        }

        public string Id { get; set; }

        public int VvoStatus { get; set; }

        /// <summary>
        /// Is this item compatible with the current version of a selected Device.
        /// </summary>
        public bool IsCompatibleWithDeviceVersion { get; set; }

        public bool IsDynamic { get; set; }

        public bool IsReadonly { get; set; }

        public int UploadException { get; set; }

        public int DownloadException { get; set; }

        public byte BlockNo { get; set; }

        public byte ItemNo { get; set; }

        public string BlockType { get; set; }

        public InstanceVariable Variable { get; internal set; }

        /// <summary>
        /// Order of downloading parameter to a device.
        /// The order will be defined by the download manager
        /// </summary>
        public int DownloadOrder { get; set; }

        /// <summary>
        /// DownloadOrder will be taken into consideration. No other values will be taken into account.
        /// All values with same DownloadOrder have to be determined to be equal!
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(VvoDataItem obj)
        {
            // Items with the same DownloadOrder compare equal, so a sort may put them in any
            // order.
            if (DownloadOrder == obj.DownloadOrder) return 0;

            return DownloadOrder > obj.DownloadOrder ? 1 : -1;
        }
    }
}
