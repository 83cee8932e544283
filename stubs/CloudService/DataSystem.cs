// Stands in for the maker's data system: each signed-in account's device backups and the documents the app uploads, kept in the data folder. No PDF of a backup is rendered (a renderer is not rebuilt), so that call is not answered.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace JalvaVio.CloudService
{
    public static class DataSystem
    {
        private const int InsertStateOk = 1;
        private const int InsertStateInvalidData = 16;

        public record DescriptionRequest(string NewDescription);

        public static void Map(WebApplication app, string folder, Func<HttpRequest, Account> bearerAccount)
        {
            // The account's own folder: backups as the app's backup JSON, documents by their file name.
            string AccountFolder(Account account, string kind) =>
                Directory.CreateDirectory(Path.Combine(folder, Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(account.Email.ToLowerInvariant()))), kind)).FullName;

            IResult Answer(HttpRequest request, Func<string, object> answer) =>
                bearerAccount(request) is { } account ? Results.Json(answer(AccountFolder(account, "Backups"))) : Results.Unauthorized();

            app.MapGet("/api/DataSystem/backups/compatible", (int dtmId, string deviceType, string searchText, HttpRequest request) =>
                Answer(request, backups => Infos(backups, info => (int)info["DtmId"] == dtmId && (string)info["DeviceType"] == deviceType &&
                    (string.IsNullOrEmpty(searchText) || new[] { "SerialNumberAscii", "DeviceTag", "Description" }.Any(f => ((string)info[f])?.Contains(searchText, StringComparison.OrdinalIgnoreCase) == true)))));

            app.MapGet("/api/DataSystem/backups/{serialNumber:long}", (long serialNumber, HttpRequest request) =>
                Answer(request, backups => Infos(backups, info => (long)info["SerialNumber"] == serialNumber)));

            // The backup as the app's string compression: base64 of the text's UTF-8 length, then its gzip.
            app.MapGet("/api/DataSystem/backups/{serialNumber:long}/{exportTime}", (long serialNumber, string exportTime, HttpRequest request) =>
            {
                if (bearerAccount(request) is not { } account)
                    return Results.Unauthorized();
                var file = BackupFile(AccountFolder(account, "Backups"), serialNumber, exportTime);
                if (!File.Exists(file))
                    return Results.NotFound();
                var text = Encoding.UTF8.GetBytes(File.ReadAllText(file));
                return Results.Json(Convert.ToBase64String(BitConverter.GetBytes(text.Length).Concat(Gzip(text, CompressionMode.Compress)).ToArray()));
            });

            // The body is the app's backup JSON, gzip-compressed, sent as a base64 JSON string; a backup of the same device and
            // time is replaced.
            app.MapPost("/api/DataSystem/backups/{serialNumber:long}", (long serialNumber, byte[] body, HttpRequest request) =>
                Answer(request, backups =>
                {
                    var backup = JsonNode.Parse(Gzip(body, CompressionMode.Decompress));
                    var info = backup["Info"];
                    if (info == null || (long)info["SerialNumber"] != serialNumber)
                        return InsertStateInvalidData;
                    info["CreationUser"] = bearerAccount(request).Email;
                    File.WriteAllText(BackupFile(backups, serialNumber, (string)info["ExportTime"]), backup.ToJsonString());
                    return InsertStateOk;
                }));

            app.MapPost("/api/DataSystem/backups/{serialNumber:long}/{exportTime}/description", (long serialNumber, string exportTime, DescriptionRequest body, HttpRequest request) =>
                Answer(request, backups =>
                {
                    var file = BackupFile(backups, serialNumber, exportTime);
                    if (!File.Exists(file))
                        return false;
                    var backup = JsonNode.Parse(File.ReadAllText(file));
                    backup["Info"]["Description"] = body.NewDescription;
                    File.WriteAllText(file, backup.ToJsonString());
                    return true;
                }));

            // A document comes in gzip parts of the whole size; once all are in, its SHA-512 must be the hash it was announced with.
            app.MapPost("/api/DataSystem/backups/import", (string hash, int part, string filename, long size, byte[] body, HttpRequest request) =>
            {
                if (bearerAccount(request) is not { } account)
                    return Results.Unauthorized();
                var upload = Path.Combine(AccountFolder(account, "Uploads"), Path.GetFileName(hash));
                using (var stream = new FileStream(upload, part == 0 ? FileMode.Create : FileMode.Append))
                    stream.Write(body);
                if (new FileInfo(upload).Length < size)
                    return Results.Json(new { NextPart = part + 1 });
                var content = Gzip(File.ReadAllBytes(upload), CompressionMode.Decompress);
                File.Delete(upload);
                var valid = Convert.ToHexString(SHA512.HashData(content)) == hash;
                if (valid)
                    File.WriteAllBytes(Path.Combine(AccountFolder(account, "Documents"), Path.GetFileName(filename)), content);
                return Results.Json(new { NextPart = (int?)null, InsertInfo = new { State = valid ? InsertStateOk : InsertStateInvalidData } });
            });
        }

        private static string BackupFile(string backups, long serialNumber, string exportTime) =>
            Path.Combine(backups, $"{serialNumber}_{DateTime.Parse(exportTime, null, System.Globalization.DateTimeStyles.RoundtripKind).ToUniversalTime().Ticks}.json");

        // The infos of the stored backups that pass the filter, numbered as backup ids in their order.
        private static List<JsonNode> Infos(string backups, Func<JsonNode, bool> filter) =>
            Directory.GetFiles(backups).Order().Select((file, index) =>
            {
                var info = JsonNode.Parse(File.ReadAllText(file))["Info"];
                info["BackupId"] = index + 1;
                return info;
            }).Where(filter).ToList();

        private static byte[] Gzip(byte[] data, CompressionMode mode)
        {
            var output = new MemoryStream();
            if (mode == CompressionMode.Compress)
            {
                using (var gzip = new GZipStream(output, mode, true))
                    gzip.Write(data);
            }
            else
            {
                using (var gzip = new GZipStream(new MemoryStream(data), mode))
                    gzip.CopyTo(output);
            }

            return output.ToArray();
        }
    }
}
