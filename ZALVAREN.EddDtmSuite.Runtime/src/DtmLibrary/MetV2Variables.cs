/*
 * Holds the MetV2 device variable names as string constants in a static class nested in
 * MetV2Functions, so lookups such as arg.Variables.GetVariable can use a compiler-checked
 * identifier instead of a literal. Each constant's value is exactly its own identifier, so a new
 * entry should keep that rule.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class MetV2Functions
    {
        /// <summary>
        /// Names of the MetV2 device variables the methods read and write.
        /// </summary>
        public static class Variables
        {
            public const string AbRelaisModeLocalSel = "AbRelaisModeLocalSel";
            /// <summary>
            /// The same name that RelayExists looks up as a literal in AB blocks 1 to 6; changing
            /// this value does not change that lookup.
            /// </summary>
            public const string AbRelaisModeSel = "AbRelaisModeSel";
            public const string AbSourceBlock = "AbSourceBlock";
            public const string AbType = "AbType";
            public const string BleFinallyDisabled_Disabled = "BleFinallyDisabled_Disabled";
            public const string DeviceType = "DeviceType";
            public const string EbType = "EbType";
            public const string FbApplicationType = "FbApplicationType";
            public const string FbLinearisationTypeSel = "FbLinearisationTypeSel";
            public const string FbSourceBlock = "FbSourceBlock";
            public const string FbTag = "FbTag";
            public const string FirmwareVersionAscii = "FirmwareVersionAscii";
            public const string LinTabX = "LinTabX";
            public const string LinTabY = "LinTabY";
            public const string MaxAbCount = "MaxAbCount";
            public const string MaxFbCount = "MaxFbCount";
        }
    }
}
