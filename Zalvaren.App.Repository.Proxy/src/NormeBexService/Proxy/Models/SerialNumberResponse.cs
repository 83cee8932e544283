/*
 * Pairs a serial number with all of its info records. The number is an int here, whereas
 * IDataSystemRepository takes serial numbers as long.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
    [ExcludeFromCodeCoverage]
    public class SerialNumberResponse
    {
        public int SerialNumber { get; set; }
        public IEnumerable<SerialNumberInfo> SerialNumberInfos { get; set; }
    }
}
