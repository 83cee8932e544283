/*
 * Time zone id, display name and UTC offset; the offset is a decimal, so fractional values fit.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
    [ExcludeFromCodeCoverage]
    public class TimeZoneInfoDto
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }
        public decimal UtcOffset { get; set; }
    }
}
