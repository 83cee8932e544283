using System;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Results;

namespace Zalvaren.App.Core.AuthenticationProvider
{
    /// <summary>
    /// Immutable access token, expiry and refresh token. Instances come only from the Create
    /// overloads.
    /// </summary>
    public class ClientCredentials
    {
        internal ClientCredentials(string accessToken, DateTime accessTokenValidUntil, string refreshToken)
        {
            AccessToken = accessToken;
            AccessTokenValidUntil = accessTokenValidUntil;
            RefreshToken = refreshToken;
        }

        /// <summary>
        /// Creates a ClientCredentials instance from a LoginResult
        /// </summary>
        public static ClientCredentials Create(LoginResult result)
        {
            // DateTimeOffset.DateTime keeps the clock time of the offset and drops the offset
            // itself, so the result has DateTimeKind.Unspecified.
            return new ClientCredentials(result.AccessToken, result.AccessTokenExpiration.DateTime, result.RefreshToken);
        }

        /// <summary>
        /// Creates a ClientCredentials instance from explicit arguments
        /// </summary>
        public static ClientCredentials Create(string accessToken, DateTime accessTokenValidUntil, string refreshToken)
        {
            return new ClientCredentials(accessToken, accessTokenValidUntil, refreshToken);
        }

        /// <summary>
        /// Creates a ClientCredentials instance from a RefreshTokenResult
        /// </summary>
        public static ClientCredentials Create(RefreshTokenResult result)
        {
            return new ClientCredentials(result.AccessToken, result.AccessTokenExpiration.DateTime, result.RefreshToken);
        }

        /// <summary>
        /// Creates a ClientCredentials instance from a TokenRefreshedEventArgs
        /// This event is triggered whenever the OidcClient is able to refresh the access token using the refresh token
        /// </summary>
        public static ClientCredentials Create(TokenRefreshedEventArgs tokenRefreshedEventArgs)
        {
            // The expiry is computed from the moment of this call, for example ExpiresIn 3600
            // gives DateTime.UtcNow plus one hour, in UTC.
            return new ClientCredentials(tokenRefreshedEventArgs.AccessToken,
                                         DateTime.UtcNow.AddSeconds(tokenRefreshedEventArgs.ExpiresIn),
                                         tokenRefreshedEventArgs.RefreshToken);
        }

        public string AccessToken { get; }

        /// <summary>
        /// Time zone kind depends on which Create overload produced the instance.
        /// </summary>
        public DateTime AccessTokenValidUntil { get; }

        public string RefreshToken { get; }
    }
}
