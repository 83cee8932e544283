/*
 * Tests of variable handling: RangeChecker on a parameter limited to 0...10, loading device data
 * from parameter definitions twice without losing an edited value, and Serialize/DeSerialize of
 * device data that holds plain variables, arrays and blocks.
 */
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Editor.KnownProperty;

namespace ZALVAREN.EddDtmSuite.Runtime.Tests
{
    public class VariableTests
    {
        /// <summary>
        /// The limits are stored as strings (tString) and parsed by the checker, just as a
        /// description supplies them.
        /// </summary>
        private static Parameter Level()
        {
            return TestData.Parameter("Level", InstanceVariables.InstanceDataTypes.Real,
                ("RangeMin", "0", AttributeReturnTypes.tString), ("RangeMax", "10", AttributeReturnTypes.tString));
        }

        /// <summary>
        /// Both limits are inclusive: 0 is taken, while 10.5 and -1 fall outside; text that does
        /// not parse gives the "no number" message rather than "out of range".
        /// </summary>
        [Theory]
        [InlineData("0", true, "")]
        [InlineData("10.5", false, "out of range")]
        [InlineData("-1", false, "out of range")]
        [InlineData("abc", false, "no number")]
        public void RangeCheckerAcceptsOnlyNumbersWithinTheLimits(string value, bool expected, string message)
        {
            Parameters parameters = new Parameters();
            parameters.Items.Add(Level());
            // The device data is empty; the limits come from the parameter alone.
            RangeChecker checker = new RangeChecker(new DtmContext(), TestData.Dictionary(), new InstanceVariables(), parameters);

            Assert.Equal(expected, checker.CheckRanges(parameters.Items.GetItemByName("Level"), value));
            // ErrorMessage stays empty when a check passes.
            Assert.Equal(message, checker.ErrorMessage);
        }

        [Fact]
        public void LoadDevDataCreatesEachVariableOnceWithItsDefault()
        {
            Parameters parameters = new Parameters();
            parameters.Items.Add(TestData.Parameter("Level", InstanceVariables.InstanceDataTypes.Real, ("Default", "1.5", AttributeReturnTypes.tString)));
            parameters.Items.Add(TestData.Parameter("LinTabX", InstanceVariables.InstanceDataTypes.Real, ("Array", "3", AttributeReturnTypes.tInt)));
            parameters.Items.Add(TestData.Parameter("_Secret", InstanceVariables.InstanceDataTypes.Ascii, ("Default", "x", AttributeReturnTypes.tString)));
            parameters.Items.Add(TestData.Parameter("FbTag", InstanceVariables.InstanceDataTypes.Ascii, ("BlockType", "FB", AttributeReturnTypes.tString)));
            // LoadDevData creates the device data through the ref argument when it is null.
            InstanceVariables devData = null;

            VariableHandling.LoadDevData(parameters, true, new DtmContext(), ref devData, TestData.Dictionary());
            devData.GetVariable("Level").SetOfflineValue(2.5);
            // The second load must keep the offline value 2.5 written in between, with status
            // validModified and Modified 1, rather than resetting it to the default 1.5.
            VariableHandling.LoadDevData(parameters, true, new DtmContext(), ref devData, TestData.Dictionary());

            Assert.Equal(2.5, devData.GetVariable("Level").ValueDbl);
            Assert.Equal(InstanceVariables.InstanceDataStatusTypes.validModified, devData.GetVariable("Level").Status);
            Assert.Equal(1, devData.GetVariable("Level").Modified);
            // "Array" 3 gives elements 0 to 2; the tests expect element 1 to hold 100.0 and index
            // 3 to return null.
            Assert.Equal(100.0, devData.GetVariable("LinTabX", "", 0, 1).ValueDbl);
            Assert.Null(devData.GetVariable("LinTabX", "", 0, 3));
            // The underscore variable is not reached through Variables.GetItemByID, yet
            // GetVariable still returns it with its default "x".
            Assert.Null(devData.Variables.GetItemByID("_Secret"));
            Assert.Equal("x", devData.GetVariable("_Secret").ValueStr);
            Assert.False(devData.Exists("FbTag"));
            // FbTag carries BlockType FB and is not created at top level, so only Level and
            // LinTabX are counted.
            Assert.Equal(2, devData.Count);
        }
    
        [Fact]
        public void DeviceDataSurviveSerializationWithBlocksArraysAndStatus()
        {
            InstanceVariables devData = new InstanceVariables();
            InstanceVariable level = new InstanceVariable("Level", InstanceVariables.InstanceDataTypes.Real);
            level.SetOfflineValue(1.25);
            devData.Add(level);
            InstanceVariableArray table = new InstanceVariableArray("LinTabX", InstanceVariables.InstanceDataTypes.Real);
            table.InitVariableArray(2);
            table.Variables[1].ValueDbl = 42.5;
            devData.Add(table);
            // PB block 2 is built from BlockDefPB("1") with status validModified; its
            // PbSourceBlock is "1".
            new BlockBuilder(devData, new Parameters()).CreateBlock(2, new BlockDefPB("1"), InstanceVariables.InstanceDataStatusTypes.validModified);

            InstanceVariables copy = InstanceVariables.DeSerialize(devData.Serialize());

            Assert.Equal(1.25, copy.GetVariable("Level").ValueDbl);
            Assert.Equal(InstanceVariables.InstanceDataStatusTypes.validModified, copy.GetVariable("Level").Status);
            Assert.Equal(42.5, copy.GetVariable("LinTabX", "", 0, 1).ValueDbl);
            Assert.Equal("1", copy.GetVariable("PbSourceBlock", "PB", 2).ValueStr);
            // Only block 2 exists, so asking for PB block 1 gives null.
            Assert.Null(copy.GetVariable("PbSourceBlock", "PB", 1));
        }
    }
}
