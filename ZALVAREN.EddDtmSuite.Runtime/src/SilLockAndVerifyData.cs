/*
 * Every value is a plain settable property. The change counts, the step and the user response are
 * kept as strings, and the parameter lists keep SIL-relevant entries apart from the others.
 */
namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Data needed to complete a multi-step operation to enable verification and/or locking
    /// </summary>
    public partial class SilLockAndVerifyData
    {
        #region Properties

        public string Serialnumber { get; set; }
        public string FontCheckText { get; set; }
        public string Pin { get; set; }
        public string UserResponse { get; set; }
        public string NumberOfChangedSilParameter { get; set; }
        public string NumberOfChangedNonSilParameter { get; set; }
        public int FunctionCheckRequired { get; set; }
        public string CurrentStep { get; set; }
        public bool ContinueFromFunctionCheck { get; set; }

        public VerifyParameter[] SilRelevantParameter { get; set; }
        public VerifyParameter[] NonSilRelevantParameter { get; set; }

        #endregion

        public SilLockAndVerifyData()
        {
            // UserResponse starts as "0"; every other string and both arrays start null.
            UserResponse = "0";
        }

        /// <summary>
        /// Pairs a parameter name with its value as text and an integer number.
        /// </summary>
        public class VerifyParameter
        {
            public string Name { get; set; }
            public string Value { get; set; }
            public int No { get; set; }
        }
    }
}
