/*
 * Body that GetKeySyncItemsAsync posts, carrying the caller's KeySyncItemDto entries; the setter
 * annotation affects analysis tools only.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using JetBrains.Annotations;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
   [ExcludeFromCodeCoverage]
   public class GetKeySyncItemsRequest
   {
      public IEnumerable<KeySyncItemDto> KeySyncItems { get; [UsedImplicitly] set; }  
   }
}
