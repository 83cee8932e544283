namespace Zalvaren.App.Core.Enums
{
    /// <summary>
    /// Controller codes sent to the web portal alongside ActionType. The values are fixed by the
    /// portal.
    /// </summary>
    public enum ControllerType
    {
        /// <summary>
        /// Controller Account
        /// </summary>
        Account = 1,

        /// <summary>
        /// Controller Configuration
        /// </summary>
        Configuration = 2,

        /// <summary>
        /// Controller Policy
        /// </summary>
        Policy = 3,

        /// <summary>
        /// Controller SerialNumber
        /// </summary>
        SerialNumber = 4,

        /// <summary>
        /// Controller Document Download
        /// </summary>
        DocumentDownload = 5
    }
}
