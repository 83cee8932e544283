// Stands in for the maker's web configurator: a page listing the configurations in Data/Configurator/, each with its configuration sheet (PDF) named as the app's configuration file index reads it.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace JalvaVio.CloudService
{
    public static class Configurator
    {
        public record Configuration(string ElectronicId, string ProductName, string Description);

        public static void Map(WebApplication app, string folder, Accounts accounts)
        {
            var configurations = JsonSerializer.Deserialize<List<Configuration>>(File.ReadAllText(Path.Combine(folder, "Configurations.json")));
            const string Site = "/configurator/{languageCountry:regex(^[a-z]{{2}}-[a-z]{{2}}$)}";

            IResult Page(string languageCountry, IEnumerable<Configuration> shown, string greeting)
            {
                var html = new StringBuilder($"<!DOCTYPE html><html lang=\"{languageCountry.Substring(0, 2)}\"><head><meta charset=\"utf-8\"><title>Configurator</title></head><body><h1>Configurator</h1>");
                if (greeting != null)
                    html.Append($"<p>{WebUtility.HtmlEncode(greeting)}</p>");
                html.Append("<ul>");
                foreach (var c in shown)
                    html.Append($"<li><a href=\"/configurator/{languageCountry}/Product/ConfigureElectronicId?electronicId={c.ElectronicId}\">{WebUtility.HtmlEncode(c.ProductName)} ({c.ElectronicId})</a>: " +
                                $"{WebUtility.HtmlEncode(c.Description)} <a href=\"/configurator/{languageCountry}/Product/ConfigurationSheet/{c.ElectronicId}.pdf\">Configuration sheet (PDF)</a></li>");
                return Results.Content(html.Append("</ul></body></html>").ToString(), "text/html; charset=utf-8");
            }

            app.MapGet(Site, (string languageCountry) => Page(languageCountry, configurations, null));

            // A saved configuration opened again by its electronic id.
            app.MapGet(Site + "/Product/ConfigureElectronicId", (string languageCountry, string electronicId) =>
            {
                var shown = configurations.Where(c => c.ElectronicId == electronicId).ToList();
                return shown.Count == 0 ? Results.NotFound() : Page(languageCountry, shown, null);
            });

            // The page opened with a single sign-on key from the app: the key's account is greeted.
            app.MapGet(Site + "/Account/SingleLoginWithRedirect", (string languageCountry, string key) =>
            {
                var account = accounts.RedeemSingleSignOnKey(key);
                return account == null ? Results.Unauthorized() : Page(languageCountry, configurations, $"Signed in as {account.Email}");
            });

            // The sheet's name is <product>-<electronic id>-<language>-<country>.pdf: the app takes the third part from the end as the electronic id.
            app.MapGet(Site + "/Product/ConfigurationSheet/{electronicId}.pdf", (string languageCountry, string electronicId) =>
            {
                var configuration = configurations.FirstOrDefault(c => c.ElectronicId == electronicId);
                return configuration == null
                    ? Results.NotFound()
                    : Results.File(File.ReadAllBytes(Path.Combine(folder, electronicId + ".pdf")), "application/pdf",
                                   $"{configuration.ProductName.Replace(' ', '_')}-{electronicId}-{languageCountry}.pdf");
            });
        }
    }
}
