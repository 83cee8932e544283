/*
 * Abstraction over file storage and viewing. It saves content by file name, reads and checks files
 * through a Uri, and opens files or PDFs for display.
 */
namespace Zalvaren.App.View.Core.Helpers
{
    using System;
    using System.Threading.Tasks;

    public interface IFileManager
    {
        void SaveFile(byte[] fileContent, String fileName);

        byte[] LoadFile(Uri filePath);

        string LoadFileAsString(Uri filePath);

        /// <summary>
        /// Maps a file name, as used by SaveFile and RemoveFile, to the Uri expected by the load
        /// and exists methods.
        /// </summary>
        Uri GetPathByFileName(string fileName);

        void SaveFile(string content, string fileName);

        bool FileExists(Uri filePath);

        void RemoveFile(string fileName);
        Task OpenFileAsync(string filePath);
        Task OpenPdfFileAsync(string filePath, string pageTitle, string shareTitle);
        /// <summary>
        /// Overloads differ only in the onClose callback; OpenPdfFile is the non-awaitable form
        /// taking the same arguments.
        /// </summary>
        Task OpenPdfFileAsync(string filePath, string pageTitle, string shareTitle, Action onClose);
        void OpenPdfFile(string filePath, string pageTitle, string shareTitle, Action onClose);
    }
}
