using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Editor.KnownProperty;

namespace ZALVAREN.EddDtmSuite.Runtime.Tests
{
    public class DeviceMethodTests
    {
        /// <summary>
        /// The min adjustment check reads the max adjustment and the range variables, checks the
        /// entry against the parameter's limits and marks AdjustMinPhysical valid or invalid; an
        /// entry equal to the max adjustment is refused and leaves the status as it was.
        /// </summary>
        private static (Parameters, InstanceVariables) AdjustData(string adjustMin)
        {
            Parameters parameters = new Parameters();
            parameters.Items.Add(TestData.Parameter("AdjustMinPhysical", InstanceVariables.InstanceDataTypes.Real,
                ("RangeMin", "0", AttributeReturnTypes.tString), ("RangeMax", "10", AttributeReturnTypes.tString)));
            InstanceVariables devData = new InstanceVariables();
            foreach (var (name, value) in new[] { ("AdjustMinPhysical", adjustMin), ("AdjustMaxPhysical", "5"), ("ApprovalWhg", "0"), ("DeviceUnit", "45"),
                                                  ("AdjustMaxPhysicalRangeMin", "0"), ("AdjustMaxPhysicalRangeMax", "10"), ("Density", "1"), ("DensityUnitSel", "96") })
            {
                InstanceVariable variable = new InstanceVariable(name, InstanceVariables.InstanceDataTypes.Ascii);
                variable.SetOnlineValue(value);
                devData.Add(variable);
            }
            return (parameters, devData);
        }

        [Theory]
        [InlineData("2", true, InstanceVariables.InstanceDataStatusTypes.validModified, "")]
        [InlineData("12", false, InstanceVariables.InstanceDataStatusTypes.invalidModified, "0...10")]
        [InlineData("abc", false, InstanceVariables.InstanceDataStatusTypes.invalidModified, "0...10")]
        [InlineData("5", false, InstanceVariables.InstanceDataStatusTypes.allDataLoaded, "identical")]
        public void AdjustMinCheckSetsTheStatusOfTheVariable(string entry, bool expected, InstanceVariables.InstanceDataStatusTypes status, string message)
        {
            var (parameters, devData) = AdjustData("0");
            DtmMethodArgument arg = new DtmMethodArgument(devData, new DtmContext(), TestData.Dictionary(), 0, parameters) { ValueToCheck = entry };

            Assert.Equal(expected, new PlicsMethods().ValidationCheckAdjustMinRange(arg));

            Assert.Equal(status, devData.GetVariable("AdjustMinPhysical").Status);
            Assert.Equal(message, arg.OutParameter);
        }
    
        /// <summary>
        /// Choosing WHG on a pressure device (41064, range -1...1 bar) whose zero is not below its
        /// span sets the span to the range maximum and the zero to 0, which the check then takes.
        /// </summary>
        [Fact]
        public void WhgChosenOnAPressureDeviceCorrectsZeroAndSpanToValuesTheCheckTakes()
        {
            InstanceVariables devData = new InstanceVariables();
            foreach (var (name, value) in new[] { ("ApprovalWhg", "1"), ("SubDeviceType", "41064"), ("MeasRangeMin", "-1"), ("MeasRangeMax", "1"),
                                                  ("AdjustZeroPhysical", "0.5"), ("AdjustSpanPhysical", "0.2"), ("AdjustMinPhysical", "0"), ("AdjustMaxPhysical", "1"),
                                                  ("AdjustMinPercent", "0"), ("AdjustMaxPercent", "100"), ("LinearisationType", "0"), ("CurrentModeSel", "33"), ("CurrentFailureModeSel", "1") })
            {
                InstanceVariable variable = new InstanceVariable(name, InstanceVariables.InstanceDataTypes.Ascii);
                variable.SetOnlineValue(value);
                devData.Add(variable);
            }
            DtmMethodArgument arg = new DtmMethodArgument(devData, new DtmContext(), TestData.Dictionary());
            PlicsMethods methods = new PlicsMethods();

            methods.PostEditChangeWhg(arg);

            Assert.Equal(1.0, devData.GetVariable("AdjustSpanPhysical").ValueDbl);
            Assert.Equal(0.0, devData.GetVariable("AdjustZeroPhysical").ValueDbl);
            Assert.True(methods.CheckWhgParameter(arg, false));
        }
    
