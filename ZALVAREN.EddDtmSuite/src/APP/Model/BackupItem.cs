/*
 * Describes one device configuration backup stored on the phone, the server or both, with display
 * strings derived from its fields. Equality compares DtmId, DeviceType, DeviceTag, SerialNumber
 * and Id exactly, and ExportTime within 300 ms. Description, user, change counter and storage
 * flags are ignored.
 */
using System;
using System.Diagnostics;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
	[DebuggerDisplay("BackupItem, {Description}, {DeviceType} ({DtmId}), BackupDate={BackupDate}")]
	public class BackupItem : IEquatable<BackupItem>
	{

        /// <summary>
        /// With neither flag set this still reports "Cloud".
        /// </summary>
        public string StorageState
        {
            get
            {
                if (IsLocal && IsOnServer) return "PhoneAndCloud";
                else if (IsLocal) return "Phone";
                else return "Cloud";
            }
        }

        public bool IsLocal { get; set; } = false;

        public bool IsOnServer { get; set; } = false;
		
		public int Id { get; set; }
		public long SerialNumber { get; set; }
        public string SerialNumberAscii { get; set; }
		public int ChangeCounter { get; set; }
		public DateTime ExportTime { get; set; }
		public string CreationUser { get; set; }
		public int DtmId { get; set; }
		public string DeviceType { get; set; }
		public string DeviceTag { get; set; }
		public string Description { get; set; }

		public string BackupDate
		{
            // Formatted with the current culture, so the text depends on device settings.
            get => ExportTime.ToString();
		}

		public string Name
		{
            get => DeviceTag + " (#" + SerialNumberAscii + ")";
		}

        /// <summary>
        /// The 300 ms window lets slightly different export times compare equal, e.g. 10:00:00.000
        /// and 10:00:00.250.
        /// </summary>
        public bool Equals(BackupItem x, BackupItem y)
        {
            if (object.ReferenceEquals(x, y)) return true;
            else if (x == null || y == null) return false;
            else
                return ((x.DtmId == y.DtmId)
                            && (x.DeviceType == y.DeviceType)
                            && (x.DeviceTag == y.DeviceTag)
                            && (x.SerialNumber == y.SerialNumber)
                            && (x.Id == y.Id)
                            && (x.ExportTime.IsEqualWithTolerance(y.ExportTime, 300)));
        }

        public bool Equals(BackupItem other)
        {
            return Equals(this, other);
        }

        /// <summary>
        /// XORs the same fields that equality compares; a null DeviceType or DeviceTag throws on
        /// its GetHashCode call.
        /// </summary>
        public int GetHashCode(BackupItem backupItem)
        {
            if (backupItem == null) return 0;
            else
                return backupItem.DtmId.GetHashCode() ^ backupItem.DeviceType.GetHashCode()
                    ^ backupItem.DeviceTag.GetHashCode() ^ backupItem.SerialNumber.GetHashCode()
                    ^ backupItem.Id.GetHashCode() ^ backupItem.ExportTime.GetHashCode();
        }
    }
}
