// Stands in for the maker's contact directory: service, company, internal sales and agent contacts by country from Data/ContactData.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace JalvaVio.CloudService
{
    public static class Contacts
    {
        public record Contact(string Name, string Email, string Phone);

        public record ServiceContact(string ServicePhone, Dictionary<string, string> ServicePhoneDescription, string ServiceHotline, string Email);

        public record Entry(List<string> CountryCodes, ServiceContact Service, Contact Company, Contact InternalSales, Contact Agent);

        public static void Map(WebApplication app, string seedFolder, Accounts accounts, Registration registration)
        {
            var entries = JsonSerializer.Deserialize<List<Entry>>(File.ReadAllText(Path.Combine(seedFolder, "ContactData.json")));

            // The contacts of the country, or those for every other country; the service's description in the user's language, else in English.
            object ContactData(string countryCode, string languageCode)
            {
                var entry = entries.FirstOrDefault(e => e.CountryCodes.Contains(countryCode?.ToUpperInvariant())) ?? entries.First(e => e.CountryCodes.Count == 0);
                var descriptions = entry.Service.ServicePhoneDescription;
                var description = descriptions.TryGetValue(languageCode?.ToLowerInvariant() ?? "en", out var text) ? text : descriptions["en"];
                return new
                {
                    Item = new
                    {
                        Service = new { entry.Service.ServicePhone, ServicePhoneDescription = description, entry.Service.ServiceHotline, entry.Service.Email },
                        entry.Company, entry.InternalSales, entry.Agent
                    }
                };
            }

            app.MapGet("/api/Accounts/contactdata/extended/anonymous", (string countryCode, string languageCode) => Results.Ok(ContactData(countryCode, languageCode)));

            // The signed-in account's contacts are those of its country.
            app.MapGet("/api/Accounts/contactdata/extended", (string languageCode, HttpRequest request) =>
            {
                var account = accounts.BearerAccount(request);
                return account == null ? Results.Unauthorized() : Results.Ok(ContactData(registration.CountryCodeOf(account.AddressCountryId), languageCode));
            });
        }
    }
}
