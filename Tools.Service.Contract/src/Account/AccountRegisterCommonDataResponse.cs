/*
 * Bundles the selection lists of the registration form: countries as CountryInfo, languages,
 * mandators and salutations as IdDescription entries, and time zones. Country and IdDescription
 * entries carry IsSelected to mark a preselected choice; time zone entries do not.
 */
using System.Collections.Generic;
using Tools.Service.Contract.Common;

namespace Tools.Service.Contract.Account
{
    /// <summary>
    /// The selection lists of the registration form.
    /// </summary>
    public class AccountRegisterCommonDataResponse
    {
        public List<CountryInfo> AllCountries { get; set; }
        public List<IdDescription> AllLanguages { get; set; }
        public List<IdDescription> AllMandators { get; set; }
        public List<IdDescription> AllSalutations { get; set; }
        public List<TimeZoneInfoDto> AllTimeZoneInfos { get; set; }
    }
}
