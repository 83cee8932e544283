namespace Framework.Http.Contract
{
    /// <summary>
    /// Provides the configuration for each request the HTTP service makes.
    /// </summary>
    public interface IHttpConfigurationProvider
    {
        HttpConfiguration Provide();
    }
}
