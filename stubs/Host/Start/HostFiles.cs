// Stands in for the Android head's file plugins: the app's files under the data folder, and configuration files downloaded over HTTP.
using System;
using System.Net.Http;
using Zalvaren.App.Core.CrossPlatformPlugins;

namespace JalvaVio.App.Host.Start
{
    public class HostFileManager : Zalvaren.App.View.Core.Helpers.FileManager, IFileManager
    {
        // A desktop without a screen has no application to open a file in.
        public bool OpenFile(Uri filePath, string application) => false;
    }

    // As the phone's loader (JalvaVio.App.Droid.OlderCopy's ConfigurationFileLoader): the status is not checked, the name comes from Content-Disposition alone,
    // and a download without one, or whose body can't be read, is empty; a failed request throws. The web view's cookies are the phone's, none here.
    public class HostConfigurationFileLoader : IConfigurationFileLoader
    {
        public byte[] LoadConfigurationFile(string url, out string fileName)
        {
            fileName = null;
            using (var client = new HttpClient())
            using (var response = client.GetAsync(url).GetAwaiter().GetResult())
            {
                try
                {
                    fileName = response.Content.Headers.ContentDisposition.FileName.Trim('"');
                    return response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                }
                catch (Exception)
                {
                    return new byte[0];
                }
            }
        }
    }
}
