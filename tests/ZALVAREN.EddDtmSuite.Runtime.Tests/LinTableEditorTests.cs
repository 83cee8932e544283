/*
 * Tests of the lin table editor's model, each building device data by hand. The first prepares a
 * function block with an adjustment and a scale, plus an LT block with a percent table. It lets
 * InitLinTabManagerV2Met build the manager and checks that the percent table is shown as heights
 * and litres and recomputed after an edit. The second checks that an unknown picture generator
 * gives no picture.
 */
using System.Linq;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.Tests
{
    public class LinTableEditorTests
    {
        /// <summary>
        /// Builds a loose Real variable with the value already set, so it can be added to the
        /// device data or to a block.
        /// </summary>
        private static InstanceVariable Variable(string name, double value)
        {
            InstanceVariable variable = new InstanceVariable(name, InstanceVariables.InstanceDataTypes.Real);
            variable.ValueDbl = value;
            return variable;
        }

        /// <summary>
        /// Builds a Real array variable holding values.Length elements; InitVariableArray must run
        /// before Variables[i] is written.
        /// </summary>
        private static InstanceVariableArray Table(string name, params double[] values)
        {
            InstanceVariableArray table = new InstanceVariableArray(name, InstanceVariables.InstanceDataTypes.Real);
            table.InitVariableArray(values.Length);
            for (int i = 0; i < values.Length; i++)
            {
                table.Variables[i].ValueDbl = values[i];
            }
            return table;
        }

        /// <summary>
        /// The MET-V2 level table: the radar's function block is adjusted at 5 m (0 %) and 1 m
        /// (100 %) distance and scaled to 1000 l, its lin table is in LT block 128. The editor shows
        /// heights above the empty distance and litres; a point added above the table moves the
        /// 100 % adjustment and the scale, and the percent table the device takes follows.
        /// </summary>
        [Fact]
        public void MetV2LevelTableIsReadAsHeightsAndVolumesAndFollowsAnEdit()
        {
            InstanceVariables devData = new InstanceVariables();
            devData.Add(Variable("LinAssist_EmptyDistance", 5));
            new BlockBuilder(devData, null).CreateBlock(1, new BlockDefFB("1", "Level"));
            // CreateBlock(1, ...) leaves the function block under the name "1" in group "FB";
            // FbSensorType and FbUnitSel are added to that block by hand.
            Block fb = devData.Groups["FB"].Blocks.GetItemByName("1");
            fb.Variables.Add(Variable("FbSensorType", 0));
            fb.Variables.Add(Variable("FbUnitSel", 45));
            devData.GetVariable("FbScalingMax", "FB", 1).ValueDbl = 1000;
            devData.GetVariable("FbAdjustMinPhysical", "FB", 1).ValueDbl = 5;
            devData.GetVariable("FbAdjustMaxPhysical", "FB", 1).ValueDbl = 1;
            // The LT group and block "128" are built by hand. X 0/50/100 % with Y 0/25/100 % give
            // three scaled points; the repeated last pair (100, 100) is not shown again.
            Block lt = new Block { Name = "128" };
            lt.Variables.Add(Table("LinTabX", 0, 50, 100, 100));
            lt.Variables.Add(Table("LinTabY", 0, 25, 100, 100));
            Group ltGroup = new Group { Name = "LT" };
            ltGroup.Blocks.Add(lt);
            devData.Groups.Add(ltGroup);
            // No dictionary is passed, so this path needs no texts.
            DtmMethodArgument arg = new DtmMethodArgument(devData, new DtmContext(), null, 1);

            // ref arguments must be definitely assigned, so every out value starts at a dummy zero
            // or null.
            double emptyDistance = 0;
            LinTabManagerPlicsLightBase ltm = null;
            float scaleMax = 0, adjustMax = 0, adjustMin = 0;
            int scalingUnit = 0, scalingFormat = 0, adjustUnit = 0;
            DtmMethodsBase.InitLinTabManagerV2Met(arg, ref emptyDistance, ref ltm, ref scaleMax, ref adjustMax, ref adjustMin, ref scalingUnit, ref scalingFormat, ref adjustUnit);

            LinTabManagerPlicsLightForDistanceMeasurement radar = Assert.IsType<LinTabManagerPlicsLightForDistanceMeasurement>(ltm);
            // The adjustment unit is taken from the block's FbUnitSel (45).
            Assert.Equal(45, adjustUnit);
            // Worked: the span is 5 m - 1 m = 4 m, so 50 % becomes a height of 2 m and 100 %
            // becomes 4 m; 25 % of 1000 l is 250 l.
            Assert.Equal(new[] { (0f, 0f), (2f, 250f), (4f, 1000f) }, ltm.ScaledTable.Pts.Select(p => (p.X, p.Y)));

            // A point at 5 m height is 5 m above the 5 m empty distance, so it sits at distance 0
            // and becomes the new 100 % adjustment with 1500 l as the scale.
            ltm.AddScaledTablePoint(5f, 1500f);

            Assert.Equal(1500f, ltm.Scale100);
            Assert.Equal(5f, radar.AdjDist0);
            Assert.Equal(0f, radar.AdjDist100);
            // Heights 0, 2, 4 and 5 m over the new 5 m span give 0, 40, 80 and 100 %.
            Assert.Equal(new[] { 0f, 40f, 80f, 100f }, ltm.PercentTable.Pts.Select(p => p.X));
            Assert.Equal(1000f / 1500f * 100f, ltm.PercentTable.Pts[2].Y, 3);
            // 60 % lies halfway between 40 % (250 l) and 80 % (1000 l), so Y is 250/1500 plus half
            // of 750/1500, in percent (about 41.7).
            Assert.Equal(250f / 1500f * 100f + 0.5f * (1000f - 250f) / 1500f * 100f, ltm.PercentTable.InterpolateY(60f), 3);
        }

        /// <summary>A generator that does not exist gives no picture: an empty name, no layers, result false.</summary>
        [Fact]
        public void UnknownPictureGeneratorGivesAnEmptyNameAndNoResult()
        {
            // The trailing true and the empty string are passed through unchanged; only the
            // generator name decides that nothing is found.
            string name = PagePictureFiles.GetPictureName("NoSuchGenerator", new InstanceVariables(), new DtmContext(), "", 0, true,
                out OverlayPictureSource[] sources, out PictureLabelInfos labels, out bool result);

            Assert.Equal("", name);
            Assert.Null(sources);
            Assert.False(result);
        }
    }
}