        /// <summary>
        /// A ValidationFunction named in the description is called by name on the method class of
        /// the context's FunctionNameSpace ("Plics": PlicsMethods), and its text becomes the range text.
        /// </summary>
        [Fact]
        public void RangeTextComesFromTheValidationFunctionOfTheDeviceFamily()
        {
            var (parameters, devData) = AdjustData("12");
            parameters.Items.GetItemByName("AdjustMinPhysical").PropertyList.Add(new ElementPropertyMethod { Name = "ValidationFunction", Function = "ValidationCheckAdjustMinRange" });
            DtmContext context = new DtmContext { FunctionNameSpace = "Plics" };

            string text = new RangeChecker(context, TestData.Dictionary(), devData, parameters).GetRangeValueText(parameters.Items.GetItemByName("AdjustMinPhysical"), 0);

            Assert.Equal("0...10", text);
            Assert.Equal(InstanceVariables.InstanceDataStatusTypes.invalidModified, devData.GetVariable("AdjustMinPhysical").Status);
        }

        /// <summary>
        /// A relay's lower threshold refused for equalling the upper one is checked again against
        /// the upper one once that is moved away, and taken.
        /// </summary>
        [Fact]
        public void RefusedRelayThresholdIsTakenOnceTheOtherOneMovesAway()
        {
            InstanceVariables devData = new InstanceVariables();
            new BlockBuilder(devData, null).CreateBlock(8, new BlockDefAbStandardRelais("1"));
            devData.GetVariable("AbLowerThreshold", "AB", 8).ValueDbl = 80;
            devData.GetVariable("AbLowerThreshold", "AB", 8).Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
            devData.GetVariable("AbUpperThreshold", "AB", 8).ValueDbl = 90;

            new MetScanPrMethods().PostEditAbUpperThreshold(new DtmMethodArgument(devData, new DtmContext(), TestData.Dictionary(), 8));

            Assert.Equal(InstanceVariables.InstanceDataStatusTypes.validModified, devData.GetVariable("AbLowerThreshold", "AB", 8).Status);
        }

        /// <summary>
        /// A format change checks the scaling minimum and maximum again, each with the same rule: at
        /// most five digits in the new format. The minimum 0 below the maximum 100 is taken at two
        /// decimals; at four decimals the maximum (1000000) is refused, the minimum still taken.
        /// </summary>
        [Fact]
        public void ScalingFormatChangeChecksMinimumAndMaximumAgainstTheFormatsDigits()
        {
            InstanceVariables devData = new InstanceVariables();
            new BlockBuilder(devData, null).CreateBlock(1, new BlockDefFB("1", "Level"));
            new BlockBuilder(devData, null).CreateBlock(2, new BlockDefPB("1"));
            devData.GetVariable("FbScalingMin", "FB", 1).Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
            devData.GetVariable("FbScalingMax", "FB", 1).Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
            DtmMethodArgument arg = new DtmMethodArgument(devData, new DtmContext(), TestData.Dictionary(), 1);

            new MetScanPrMethods().ChangeSkalFormat(arg);

            Assert.Equal(InstanceVariables.InstanceDataStatusTypes.validModified, devData.GetVariable("FbScalingMin", "FB", 1).Status);
            Assert.Equal(InstanceVariables.InstanceDataStatusTypes.validModified, devData.GetVariable("FbScalingMax", "FB", 1).Status);

            devData.GetVariable("FbScalingFormat", "FB", 1).ValueInt = 4;
            new MetScanPrMethods().ChangeSkalFormat(arg);

            Assert.Equal(InstanceVariables.InstanceDataStatusTypes.validModified, devData.GetVariable("FbScalingMin", "FB", 1).Status);
            Assert.Equal(InstanceVariables.InstanceDataStatusTypes.invalidModified, devData.GetVariable("FbScalingMax", "FB", 1).Status);
        }

        /// <summary>
        /// A scaling unit that is one of the units the totalizer list offers (firmware O) gives the
        /// totalizer that same unit.
        /// </summary>
        [Fact]
        public void EveryOfferedTotalizerUnitMapsToItself()
        {
            InstanceVariables devData = new InstanceVariables();
            InstanceVariable firmware = new InstanceVariable("FirmwareVersionAscii", InstanceVariables.InstanceDataTypes.Ascii);
            firmware.SetOnlineValue("O");
            devData.Add(firmware);
            MetScanPrMethods methods = new MetScanPrMethods();

            SelectionList units = methods.FbTotalizerUnitList(new DtmMethodArgument(devData, new DtmContext(), TestData.Dictionary()));

            Assert.All(units.Items.ToArray(), unit => Assert.Equal(int.Parse(unit.Name), methods.ChangeTotalizerUnit(int.Parse(unit.Name))));
        }

        /// <summary>Each action of the flex false signal list bears a label of its own.</summary>
        [Fact]
        public void FlexFalseSignalActionsBearDistinctLabels()
        {
            SelectionList actions = new P3PulsFlexFunctions().ProfileManualActionListFlex(new DtmMethodArgument(new InstanceVariables(), new DtmContext(), TestData.Dictionary()));

            Assert.Distinct(actions.Items.ToArray().Select(action => action.Label));
        }
    }
}
