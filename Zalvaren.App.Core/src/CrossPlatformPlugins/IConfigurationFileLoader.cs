namespace Zalvaren.App.Core.CrossPlatformPlugins
{
    /// <summary>
    /// Returns the file content as bytes and passes the file name back through the out parameter.
    /// </summary>
    public interface IConfigurationFileLoader
    {
        #region Public Methods and Operators

        /// <summary>The load configuration file.</summary>
        /// <param name="url">The url.</param>
        /// <param name="fileName">The file name.</param>
        byte[] LoadConfigurationFile(string url, out string fileName);

        #endregion
    }
}
