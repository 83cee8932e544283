using System;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Reading and writing the device parameters: the values of the items go to and come from the
    /// device, and what was read is put into the device data.
    /// </summary>
    public partial class VvoDeviceCommunication
    {
        /// <summary>
        /// Reads the items and puts each value read into its variable; the device tag read also
        /// goes to the callback. With includeDate the device clock is read afterwards.
        /// </summary>
        public bool ReadStandardParameters(DtmMethodArgument arg, DeviceDataModel model, bool includeDate, IEnumerable<VvoDataItem> itemList, Action<string> deviceTagUpdateCallback, Action<ProgressInformation> progressCallback = null)
        {
            CommunicationActionStatus status;
            using (new CommunicationToken(ref cancelActivity, waitForActivity, "ReadStandardParameters"))
            {
                status = vvoStack.Read(itemList, Subaddress, cancelActivity.Token, null, progressCallback ?? OnProgress);
                StoreReadValues(itemList, model?.DevData, deviceTagUpdateCallback);
            }

            if (includeDate && model != null && status.Status == CommunicationActionStatus.StatusValue.Ok)
                ReadDateTime(model.Context, model.DevData, out DateTime _, model.TransactionList);

            return status.Status == CommunicationActionStatus.StatusValue.Ok;
        }

        /// <summary>
        /// Reads the items; their values are put into the device data as well.
        /// </summary>
        public bool UploadParameter(IEnumerable<VvoDataItem> itemList, DeviceDataModel model, Action<ProgressInformation> progressCallback = null)
        {
            using (new CommunicationToken(ref cancelActivity, waitForActivity, "UploadParameter"))
            {
                var status = vvoStack.Read(itemList, Subaddress, cancelActivity.Token, null, progressCallback ?? OnProgress);
                StoreReadValues(itemList, model?.DevData, null);
                return status.Status == CommunicationActionStatus.StatusValue.Ok;
            }
        }

        /// <summary>
        /// Writes the items in the order given. The device's answer for each is in its VvoStatus.
        /// </summary>
        public bool DownladParameter(IEnumerable<VvoDataItem> itemList, DeviceDataModel model, Action<ProgressInformation> progressCallback = null)
        {
            using (new CommunicationToken(ref cancelActivity, waitForActivity, "DownloadParameter"))
            {
                var status = vvoStack.Write(itemList, Subaddress, cancelActivity.Token, progressCallback ?? OnProgress);
                return status.Status == CommunicationActionStatus.StatusValue.Ok;
            }
        }

        /// <summary>
        /// An item the device answered with status 0 sets its variable as read from the device;
        /// any other answer marks the variable as not read.
        /// </summary>
        private static void StoreReadValues(IEnumerable<VvoDataItem> items, InstanceVariables devData, Action<string> deviceTagUpdateCallback)
        {
            foreach (var item in items.Where(i => i != null))
            {
                var variable = item.Variable ?? devData?.GetVariable(item.Id);
                if (variable == null)
                    continue;
                if (item.VvoStatus != 0)
                {
                    variable.Status = InstanceVariables.InstanceDataStatusTypes.IstwertNok;
                    continue;
                }

                object value = GetValue(item);
                variable.SetOnlineValue(value);
                variable.Status = InstanceVariables.InstanceDataStatusTypes.Ok;
                if (item.Id == "DeviceTag" && value is string tag)
                    deviceTagUpdateCallback?.Invoke(tag);
            }
        }

        /// <summary>
        /// Octet values are kept as hex text in the device data.
        /// </summary>
        private static object GetValue(VvoDataItem item)
        {
            switch (item)
            {
                case VvoDataItemInt i: return i.Value;
                case VvoDataItemLong l: return l.Value;
                case VvoDataItemFloat f: return f.Value;
                case VvoDataItemString s: return s.Value;
                case VvoDataItemByteArray b: return b.Value == null ? "" : ByteArray.BytesToHex(b.Value);
                default: return null;
            }
        }
    }
}
