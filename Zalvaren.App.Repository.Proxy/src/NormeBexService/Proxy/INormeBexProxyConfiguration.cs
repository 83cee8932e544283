namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Interfaces
{
    /// <summary>
    /// A NormeBexProxyConfiguration.
    /// </summary>
    public interface INormeBexProxyConfiguration
    {
        /// <summary>
        /// Gets the default base url.
        /// </summary>
        string ServiceUrl { get; }
    }
}
