namespace ZALVAREN.APP.ServiceInterface
{
    /// <summary>
    /// Properties of one detected echo in P2 data.
    /// </summary>
    public class EchoDataP2
    {
        public ushort Id { get; set; }
        public float Distance { get; set; }
        public float Start { get; set; }
        public float Length { get; set; }
        public float Amplitude { get; set; }
        public float AmplitudeStc { get; set; }
        public float RelAmplitude { get; set; }
        public float LevelEchoProbability { get; set; }
        public float FalseEchoProbability { get; set; }
        public float Threashold { get; set; }
    }

    /// <summary>
    /// Amplitude and probability are integers here, while EchoDataP2 uses floats. Start and End
    /// give the suppressed range.
    /// </summary>
    public class ManualFalseEchoDataP2
    {
        public ushort Id { get; set; }
        public int Amplitude { get; set; }
        public int FalseEchoProbability { get; set; }
        public double Start { get; set; }
        public double End { get; set; }
    }

    /// <summary>
    /// Abstract base class. An Echos array always holds EchoDataFlexP3 or EchoDataPulsP3 instances,
    /// so consumers must type-test each element for the extra probability.
    /// </summary>
    public abstract class EchoDataP3
    {
        // Same data, names differ between FMCW and PULSE, slope is moved to Curve->Point because it depends on measurement range
        public ushort Id { get; set; }
        public float Distance { get; set; }
        public float Start { get; set; }
        public float Length { get; set; }    // missing or unknown for FMCW
        public float Amplitude { get; set; } // unknown for PulsMultiCurve, should be given by LogEchoCurve directly
        public float SignalReliability { get; set; } /* FMCW: SignalToNoise, filled for FMCW (EchoData_t), NaN for PULSE */
        public float Mobility { get; set; } /* FMCW: Mobility, filled for FMCW (EchoData_t), NaN for PULSE */

        /// <summary>
        /// The game changing coloumn for FMCW - FMCW: LevelevProb, filled for FMCW (EchoData_t), LevelevProb in PULSE is still empty for now
        /// </summary>
        public float LevelEchoProbability { get; set; }
    }
    /// <summary>
    /// Adds an interface echo probability next to the level probability.
    /// </summary>
    public class EchoDataFlexP3 : EchoDataP3
    {
        public float InterfaceEchoProbability { get; set; }
    }
    /// <summary>
    /// Adds a false-echo probability.
    /// </summary>
    public class EchoDataPulsP3 : EchoDataP3
    {
        public float FalseEchoProbability { get; set; }
    }
}
