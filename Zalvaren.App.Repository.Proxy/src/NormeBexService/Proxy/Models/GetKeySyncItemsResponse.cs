/*
 * Item returned by GetKeySyncItemsAsync, holding a success flag, an integer error status and
 * message, the key items sent back, and serial numbers listed as required.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class GetKeySyncItemsResponse
   {
      public int KeySyncErrorStatus { get; set; }
      public IEnumerable<KeyItemDto> KeyItems { get; set; }
      public IEnumerable<string> RequiredKeyItemSerialNumbers { get; set; }
      public string ErrorMessage { get; set; }
      public bool Success { get; set; }
   }
}
