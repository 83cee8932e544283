using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ModelLibrary.Communication
{
    /// <summary>
    /// Base of the device jobs (curve, table and text loaders and writers): the device's context
    /// and data, the stack and subaddress they talk through, and the progress they report.
    /// </summary>
    public abstract class CommunicationFunctionBase
    {
        public DtmContext Context { get; set; }
        public InstanceVariables DevData { get; set; }
        public Parameters ParameterList { get; set; }
        public Transactions TransactionList { get; set; }
        public TextProvider Dictionary { get; set; }
        public IVvoCommunication VvoStack { get; set; }
        public byte[] Subaddress { get; set; }
        public Action<ProgressInformation> OnProgress { get; set; }

        /// <summary>
        /// Runs the job; true when it finished with the device's data in place.
        /// </summary>
        public abstract bool Run(object data, CancellationTokenSource cancelActivity);

        /// <summary>
        /// Reads the named parameters of the description into the device data; false when none is
        /// known or the device did not answer.
        /// </summary>
        protected bool ReadParameters(IEnumerable<string> names, CancellationTokenSource cancelActivity)
        {
            List<VvoDataItem> items = names.Distinct()
                .Select(n => DeviceDataModel.GetDataItem(n, ParameterList, TransactionList, DevData, Context))
                .Where(i => i != null)
                .ToList();
            if (items.Count == 0)
                return false;
            var status = VvoStack.Read(items, Subaddress, cancelActivity.Token, null, OnProgress);
            foreach (VvoDataItem item in items.Where(i => i.VvoStatus == 0 && i.Variable != null))
            {
                item.Variable.SetOnlineValue(item.ToString());
                item.Variable.Status = InstanceVariables.InstanceDataStatusTypes.IstwertOk;
            }
            return status.Status == CommunicationActionStatus.StatusValue.Ok;
        }
    }
}
