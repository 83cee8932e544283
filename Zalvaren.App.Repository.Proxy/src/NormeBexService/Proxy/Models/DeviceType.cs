namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
    /// <summary>
    /// A DeviceType. 
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// An enum constant representing the web client option.
        /// </summary>
        WebClient,

        /// <summary>
        /// An enum constant representing the mobile client option.
        /// </summary>
        MobileClient,

        /// <summary>
        /// An enum constant representing the desktop client option.
        /// </summary>
        DesktopClient,
    }
}
