/*
 * Writes a linearization table stored as pairs of points, each pair with a validity item, in one
 * write call. Run takes the caller's [x, y] pairs two at a time, from index 0 and then 2, 4, ...
 * up to 32. It stops after a pair whose first x is 100 or more, or when the points run out.
 * CreatePointX, CreatePointY and CreatePointValid name the items and a subclass overrides all
 * three; a cumulative item status other than Ok gives false.
 */
using ModelLibrary.Communication;
using System;
using System.Collections.Generic;
using System.Threading;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
    class LintabWriterP3 : CommunicationFunctionBase
    {
        /// <summary>
        /// Handed unchanged to VvoStack.Write.
        /// </summary>
        public Action<ProgressInformation> ProgressCallback { get; set; }

        protected float MaxValue { get; set; }
        public LintabWriterP3()
        {
            MaxValue = 100.0f;
            ProgressCallback = null;
        }

        public override bool Run(object data, CancellationTokenSource cancelActivity)
        {
            List<float[]> points = data as List<float[]>;

            // points: enthaelt Lintable-Datenpunkte, Achsenlaenge(x/m), Achsenwert(y/l). So auch definiert bei DTM
            if (points == null || points.Count < 2)
                return false;

            List<VvoDataItem> list = new List<VvoDataItem>();
            // The first pair covers points 0 and 1 and always goes out with validity 0; point 0's
            // x is forced to 0.
            VvoDataItemFloat vXItem = CreatePointX(0, 0);
            VvoDataItemFloat vXItem1 = CreatePointX(0, 1);
            VvoDataItemFloat vYItem = CreatePointY(0, 0);
            VvoDataItemFloat vYItem1 = CreatePointY(0, 1);
            VvoDataItemInt   vPointItem = CreatePointValid(0, 0, 0);

            vXItem.Value = 0f;
            vYItem.Value = points[0][1];

            vXItem1.Value = points[1][0];
            vYItem1.Value = points[1][1];

            list.AddRange(new VvoDataItem[] { vPointItem, vXItem, vXItem1, vYItem, vYItem1 });

            int index = 2;
            bool loop = index < points.Count;

            while (loop)
            {
                vXItem = CreatePointX(index, 0);
                vYItem = CreatePointY(index, 0);
                // The loop starts at index 2 and runs only while a point exists at that index.
                vXItem.Value = points[index][0];
                vYItem.Value = points[index][1];

                vXItem1 = CreatePointX(index, 1);
                vYItem1 = CreatePointY(index, 1);

                // When the pair has no second point, that slot gets x and y of 100 and validity 1;
                // otherwise validity is 0 while the first x is under 100, and 1 from 100 up.
                if((index + 1) < points.Count)
                {
                    vXItem1.Value = points[index + 1][0];
                    vYItem1.Value = points[index + 1][1];

                    vPointItem = CreatePointValid(index, 0, (vXItem.Value < 100.0f)?0:1);
                }
                else
                {
                    vXItem1.Value = 100.0f;
                    vYItem1.Value = 100.0f;
                    vPointItem = CreatePointValid(index, 0, 1);
                }


                list.AddRange(new VvoDataItem[] { vPointItem, vXItem, vXItem1, vYItem, vYItem1 });

                // Example: 5 points write pairs 0, 2 and 4; pair 4 has only point 4, so its second
                // slot gets 100/100 with validity 1, and index 6 ends the loop.
                index += 2;
                loop = index <= 32 && vXItem.Value < 100.0f && index < points.Count;

            }

            var cs = VvoStack.Write(list, Subaddress, cancelActivity.Token, ProgressCallback);

            if (cs.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
            {
                return false;
            }

            return true;
        }

        virtual protected VvoDataItemFloat CreatePointX(int no, int subno)
        {
            // Pair index plus position gives the array index here, so pair 2 writes LinTabX[2] and
            // LinTabX[3].
            return new VvoDataItemFloat(string.Format("LinTabX[{0}]", no + subno)) { };
        }
        virtual protected VvoDataItemFloat CreatePointY(int no, int subno)
        {
            return new VvoDataItemFloat(string.Format("LinTabY[{0}]", no + subno)) { };
        }
        /// <summary>
        /// This version ignores no and subno and sends one of two fixed items: LinTabBothValid with
        /// 0 for validity 0, otherwise LinTabFirstValid with 1.
        /// </summary>
        virtual protected VvoDataItemInt CreatePointValid(int no, int subno, int validity)
        { 
            if (validity == 0)
                return new VvoDataItemInt("LinTabBothValid") { Value = 0 };
            else
                return new VvoDataItemInt("LinTabFirstValid") { Value = 1 };

        }
    }
}
