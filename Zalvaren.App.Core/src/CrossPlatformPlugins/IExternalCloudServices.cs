/*
 * Lets platform code keep the file at a given path out of cloud uploads.
 */
namespace Zalvaren.App.Core.CrossPlatformPlugins
{
    public interface IExternalCloudServices
    {
        void PreventCloudUpload(string filePath);
    }
}
