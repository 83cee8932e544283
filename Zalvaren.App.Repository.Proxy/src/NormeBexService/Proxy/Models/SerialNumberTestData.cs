/*
 * Test record for an order's product: display sequence, product name and software version. The
 * test date is kept as a string rather than a DateTime.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
    [ExcludeFromCodeCoverage]
    public class SerialNumberTestData
    {
        public int OrderId { get; set; }
        public int DisplaySeqNo { get; set; }
        public string ProductName { get; set; }
        public string SoftwareVersion { get; set; }
        public string TestDate { get; set; }
    }
}
