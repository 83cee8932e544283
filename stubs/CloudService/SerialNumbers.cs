// Stands in for the maker's serial number and document service: what was delivered under a serial number, its features, documents, DTM, SIL and certificate files, from Data/SerialNumbers.json and Data/Files/.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace JalvaVio.CloudService
{
    public static class SerialNumbers
    {
        public record FileResponse(byte[] Content, bool FileFound, string FileName);

        public static void Map(WebApplication app, string seedFolder)
        {
            var data = JsonNode.Parse(File.ReadAllText(Path.Combine(seedFolder, "SerialNumbers.json")));
            JsonNode Find(int serialNumber) => data["SerialNumbers"].AsArray().FirstOrDefault(entry => (int)entry["SerialNumber"] == serialNumber);
            string FileOf(int serialNumber, string key) => (string)Find(serialNumber)?["Files"][key];
            FileResponse Load(string fileName) => fileName == null
                ? new FileResponse(null, false, null)
                : new FileResponse(File.ReadAllBytes(Path.Combine(seedFolder, "Files", fileName)), true, fileName);

            // An unknown number has no delivered items: the app tells the user it found nothing.
            app.MapGet("/api/SerialNumbers/{serialNumber:int}", (int serialNumber, string languageCode, string countryCode) =>
            {
                var infos = (JsonArray)Find(serialNumber)?["SerialNumberInfos"].DeepClone() ?? new JsonArray();
                foreach (var info in infos)
                    info["DeliveryDateAsString"] = ((DateTime)info["DeliveryDate"]).ToString("d", Culture(languageCode, countryCode));
                return new { Item = new { SerialNumber = serialNumber, SerialNumberInfos = infos } };
            });

            app.MapGet("/api/SerialNumbers/{serialNumber:int}/features", (int serialNumber) =>
            {
                var features = Find(serialNumber)?["Features"].DeepClone() ?? new JsonArray();
                return new { List = features, Count = features.AsArray().Count };
            });

            app.MapGet("/api/Documents/{documentId:long}", (long documentId) =>
                new { Item = Load((string)data["Documents"][documentId.ToString(CultureInfo.InvariantCulture)]) });

            app.MapGet("/api/SerialNumbers/{serialNumber:int}/dtmfile", (int serialNumber) =>
            {
                var fileName = FileOf(serialNumber, "dtm");
                return fileName == null
                    ? Results.NotFound()
                    : Results.Ok(new { Item = new { Content = File.ReadAllText(Path.Combine(seedFolder, "Files", fileName)) } });
            });

            app.MapGet("/api/SerialNumbers/{serialNumber:int}/sil", (int serialNumber, int? productId) =>
                new { Item = Load(FileOf(serialNumber, $"sil-{productId}")) });

            // Only a certificate listed for the serial number is handed out.
            app.MapGet("/api/SerialNumbers/{serialNumber:int}/certificates/{certificateId:guid}", (int serialNumber, Guid certificateId) =>
                new { Item = Load(FileOf(serialNumber, certificateId.ToString())) });
        }

        // The user's language and country, for dates written as the user reads them.
        private static CultureInfo Culture(string languageCode, string countryCode)
        {
            try
            {
                return CultureInfo.GetCultureInfo($"{languageCode}-{countryCode}");
            }
            catch (CultureNotFoundException)
            {
                return CultureInfo.InvariantCulture;
            }
        }
    }
}
