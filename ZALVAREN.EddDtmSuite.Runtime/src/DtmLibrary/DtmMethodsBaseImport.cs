using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class DtmMethodsBase
    {
        /// <summary>
        /// Why device data are imported into a device.
        /// </summary>
        public enum ImportMode
        {
            restoreBackup, cloneDevice, DeviceReplacement, DeviceScalingOnly, MenuResetOnly, VaultFill, ForceImportOnly, ForceVerificateOnly
        }

        /// <summary>
        /// One result of checking import data against the connected device.
        /// </summary>
        public class ImportCheckItem
        {
            public enum CompatibilityState { ok, warning, error }

            /// <summary>Kinds of the message (MessageType).</summary>
            public static class ImportCheckMessageType
            {
                public const int none = 0;
                public const int withCompatabilityInfo = 1;
                public const int info = 2;
                public const int warning = 3;
                public const int error = 4;
            }

            /// <summary>Message kinds that refer the user to further text.</summary>
            public static class MessageRef
            {
                public const int withCompatabilityInfo = ImportCheckMessageType.withCompatabilityInfo;
            }

            public ImportCheckItem()
            {
                this.Label = "";
                this.CurrentValue = "";
                this.ImportValue = "";
                this.Message = "";
                this.Compatibility = CompatibilityState.ok;
            }

            public string Label { get; set; }

            public string CurrentValue { get; set; }

            public string ImportValue { get; set; }

            public string Message { get; set; }

            public int MessageType { get; set; }

            public CompatibilityState Compatibility { get; set; }

            public bool IsRelevant { get; set; }
        }

        /// <summary>
        /// What ImportData takes over from the import data.
        /// </summary>
        public class ImportDataOptions
        {
            public ImportDataOptions()
            {
                this.ImportVariables = new List<string>();
                this.ImportModeSelection = ImportMode.restoreBackup;
            }

            public ImportMode ImportModeSelection { get; set; }

            /// <summary>IDs of the variables to import.</summary>
            public List<string> ImportVariables { get; set; }

            public bool ImportTag { get; set; }

            public bool ImportMstTag { get; set; }

            public bool ImportProbeType { get; set; }
        }
    }
}
