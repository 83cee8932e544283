// Stands in for Xamarin.Essentials.Share: a shared file is copied into the Outbox folder under the data folder.
using System.Drawing;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class ShareFileRequest
    {
        public string Title { get; set; }

        public ShareFile File { get; set; }

        public Rectangle PresentationSourceBounds { get; set; } = Rectangle.Empty;
    }

    public static class Share
    {
        public static Task RequestAsync(ShareFileRequest request)
        {
            var file = request?.File ?? throw new System.ArgumentException("A file is required.", nameof(request));
            System.IO.File.Copy(file.FullPath, Path.Combine(Settings.SubFolder("Outbox"), file.FileName), true);
            return Task.CompletedTask;
        }
    }
}
