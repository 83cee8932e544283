// Stands in for the maker's registration lists: countries, languages, mandators, salutations and time zones from Data/Registration.json.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace JalvaVio.CloudService
{
    public class Registration
    {
        public record Country(int CountryId, string CountryDescription, int DefaultMandatorId, string CountryCode);

        public record Entry(int Id, string Description, string Code);

        public record TimeZone(string Id, string DisplayName, decimal UtcOffset);

        public List<Country> Countries { get; set; }
        public List<Entry> Languages { get; set; }
        public List<Entry> Mandators { get; set; }
        public List<Entry> Salutations { get; set; }
        public List<TimeZone> TimeZoneInfos { get; set; }

        public static Registration Load(string seedFolder) =>
            JsonSerializer.Deserialize<Registration>(File.ReadAllText(Path.Combine(seedFolder, "Registration.json")));

        /// <summary>
        /// The lists for the registration form, the user's country and language preselected.
        /// </summary>
        public object CommonData(string languageCode, string countryCode)
        {
            static object IdDescriptions(IEnumerable<Entry> entries, string code) =>
                entries.Select(e => new { e.Id, e.Description, IsSelected = code != null && e.Code == code });
            return new
            {
                AllCountries = Countries.Select(c => new
                {
                    c.CountryId, c.CountryDescription, c.DefaultMandatorId, c.CountryCode,
                    IsSelected = string.Equals(c.CountryCode, countryCode, System.StringComparison.OrdinalIgnoreCase)
                }),
                AllLanguages = IdDescriptions(Languages, languageCode?.ToLowerInvariant()),
                AllMandators = IdDescriptions(Mandators, null),
                AllSalutations = IdDescriptions(Salutations, null),
                AllTimeZoneInfos = TimeZoneInfos
            };
        }

        public string CountryCodeOf(int countryId) => Countries.FirstOrDefault(c => c.CountryId == countryId)?.CountryCode;
    }
}
