using AndroidX.Core.Content;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Android.Content;

namespace JalvaVio.App.Droid.Plugins
{
    /// <summary>
    /// Android implementation of the shared interface. PreventCloudUpload leaves the file
    /// untouched.
    /// </summary>
    public class ExternalCloudServices : IExternalCloudServices
    {
        public void PreventCloudUpload(string filePath)
        {
        }
    }

}
