/*
 * Signs the user in through OpenID Connect and hands the resulting tokens to the account store.
 * The constructor resolves the account store and the current branch configuration from the Ioc
 * container. It then builds the OidcClient from that configuration's OIDC settings, a browser from
 * the container, and an HTTP handler whose certificate check is ServerCertificateCustomValidation.
 * LoginAsync runs the client's login and turns a failed result into OidcLoginException; otherwise
 * it wraps the tokens in ClientCredentials, stores them and returns them.
 */
using System;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using System.Net.Security;

namespace Zalvaren.App.Core.AuthenticationProvider
{
    public class AuthenticationProvider : IAuthenticationProvider
    {
        private readonly IAccountStoreManager _accountStoreManager;
        private readonly BranchConfiguration _configuration;

        public OidcClient Client { get; private set; }

        public AuthenticationProvider()
        {
            _accountStoreManager = Ioc.Ioc.Current.GetInstance<IAccountStoreManager>();
            _configuration = Ioc.Ioc.Current.GetInstance<IAppConfiguration>()?.CurrentBranchConfiguration;

            var handler = new HttpClientHandler();
            // OidcClient sends its discovery and token requests through this handler, so this
            // callback decides which server certificates those requests accept.
            handler.ServerCertificateCustomValidationCallback = ServerCertificateCustomValidation;

            var options = new OidcClientOptions
            {
                Authority = _configuration.OidcConfiguration?.Authority,
                ClientId = _configuration.OidcConfiguration?.ClientId,
                Scope = _configuration.OidcConfiguration?.Scope ?? string.Empty,
                RedirectUri = _configuration.OidcConfiguration?.RedirectUri,
                Browser = Ioc.Ioc.Current.GetInstance<IBrowser>(),
                PostLogoutRedirectUri = _configuration.OidcConfiguration?.LogoutRedirectUri,
                BackchannelHandler = handler
            };
            Client = new OidcClient(options);
        }

        /// <summary>
        /// Writes the request URI and certificate details to the console, then accepts the
        /// certificate only when the platform reported no SSL policy errors; any reported error
        /// makes the request fail.
        /// </summary>
        private bool ServerCertificateCustomValidation(HttpRequestMessage requestMessage, X509Certificate2 certificate, X509Chain chain, SslPolicyErrors sslErrors)
        {
            // It is possible to inspect the certificate provided by the server.
            Console.WriteLine(string.Format("Requested URI: {0}", requestMessage.RequestUri));
            Console.WriteLine("Effective date: " + certificate.GetEffectiveDateString());
            Console.WriteLine("Exp date: " + certificate.GetExpirationDateString());
            Console.WriteLine("Issuer: " + certificate.Issuer);
            Console.WriteLine("Subject: " + certificate.Subject);
            Console.WriteLine(string.Format("Errors: {0}", sslErrors));

            return sslErrors == SslPolicyErrors.None;
        }

        public async Task<ClientCredentials> LoginAsync()
        {
            var result = await Client.LoginAsync(new LoginRequest());

            // Throws with the client's error text, so the credentials of a failed login never
            // reach the account store.
            if (result.IsError) throw new OidcLoginException(result.Error);

            var credentials = ClientCredentials.Create(result);

            // Store the credentials here, to avoid a second login/token request later
            _accountStoreManager.SetAccountCredentials(credentials);

            return credentials;
        }
    }
}
