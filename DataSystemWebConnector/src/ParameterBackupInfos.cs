/*
 * Defines the data objects that callers exchange with the backup API. BackupInfo identifies one
 * backup, and Backup pairs such an info with its data text.
 */
using DataSystemWebConnector.Enumerations;
using System;

namespace DataSystemWebConnector
{
    public class BackupInfo
    {
        public string SerialNumber { get; set; }
        public string Tag { get; set; }
        public int ChangeCounter { get; set; }
        public DateTime ExportTime { get; set; }
        public int DtmId { get; set; }
        public string DeviceType { get; set; }

        /// <summary>
        /// Non-null defaults let ToString and IsDataSetValid run on a fresh object. ExportTime at
        /// MinValue counts as unset in validation.
        /// </summary>
        public BackupInfo()
        {
            SerialNumber = "";
            Tag = "";
            ChangeCounter = 0;
            ExportTime = DateTime.MinValue;
            DtmId = 0;
            DeviceType = "";
        }

        public override string ToString()
        {
            return $"SerialNumber={SerialNumber}, Tag={Tag}, ChangeCounter={ChangeCounter}, ExportTime={ExportTime.ToString("yyyy-MM-ddTHH:mm:ss.fff")}, DeviceType={DeviceType}";
        }
    }

    public class Backup
    {
        /// <summary>
        /// A public field rather than a property. The constructor fills it, so a new Backup never
        /// has a null info.
        /// </summary>
        public BackupInfo BackupInfo;
        public String BackupData { get; set; }

        public Backup()
        {
            BackupInfo = new BackupInfo();
            BackupData = "";
        }

        public override string ToString()
        {
            return $"{BackupInfo.ToString()}, BackupDataLength={BackupData.Length}";
        }
    }
}
