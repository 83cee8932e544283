/*
 * Describes one backup with these fields: the serial number in numeric and ASCII-text form, a
 * change counter, the export time, device identity fields, a backup id and the creating user, all
 * as plain settable properties.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class BackupInfo 
   {
      public long SerialNumber { get; set; }
      public string SerialNumberAscii { get; set; }
      public int ChangeCounter { get; set; }
      public DateTime ExportTime { get; set; }
      public int DtmId { get; set; }
      public string DeviceType { get; set; }
      public string DeviceTag { get; set; }
      public string Description { get; set; }
      public int BackupId { get; set; }
      public string CreationUser { get; set; }
   }
}
