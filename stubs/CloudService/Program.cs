// Stands in for the maker's cloud service, which can't be had: answers the app's calls (../shared/ENDPOINTS.md) from the seed data in Data/ and what the app sends, kept in the data folder.
using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http.Json;
using Microsoft.Extensions.DependencyInjection;

namespace JalvaVio.CloudService
{
    public static class Program
    {
        // How the files in the data folder are written: readable, without empty members.
        internal static readonly JsonSerializerOptions DataFileOptions = new JsonSerializerOptions
        {
            WriteIndented = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        public static void Main()
        {
            // JALVAVIO_SERVICE_URL is the address the service listens on, the one Zalvaren.App.Core's AppConfiguration.json names by default.
            var url = Environment.GetEnvironmentVariable("JALVAVIO_SERVICE_URL");
            // JALVAVIO_SERVICE_DATA names the folder for what the app sends; the default is a folder under the user's local app data.
            var dataFolder = Environment.GetEnvironmentVariable("JALVAVIO_SERVICE_DATA");
            if (string.IsNullOrWhiteSpace(dataFolder))
                dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "JalvaVio.CloudService");
            Create(string.IsNullOrWhiteSpace(url) ? "http://127.0.0.1:5080" : url, dataFolder).Run();
        }

        /// <summary>
        /// The service on the URL, with the seed data shipped beside the assembly and what it is sent kept in the data folder.
        /// </summary>
        public static WebApplication Create(string url, string dataFolder)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.WebHost.UseUrls(url);
            // The app reads and writes Newtonsoft's defaults: property names as declared.
            builder.Services.Configure<JsonOptions>(options => options.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();

            var seedFolder = Path.Combine(AppContext.BaseDirectory, "Data");
            Directory.CreateDirectory(dataFolder);
            var registration = Registration.Load(seedFolder);
            var accounts = new Accounts(Path.Combine(dataFolder, "accounts.json"), registration);
            SerialNumbers.Map(app, seedFolder);
            Contacts.Map(app, seedFolder, accounts, registration);
            ServiceRequests.Map(app, Path.Combine(dataFolder, "ServiceRequests"), accounts);
            accounts.Map(app);
            var identity = new Identity(accounts);
            accounts.BearerAccount = identity.BearerAccount;
            identity.Map(app);
            SignedInAccount.Map(app, seedFolder, accounts);
            new DeviceKeys(Path.Combine(dataFolder, "devicekeys.json")).Map(app, identity.BearerAccount);
            DataSystem.Map(app, Path.Combine(dataFolder, "DataSystem"), identity.BearerAccount);
            Configurator.Map(app, Path.Combine(seedFolder, "Configurator"), accounts);
            return app;
        }
    }
}
