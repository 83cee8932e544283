// Stands in for the maker's service request inbox: each request the app sends is kept in a folder of its own under the data folder, its fields in request.json, its files in Attachments/.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace JalvaVio.CloudService
{
    public static class ServiceRequests
    {
        public static void Map(WebApplication app, string folder, Accounts accounts)
        {
            app.MapPost("/api/ServiceRequests/anonymous", (HttpRequest request) => Keep(folder, request, null));

            app.MapPost("/api/ServiceRequests/authorized", (HttpRequest request) =>
            {
                var account = accounts.BearerAccount(request);
                return account == null ? Task.FromResult(Results.Unauthorized()) : Keep(folder, request, account.Email);
            });
        }

        /// <summary>
        /// Writes the request's fields to request.json and its files to Attachments/; answers the request's id.
        /// </summary>
        private static async Task<IResult> Keep(string folder, HttpRequest request, string accountEmail)
        {
            if (!request.HasFormContentType)
                return Results.BadRequest();
            var form = await request.ReadFormAsync();
            var id = $"{DateTime.UtcNow:yyyyMMdd-HHmmss}-{Guid.NewGuid().ToString("N").Substring(0, 8)}";
            var requestFolder = Directory.CreateDirectory(Path.Combine(folder, id)).FullName;
            var attachmentFolder = Directory.CreateDirectory(Path.Combine(requestFolder, "Attachments")).FullName;
            var attachments = form.Files.Select(file => Path.GetFileName(file.FileName)).ToArray();
            foreach (var file in form.Files)
            {
                await using var stream = File.Create(Path.Combine(attachmentFolder, Path.GetFileName(file.FileName)));
                await file.CopyToAsync(stream);
            }

            var fields = form.Keys.ToDictionary(key => key, key => form[key].ToString());
            await File.WriteAllTextAsync(Path.Combine(requestFolder, "request.json"),
                JsonSerializer.Serialize(new { Id = id, Account = accountEmail, Fields = fields, Attachments = attachments }, Program.DataFileOptions));
            return Results.Ok(new { Item = id });
        }
    }
}
