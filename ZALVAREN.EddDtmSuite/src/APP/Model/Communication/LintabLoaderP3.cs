/*
 * Reads a linearization table stored as pairs of points into the caller's list of [x, y] arrays.
 * Run fetches the first two points in one request. While the x values stay below MaxValue it then
 * fetches two more per request, stopping at the first x at or above MaxValue or at the pair
 * numbered 33. CreatePointX and CreatePointY map a pair number and a 0/1 position to an item;
 * subclasses override them for other item names and set MaxValue for their range.
 */
using ModelLibrary.Communication;
using System.Collections.Generic;
using System.Threading;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
    class LintabLoaderP3 : CommunicationFunctionBase
    {

        /// <summary>
        /// Upper x limit that ends the table; subclasses set their own value in their constructors.
        /// </summary>
        protected float MaxValue { get; set; }

        public LintabLoaderP3()
        {
            MaxValue = 100.0f;
        }

        public override bool Run(object data, CancellationTokenSource cancelActivity)
        {
            List<float[]> points = data as List<float[]>;
            // Pair number 1 with positions 0 and 1 maps to LinTabX[0] and LinTabX[1] in this
            // class.
            VvoDataItemFloat vItem = CreatePointX(1, 0);
            VvoDataItemFloat vItem1 = CreatePointX(1, 1);
            VvoDataItemFloat rItem = CreatePointY(1, 0);
            VvoDataItemFloat rItem1 = CreatePointY(1, 1);
            var list = new List<VvoDataItem> { vItem, vItem1, rItem, rItem1 };
            var cs = VvoStack.Read(list, Subaddress, cancelActivity.Token);

            if (cs.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
            {
                return false;
            }

            points.Add(new float[] { vItem.Value, rItem.Value });
            points.Add(new float[] { vItem1.Value, rItem1.Value });


            if (vItem1.Value < MaxValue)
            {
                // Later pairs use the odd numbers 3, 5, ... 33, covering points 2 and 3, 4 and 5,
                // up to 32 and 33.
                int index = 3;
                bool loop = true;

                #region index ist // ab Version 2.004 !

                // ab v2.004: Korrektur der Lesung/Schreibung Linearisierungspunkte
                do
                {
                    vItem = CreatePointX(index, 0);
                    vItem1 = CreatePointX(index, 1);
                    rItem = CreatePointY(index, 0);
                    rItem1 = CreatePointY(index, 1);
                    list = new List<VvoDataItem> { vItem, vItem1, rItem, rItem1 };

                    cs = VvoStack.Read(list, Subaddress, cancelActivity.Token);

                    if (cs.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                    {
                        return false;
                    }

                    if (vItem.Value >= MaxValue || index == 33)    // bei index == 33 --> Ende der Lesung, es wird entweder nur noch ein Punkt gelesen oder die Lesung ist bereits abgeschlossen!
                    {
                        // Example: at pair 5, if LinTabX[4] is 100, only point 4 is added and
                        // reading stops; at pair 33 point 32 is the last one added, giving at most
                        // 33 points.
                        points.Add(new float[] { vItem.Value, rItem.Value });
                        loop = false;
                    }
                    else
                    {
                        points.Add(new float[] { vItem.Value, rItem.Value });
                        points.Add(new float[] { vItem1.Value, rItem1.Value });

                        // If the second x of the pair reaches the limit, both points are kept and
                        // reading stops.
                        if ((vItem1.Value >= MaxValue))
                            loop = false;
                    }

                    index += 2;
                } while (loop);

                #endregion index ist
            }

            return true;
        }

        /// <summary>
        /// no + subno - 1 gives the array index: pair 3 at position 0 is LinTabX[2], and at
        /// position 1 it is LinTabX[3].
        /// </summary>
        virtual protected VvoDataItemFloat CreatePointX(int no, int subno)
        {
            return new VvoDataItemFloat(string.Format("LinTabX[{0}]", no + (subno - 1)));
        }
        virtual protected VvoDataItemFloat CreatePointY(int no, int subno)
        {
            return new VvoDataItemFloat(string.Format("LinTabY[{0}]", no +(subno - 1)));
        }
    }
}
