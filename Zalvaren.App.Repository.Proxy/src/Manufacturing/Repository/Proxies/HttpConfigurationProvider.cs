using Framework.Http.Contract;

namespace Manufacturing.Repository.Proxies
{
    /// <summary>
    /// The HTTP settings of the service calls: JSON bodies, no extra headers (the token comes from
    /// the client's handler).
    /// </summary>
    internal class HttpConfigurationProvider : IHttpConfigurationProvider
    {
        public HttpConfiguration Provide()
        {
            return new HttpConfiguration("application/json", null);
        }
    }
}
