/*
 * Writes a linearization table to the device as indexed x/y items in a single write call. Run
 * builds the item list from the caller's [x, y] pairs, with point 0's x forced to 0. It adds
 * points until one reaches x 100, index 32 has been added, or the pairs run out. ProgressCallback
 * is passed through to the write, and the result is true only when the cumulative item status is
 * Ok.
 */
using ModelLibrary.Communication;
using System;
using System.Collections.Generic;
using System.Threading;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
    class LintabWriterP2 : CommunicationFunctionBase
    {
        /// <summary>
        /// Optional; handed unchanged to VvoStack.Write.
        /// </summary>
        public Action<ProgressInformation> ProgressCallback { get; set; }

        protected float MaxValue { get; set; }

        public LintabWriterP2()
        {
            MaxValue = 100.0f;
            ProgressCallback = null;
        }

        public override bool Run(object data, CancellationTokenSource cancelActivity)
        {
            List<float[]> points = data as List<float[]>;
            // At least two points are needed, because the loop reads points[1] without a check.
            if (points == null || points.Count < 2)
                return false;

            List<VvoDataItem> list = new List<VvoDataItem>();
            // Point 0's x is written as 0 whatever the caller's value; only its y is taken.
            VvoDataItemFloat vItem = CreatePointX(0, 0f);
            VvoDataItemFloat rItem = CreatePointY(0, points[0][1]);
            list.Add(vItem);
            list.Add(rItem);
            int index = 1;
            bool loop;

            do
            {
                vItem = CreatePointX(index, points[index][0]);
                rItem = CreatePointY(index, points[index][1]);

                list.Add(vItem);
                list.Add(rItem);

                index++;
                // Example: x values 0, 50, 100, 120 write indices 0 to 2; the point with x 100 is
                // still written, then the loop stops, and at most indices 0 to 32 are written.
                loop = index <= 32 && vItem.Value < 100.0f && index < points.Count;

            } while (loop);

            // Nothing reaches the device until the whole list is built, so all points go out in
            // this one call.
            var cs = VvoStack.Write(list, Subaddress, cancelActivity.Token, ProgressCallback);

            if (cs.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
            {
                return false;
            }

            return true;
        }

        virtual protected VvoDataItemFloat CreatePointX(int no, float v)
        {
            return new VvoDataItemFloat("LinTabX") { ItemNo=(byte)no, Value=v};
        }
        virtual protected VvoDataItemFloat CreatePointY(int no, float v)
        {
            return new VvoDataItemFloat("LinTabY") { ItemNo = (byte)no, Value = v };
        }
    }
}
