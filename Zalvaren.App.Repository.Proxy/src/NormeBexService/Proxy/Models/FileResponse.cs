/*
 * Carries file bytes, a found flag and a file name; the proxies' document and file calls return it
 * wrapped.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class FileResponse
   {
      public byte[] Content { get; set; }

      public bool FileFound { get; set; }

      public string FileName { get; set; }
   }
}
