/*
 * Reads a linearization table from the device, point by point, into the caller's list of [x, y]
 * pairs. Points 0 and 1 come in one request, then one point per request, until a point's x reaches
 * the upper limit or the last allowed index is read. CreatePointX and CreatePointY build the
 * indexed items, and their names depend on IsDifSensorLinTable. A non-Ok item status stops the run
 * with false, and any points already read stay in the list.
 */
using ModelLibrary.Communication;
using System.Collections.Generic;
using System.Threading;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
    class LintabLoaderP2 : CommunicationFunctionBase
    {
        /// <summary>
        /// Upper x limit and last point index, 100 and 32 by default; Run switches them to 10000
        /// and 21 when IsDifSensorLinTable is set.
        /// </summary>
        float MaxValue { get; set; }

        int maxindex { get; set; }

        /// <summary>
        /// Selects the sensor table names and limits; it must be set before Run, which reads it at
        /// the start.
        /// </summary>
        public bool IsDifSensorLinTable { get; set; }

        public LintabLoaderP2()
        {
            MaxValue = 100.0f;
            maxindex = 32;
            IsDifSensorLinTable = false;
        }

        public override bool Run(object data, CancellationTokenSource cancelActivity)
        {
            // Read points are appended to the list the caller supplies; its existing contents are
            // kept.
            List<float[]> points = data as List<float[]>;
            if(IsDifSensorLinTable)
            {
                MaxValue = 10000.0f;
                maxindex = 21;
            }

            List<VvoDataItem> list = new List<VvoDataItem>();
            VvoDataItemFloat vItem = CreatePointX(0);
            VvoDataItemFloat rItem = CreatePointY(0);
            list.Add(vItem);
            list.Add(rItem);
            VvoDataItemFloat vItem1 = CreatePointX(1);
            VvoDataItemFloat rItem1 = CreatePointY(1);
            list.Add(vItem1);
            list.Add(rItem1);
            var cs = VvoStack.Read(list, Subaddress, cancelActivity.Token);
            // Only the cumulative item status is checked; anything other than Ok aborts before
            // anything is appended.
            if (cs.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
            {
                return false;
            }
            points.Add(new float[] { vItem.Value, rItem.Value });
            points.Add(new float[] { vItem1.Value, rItem1.Value });

            int index = 2;
            // Point 2 and later are read only when point 1 has not yet reached MaxValue.
            bool loop = vItem1.Value < MaxValue;
            if (!loop) return true;
            do
            {
                list = new List<VvoDataItem>();
                vItem = CreatePointX(index);
                rItem = CreatePointY(index);
                list.Add(vItem);
                list.Add(rItem);
                cs = VvoStack.Read(list, Subaddress, cancelActivity.Token);

                if (cs.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                {
                    return false;
                }
                points.Add(new float[] { vItem.Value, rItem.Value });
                // Example with the default limits: if x reaches 100 at index 5, points 0 to 5 are
                // kept; if it never does, index 32 is the last one read, giving 33 points.
                if (vItem.Value >= MaxValue || index == maxindex)
                    loop = false;
                index++;
            } while (loop);

            return true;
        }

        /// <summary>
        /// The point index is stored in ItemNo as a byte; the two tables differ only by item name.
        /// </summary>
        virtual protected VvoDataItemFloat CreatePointX(int no)
        {
            if(IsDifSensorLinTable)
                return new VvoDataItemFloat("SensLinTabX") { ItemNo=(byte)no };
            else
                return new VvoDataItemFloat("LinTabX") { ItemNo = (byte)no };
        }
        virtual protected VvoDataItemFloat CreatePointY(int no)
        {
            if (IsDifSensorLinTable)
                return new VvoDataItemFloat("SensLinTabY") { ItemNo = (byte)no };
            else
                return new VvoDataItemFloat("LinTabY") { ItemNo = (byte)no };
        }
    }
}
