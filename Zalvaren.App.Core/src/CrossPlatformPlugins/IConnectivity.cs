namespace Zalvaren.App.Core.CrossPlatformPlugins
{
    /// <summary>
    /// IConnectivity interface
    /// </summary>
    public interface IConnectivity
    {
        /// <summary>
        /// Determines whether this instance is connected.
        /// </summary>
        /// <returns><c>true</c> if this instance is connected; otherwise, <c>false</c>.</returns>
        bool IsConnected();
    }
}
