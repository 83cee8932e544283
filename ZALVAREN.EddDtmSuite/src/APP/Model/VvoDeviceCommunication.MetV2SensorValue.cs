using System;
using System.Threading;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public partial class VvoDeviceCommunication
    {
        /// <summary>
        /// Reads the sensor value of a MetV2 function block in the given unit. Returns the value and
        /// the status the device gave it; a failed read gives the status -1.
        /// </summary>
        public Tuple<float, int> ReadMetV2FbSensorValue(DtmContext context, InstanceVariables devData, CancellationToken cancel, byte blockNo, byte unit)
        {
            using (new CommunicationToken(ref cancelActivity, waitForActivity, "ReadMetV2FbSensorValue"))
            {
                var sensorValue = new VvoDataItemFloat("FbSensorValue") { BlockNo = blockNo, ItemNo = unit };
                var status = VvoStack.Read(sensorValue, Subaddress, cancel);
                if (status.CummulativeVvoStatus == CommunicationActionStatus.VvoStatusSum.CommunicationStatus)
                    return Tuple.Create(0f, -1);
                return Tuple.Create(sensorValue.Value, sensorValue.VvoStatus);
            }
        }
    }
}
