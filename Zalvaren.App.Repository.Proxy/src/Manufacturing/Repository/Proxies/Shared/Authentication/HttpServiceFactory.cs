/*
 * Builds the HTTP clients and IHttpService instances that the proxies send their requests through,
 * with a new handler and HttpClient on every call. If the account store holds credentials and
 * marks the device as known, the client is wrapped in a RefreshTokenDelegatingHandler seeded with
 * the stored access and refresh tokens, and each token refresh it reports is written back to the
 * account store. Without stored credentials the client sends requests with no token handler.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Framework.Common.Logging.Contract;
using Framework.Http.Contract;
using Framework.Http.HttpClient;
using IdentityModel.OidcClient;
using Zalvaren.App.Core.AuthenticationProvider;
using Zalvaren.App.Core.Helper.Interfaces;

namespace Manufacturing.Repository.Proxies.Shared.Authentication
{
    internal class HttpServiceFactory : IHttpServiceFactory
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly IAuthenticationProvider authenticationProvider;
        private readonly IAccountStoreManager accountStoreManager;
        private readonly IHttpConfigurationProvider httpConfigurationProvider;

        public HttpServiceFactory(ILoggerFactory loggerFactory, IAuthenticationProvider authenticationProvider, IAccountStoreManager accountStoreManager, IHttpConfigurationProvider httpConfigurationProvider)
        {
            _loggerFactory = loggerFactory;
            this.authenticationProvider = authenticationProvider;
            this.accountStoreManager = accountStoreManager;
            this.httpConfigurationProvider = httpConfigurationProvider;
        }

        /// <summary>
        /// Each service gets its own client from GetHttpClient, so its token handling follows the
        /// account state at the moment the service is built.
        /// </summary>
        public IHttpService GetHttpService()
        {
            var httpClient = GetHttpClient();
            IDataSerializer dataSerializer = new DefaultJsonSerializer();
            return new HttpClientHttpService(_loggerFactory, httpConfigurationProvider, httpClient, dataSerializer);
        }

        public System.Net.Http.HttpClient GetHttpClient()
        {
            var definedHandler = new System.Net.Http.HttpClientHandler()
            {
                ServerCertificateCustomValidationCallback = (sender, cert, chain, sslPolicyErrors) =>
                {
                    // A server certificate is accepted only when TLS validation reported no policy
                    // errors; a name mismatch, chain error or missing certificate returns false
                    // and the request fails.
                    if (sslPolicyErrors == SslPolicyErrors.None)
                    {
                        return true;
                    }

                    return false;
                }
            };

            if (accountStoreManager.AreAccountCredentialsStoredAndIsDeviceMarkedAsKnown())
            {
                var clientCredentials = accountStoreManager.GetAccountCredentials();
                var refreshTokenHandler = new RefreshTokenDelegatingHandler(
                    authenticationProvider.Client,
                    clientCredentials.AccessToken,
                    clientCredentials.RefreshToken,
                    definedHandler);
                // The event is the only route by which refreshed tokens reach the store, so
                // clients built later start from the newest credentials.
                refreshTokenHandler.TokenRefreshed += OnTokenRefreshed;
                return new System.Net.Http.HttpClient(refreshTokenHandler);
            }

            return new System.Net.Http.HttpClient(definedHandler);
        }

        private void OnTokenRefreshed(object sender, TokenRefreshedEventArgs e)
        {
            this.accountStoreManager.SetAccountCredentials(ClientCredentials.Create(e));
        }
    }
}
