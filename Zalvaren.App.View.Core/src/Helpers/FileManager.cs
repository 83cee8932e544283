/*
 * Stores, reads, deletes and opens files in the app data directory. SaveFile and GetPathByFileName
 * build paths from RootPath. The load, exists and remove methods take a Uri such as
 * GetPathByFileName returns and work on its LocalPath. PDFs open in a modal NavigationPage pushed
 * over Application.Current.MainPage. OpenPdfFile posts that push to the main thread.
 */
namespace Zalvaren.App.View.Core.Helpers
{
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Zalvaren.App.View.Core.ZalvarenControls;

    /// <summary>
    /// Keeps the app's files in its data directory and shows PDFs in a PdfDisplayPage over the
    /// current main page.
    /// </summary>
    public class FileManager : IFileManager
    {
        private static string RootPath
        {
            get
            {
                // Creating the directory on every read lets the first save succeed even if the
                // data directory is not there yet; CreateDirectory does nothing when it already
                // exists.
                Directory.CreateDirectory(FileSystem.AppDataDirectory);
                return FileSystem.AppDataDirectory;
            }
        }

        public void SaveFile(byte[] fileContent, string fileName)
        {
            // WriteAllBytes replaces any existing file of that name.
            File.WriteAllBytes(Path.Combine(RootPath, fileName), fileContent);
        }

        public void SaveFile(string content, string fileName)
        {
            File.WriteAllText(Path.Combine(RootPath, fileName), content);
        }

        public byte[] LoadFile(Uri filePath)
        {
            return File.ReadAllBytes(filePath.LocalPath);
        }

        public string LoadFileAsString(Uri filePath)
        {
            return File.ReadAllText(filePath.LocalPath);
        }

        public Uri GetPathByFileName(string fileName)
        {
            // A rooted fileName replaces RootPath, because Path.Combine returns a rooted second
            // path unchanged.
            return new Uri(Path.Combine(RootPath, fileName));
        }

        public bool FileExists(Uri filePath)
        {
            return File.Exists(filePath.LocalPath);
        }

        public void RemoveFile(string fileName)
        {
            var path = GetPathByFileName(fileName);
            if (FileExists(path))
            {
                File.Delete(path.LocalPath);
            }
        }

        public Task OpenFileAsync(string filePath)
        {
            return Launcher.OpenAsync(new OpenFileRequest { File = new ReadOnlyFile(filePath) });
        }

        public Task OpenPdfFileAsync(string filePath, string pageTitle, string shareTitle)
        {
            return OpenPdfFileAsync(filePath, pageTitle, shareTitle, null);
        }

        /// <summary>
        /// onClose runs after the close label of the PDF page is tapped.
        /// </summary>
        public Task OpenPdfFileAsync(string filePath, string pageTitle, string shareTitle, Action onClose)
        {
            // The page on screen now becomes ParentPage of the PDF view model, and the modal is
            // pushed on its Navigation.
            var parentPage = Application.Current.MainPage;
            var pdfPage = new PdfDisplayPage(new PdfDisplayViewModel
            {
                FileUri = filePath,
                ShareTitle = shareTitle,
                ParentPage = parentPage
            }, onClose)
            {
                Title = pageTitle
            };
            return parentPage.Navigation.PushModalAsync(new NavigationPage(pdfPage));
        }

        public void OpenPdfFile(string filePath, string pageTitle, string shareTitle, Action onClose)
        {
            // Nothing awaits the posted push, so this returns before the page shows, and errors
            // from the push do not reach the caller.
            Device.BeginInvokeOnMainThread(async () => await OpenPdfFileAsync(filePath, pageTitle, shareTitle, onClose));
        }
    }
}
