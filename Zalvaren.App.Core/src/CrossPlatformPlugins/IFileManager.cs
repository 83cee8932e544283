namespace Zalvaren.App.Core.CrossPlatformPlugins
{
    using System;

    /// <summary>
    /// Interface for filemanager
    /// </summary>
    public interface IFileManager
    {
        /// <summary>
        /// Saves the file.
        /// </summary>
        /// <param name="fileContent">Content of the file.</param>
        /// <param name="fileName">Name of the file.</param>
        void SaveFile(byte[] fileContent, string fileName);

        /// <summary>
        /// Loads the file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>Filecontent as bytearray</returns>
        byte[] LoadFile(Uri filePath);

        /// <summary>
        /// Loads the file as string.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>Filecontent as string.</returns>
        string LoadFileAsString(Uri filePath);

        /// <summary>
        /// Gets the full path by file name.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>Desired filepath in correct format</returns>
        Uri GetPathByFileName(string fileName);

        /// <summary>
        /// Saves the file.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <param name="fileName">Name of the file.</param>
        void SaveFile(string content, string fileName);

        /// <summary>
        /// Files the exists.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>true if file exists, else false.</returns>
        bool FileExists(Uri filePath);

        /// <summary>
        /// Opens the file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="application">The description of the application with which the file should be opened. On ios: Empty string -> targetApp ist TargetApp installiert, sonst appstore
        /// Targetapp -> targetapp is opened if installed.
        /// Appstore -> appstore with targetapp wird aufgerufen (wenn targetapp installiert ist, passiert nichts).</param>
        /// <returns>true -> success, false -> error.</returns>
        bool OpenFile(Uri filePath, string application);

        /// <summary>
        /// Removes the file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        void RemoveFile(string fileName);
    }
}
