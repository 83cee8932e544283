// Stands in for Xamarin.Essentials.FileSystem: folders under the data folder, package files beside the program.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string CacheDirectory => Settings.SubFolder("cache");

        public static string AppDataDirectory => Settings.SubFolder("files");

        public static Task<Stream> OpenAppPackageFileAsync(string filename)
        {
            if (filename == null)
                throw new ArgumentNullException(nameof(filename));
            // Reads files beside the program, not from the app package like Xamarin.Essentials.
            var path = Path.Combine(AppContext.BaseDirectory, filename.Replace('\\', Path.DirectorySeparatorChar));
            return Task.FromResult<Stream>(File.OpenRead(path));
        }
    }
}
