namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
    /// <summary>
    /// SIL function test settings of a level FMCW device: one record measured with medium and one
    /// without. Kept here, beside EchoDiagramP3, because the echo readers of
    /// ZALVAREN.EddDtmSuite.Runtime.EchoP3 already depend on this assembly.
    /// </summary>
    public class SilFunctionTestDataFmcw
    {
        public SilFunctionTestDataRecord WithMedium { get; set; }
        public SilFunctionTestDataRecord WithoutMedium { get; set; }
    }

    /// <summary>
    /// TestResult is 1 when the test passed. The offsets place the SIL test curve on the
    /// distance and amplitude axes.
    /// </summary>
    public class SilFunctionTestDataRecord
    {
        public float XOffset { get; set; }
        public float YOffset { get; set; }
        public float CompareRegionBegin { get; set; }
        public float CompareRegionEnd { get; set; }
        public float MaxAdjustmentPoint { get; set; }
        public bool PredictionUpperAdjustmentValid { get; set; }
        public int TestResult { get; set; }
    }
}
