// Stands in for Xamarin.Essentials.Launcher: a desktop without a screen has no app to open a file in.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class ReadOnlyFile : FileBase
    {
        public ReadOnlyFile(string fullPath)
            : base(fullPath)
        {
        }
    }

    public class OpenFileRequest
    {
        public string Title { get; set; }

        public ReadOnlyFile File { get; set; }
    }

    public static class Launcher
    {
        public static Task OpenAsync(OpenFileRequest request) => throw new FeatureNotSupportedException("No app is available to open files.");
    }
}
