// Stands in for Xamarin.Essentials.MediaPicker: a headless desktop has no camera and no picker to answer.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    public static class MediaPicker
    {
        public static bool IsCaptureSupported => false;

        // No one can pick here: the pick ends as a cancelled one (null).
        public static Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null) => Task.FromResult<FileResult>(null);

        public static Task<FileResult> PickVideoAsync(MediaPickerOptions options = null) => Task.FromResult<FileResult>(null);

        public static Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) =>
            throw new FeatureNotSupportedException("No camera is available.");

        public static Task<FileResult> CaptureVideoAsync(MediaPickerOptions options = null) =>
            throw new FeatureNotSupportedException("No camera is available.");
    }
}
