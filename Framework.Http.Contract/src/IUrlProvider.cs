namespace Framework.Http.Contract
{
    /// <summary>
    /// Builds request URLs relative to a service URL.
    /// </summary>
    public interface IUrlProvider
    {
        void SetServiceUrl(string serviceUrl);

        /// <param name="relativePath">Path below the service URL; "{name}" marks a path parameter.</param>
        IUrlBuilder Create(string relativePath);
    }

    public interface IUrlBuilder
    {
        /// <summary>Replaces "{name}" in the path with the escaped value.</summary>
        IUrlBuilder AddPathParameter(string name, object value);

        /// <summary>Appends name=value to the query; a null value is left out.</summary>
        IUrlBuilder AddQueryParameter(string name, object value);

        string Build();
    }
}
