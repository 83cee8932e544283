/*
 * Satisfies IExternalCloudServices without effect: PreventCloudUpload ignores the path it is
 * given.
 */
using Zalvaren.App.Core.CrossPlatformPlugins;

namespace JalvaVio.App.Droid.Plugins
{
    public class ExternalCloudServices : IExternalCloudServices
    {
        public void PreventCloudUpload(string filePath)
        {
        }
    }

}
