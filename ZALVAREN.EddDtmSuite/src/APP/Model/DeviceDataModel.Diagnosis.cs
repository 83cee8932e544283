using System;
using System.Collections.Generic;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// The plain members of the diagnosis interface: connection changes, cancelling and closing,
    /// texts, parameter values, the type and the order text.
    /// </summary>
    public partial class DeviceDataModel
    {
        public event Action<bool> ConnectionStateChanged;

        /// <summary>
        /// Cancels the device job that runs now; the connection stays.
        /// </summary>
        public void CancelCommunication()
        {
            VvoCommunication?.CancelActivity();
        }

        /// <summary>
        /// Cancels what runs and drops the connection to the device.
        /// </summary>
        public void Close()
        {
            CancelCommunication();
            _bluetoothAdapter?.Disconnect("Close");
        }

        public string GetLocalizedText(string TextId)
        {
            return (Dictionary ?? TextManager.Dictionary)?.Text(TextId);
        }

        public string GetParameterValue(string parameterName)
        {
            return DevData?.GetVariable(parameterName)?.ValueStr;
        }

        public TypeInfo GetTypeInfo()
        {
            return new TypeInfo
            {
                DtmTypeId = Context?.DeviceTypeId,
                VvoGeneration = Context?.Plattform == "P3" ? DeviceInformation.VvoGenerations.VVO3 : DeviceInformation.VvoGenerations.VVO2
            };
        }

        public ServiceResult ReadOrderText(out IEnumerable<OrderText> orderTextList, Action<int> ProgressCallback)
        {
            orderTextList = null;
            if (VvoCommunication == null)
                return ServiceResult.Failure;
            return VvoCommunication.OrderTextUpload(Context, DevData, out orderTextList, TransactionList, ProgressCallback)
                ? ServiceResult.Success
                : ServiceResult.Failure;
        }
    }
}
