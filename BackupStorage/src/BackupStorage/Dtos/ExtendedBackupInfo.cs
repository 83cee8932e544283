using System;
using BackupStorage.Enums;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;

namespace BackupStorage.Dtos
{
    /// <summary>
    /// The service's backup info with where the backup is held. Two infos are the same backup
    /// when device, DTM and export time (within 300 ms, as the local storage matches) agree.
    /// </summary>
    public class ExtendedBackupInfo : BackupInfo
    {
        public BackupState BackupState { get; set; }

        public override bool Equals(object obj)
        {
            return obj is ExtendedBackupInfo other
                && SerialNumber == other.SerialNumber
                && DtmId == other.DtmId
                && DeviceType == other.DeviceType
                && Math.Abs((ExportTime - other.ExportTime).TotalMilliseconds) <= 300;
        }

        public override int GetHashCode()
        {
            return SerialNumber.GetHashCode();
        }

        public override string ToString()
        {
            return $"SerialNumber={SerialNumber}, SerialNumberAscii={SerialNumberAscii}, DeviceTag={DeviceTag}, ExportTime={ExportTime:yyyy-MM-ddTHH:mm:ss.fff}, DeviceType={DeviceType}, DtmId={DtmId}, BackupId={BackupId}, BackupState={BackupState}";
        }
    }
}
