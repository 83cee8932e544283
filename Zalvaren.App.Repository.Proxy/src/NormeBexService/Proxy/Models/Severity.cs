namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
    /// <summary>
    /// A Severity.
    /// </summary>
    public enum Severity
    {
        /// <summary>
        /// An enum constant representing the information option.
        /// </summary>
        Info,

        /// <summary>
        /// An enum constant representing the warning option.
        /// </summary>
        Warning,

        /// <summary>
        /// An enum constant representing the error option.
        /// </summary>
        Error,

        /// <summary>
        /// An enum constant representing the fatal option.
        /// </summary>
        Fatal
    }
}
