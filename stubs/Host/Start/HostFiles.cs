// Stands in for the Android head's file plugins: the app's files under the data folder, and configuration files downloaded over HTTP.
using System;
using System.IO;
using System.Net.Http;
using Zalvaren.App.Core.CrossPlatformPlugins;

namespace JalvaVio.App.Host.Start
{
    public class HostFileManager : Zalvaren.App.View.Core.Helpers.FileManager, IFileManager
    {
        // A desktop without a screen has no application to open a file in.
        public bool OpenFile(Uri filePath, string application) => false;
    }

    public class HostConfigurationFileLoader : IConfigurationFileLoader
    {
        public byte[] LoadConfigurationFile(string url, out string fileName)
        {
            using (var client = new HttpClient())
            using (var response = client.GetAsync(url).GetAwaiter().GetResult())
            {
                response.EnsureSuccessStatusCode();
                fileName = response.Content.Headers.ContentDisposition?.FileName?.Trim('"') ?? Path.GetFileName(new Uri(url).LocalPath);
                return response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
            }
        }
    }
}
