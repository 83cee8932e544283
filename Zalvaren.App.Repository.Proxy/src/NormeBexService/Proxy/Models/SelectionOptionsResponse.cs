/*
 * Bundles the lookup lists returned by GetSelectionOptionsAsync. Languages, mandators and
 * salutations come as id and description pairs; countries and time zones use their own types.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
    [ExcludeFromCodeCoverage]
    public class SelectionOptionsResponse
    {
        public IEnumerable<IdDescription> AllLanguages { get; set; }
        public IEnumerable<IdDescription> AllMandators { get; set; }
        public IEnumerable<CountryInfo> AllCountries { get; set; }
        public IEnumerable<IdDescription> AllSalutations { get; set; }
        public IEnumerable<TimeZoneInfoDto> AllTimeZoneInfos { get; set; }
    }
}
