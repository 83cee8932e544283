/*
 * Carries two integer counts, used backups and maximum backups, and nothing here checks one
 * against the other.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class BackupCounterResponse
   {
      public int UsedBackups { get; set; }
      public int MaxBackups { get; set; }
   }
}
