/*
 * Registers the HttpClient-based HTTP service stack in a dependency-injection module, where the
 * caller picks the configuration provider type and may also supply the serializer.
 */
using Framework.Common.DependencyInjection.Contract;
using Framework.Common.DependencyInjection.Contract.RequiredTypes;
using Framework.Common.Logging.Contract;
using Framework.Http.Contract;

namespace Framework.Http.HttpClient
{

    public class HttpClientModule<THttpConfigurationProvider> : ModuleBase where THttpConfigurationProvider : IHttpConfigurationProvider
    {

        public HttpClientModule() :
            this(new DefaultJsonSerializer())
        {
        }

        public HttpClientModule(IDataSerializer dataSerializer)
        {
            // This single HttpClient instance is bound once and is shared by every transient
            // HttpClientHttpService that is resolved from it.
            BindInstance(new System.Net.Http.HttpClient());
            BindTransient<IHttpConfigurationProvider, THttpConfigurationProvider>();
            BindTransient<IHttpService, HttpClientHttpService>();
            BindTransient<IUrlProvider, UrlProvider>();
            BindInstance(dataSerializer);
            // Logger types are marked as required here, since the service constructor needs an
            // ILoggerFactory to create its logger.
            AddRequiredType(RequiredType.Create(typeof(ILogger<>)));
            AddRequiredType(RequiredType.Create<ILoggerFactory>());
        }
    }
}
