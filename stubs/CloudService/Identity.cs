// Stands in for the maker's sign-in service (OpenID Connect under /identity), which is not rebuilt: it signs in, with no page, the account that last passed the password check on this service.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Base64Url = System.Buffers.Text.Base64Url;

namespace JalvaVio.CloudService
{
    public class Identity
    {
        private record Grant(string Email, string ClientId, string RedirectUri, string CodeChallenge, string Nonce);

        private record Token(string Email, DateTime ValidUntil);

        private const int AccessTokenSeconds = 3600;
        private readonly Accounts _accounts;
        private readonly RSA _key = RSA.Create(2048);
        private readonly string _keyId = Guid.NewGuid().ToString("N");
        private readonly ConcurrentDictionary<string, Grant> _codes = new ConcurrentDictionary<string, Grant>();
        private readonly ConcurrentDictionary<string, Token> _accessTokens = new ConcurrentDictionary<string, Token>();
        private readonly ConcurrentDictionary<string, string> _refreshTokens = new ConcurrentDictionary<string, string>();

        public Identity(Accounts accounts)
        {
            _accounts = accounts;
        }

        /// <summary>
        /// The account that the request's bearer token was issued for, while the token is valid; else null.
        /// </summary>
        public Account BearerAccount(HttpRequest request)
        {
            var header = request.Headers.Authorization.ToString();
            return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) &&
                   _accessTokens.TryGetValue(header.Substring(7).Trim(), out var token) && token.ValidUntil > DateTime.UtcNow
                ? _accounts.Find(token.Email)
                : null;
        }

        public void Map(WebApplication app)
        {
            app.MapGet("/identity/.well-known/openid-configuration", (HttpRequest request) =>
            {
                var authority = Authority(request);
                return Results.Json(new
                {
                    issuer = authority,
                    authorization_endpoint = authority + "/connect/authorize",
                    token_endpoint = authority + "/connect/token",
                    userinfo_endpoint = authority + "/connect/userinfo",
                    jwks_uri = authority + "/.well-known/jwks",
                    scopes_supported = new[] { "openid", "profile", "email", "offline_access" },
                    response_types_supported = new[] { "code" },
                    grant_types_supported = new[] { "authorization_code", "refresh_token" },
                    subject_types_supported = new[] { "public" },
                    id_token_signing_alg_values_supported = new[] { "RS256" },
                    code_challenge_methods_supported = new[] { "S256" }
                });
            });

            app.MapGet("/identity/.well-known/jwks", () =>
            {
                var parameters = _key.ExportParameters(false);
                return Results.Json(new
                {
                    keys = new[] { new { kty = "RSA", use = "sig", alg = "RS256", kid = _keyId, n = Base64Url.EncodeToString(parameters.Modulus), e = Base64Url.EncodeToString(parameters.Exponent) } }
                });
            });

            // No page to sign in on: straight back to the app's callback, with a code for the account that last passed the
            // password check, or with the OIDC error when none has.
            app.MapGet("/identity/connect/authorize", (string client_id, string redirect_uri, string response_type, string state, string nonce,
                string code_challenge, string code_challenge_method) =>
            {
                string Back(string query) => redirect_uri + (redirect_uri.Contains('?') ? "&" : "?") + query +
                                             (state == null ? "" : "&state=" + Uri.EscapeDataString(state));
                // Any client id and callback are accepted as sent, whereas an OpenID Connect
                // provider must match the callback against those registered for the client.
                if (string.IsNullOrEmpty(redirect_uri) || string.IsNullOrEmpty(client_id))
                    return Results.BadRequest(new { error = "invalid_request" });
                if (response_type != "code")
                    return Results.Redirect(Back("error=unsupported_response_type"));
                if (string.IsNullOrEmpty(code_challenge) || code_challenge_method != "S256")
                    return Results.Redirect(Back("error=invalid_request&error_description=PKCE%20S256%20required"));
                var email = _accounts.LastChecked;
                if (email == null)
                    return Results.Redirect(Back("error=access_denied&error_description=No%20account%20passed%20the%20password%20check"));
                var code = NewSecret();
                _codes[code] = new Grant(email, client_id, redirect_uri, code_challenge, nonce);
                return Results.Redirect(Back("code=" + code));
            });

            app.MapPost("/identity/connect/token", (HttpRequest request) =>
            {
                var form = request.Form;
                switch (form["grant_type"].ToString())
                {
                    case "authorization_code":
                        // A code signs in once, for the client and callback it was issued to, and with the verifier of its challenge.
                        if (!_codes.TryRemove(form["code"].ToString(), out var grant) || grant.ClientId != form["client_id"] ||
                            grant.RedirectUri != form["redirect_uri"] ||
                            Base64Url.EncodeToString(SHA256.HashData(Encoding.ASCII.GetBytes(form["code_verifier"].ToString()))) != grant.CodeChallenge)
                            return Results.BadRequest(new { error = "invalid_grant" });
                        return Results.Json(Issue(grant.Email, grant.ClientId, grant.Nonce, Authority(request)));
                    case "refresh_token":
                        // The refresh token stays valid, so clients that hold it side by side all go on.
                        var refreshToken = form["refresh_token"].ToString();
                        if (!_refreshTokens.TryGetValue(refreshToken, out var email) || _accounts.Find(email) == null)
                            return Results.BadRequest(new { error = "invalid_grant" });
                        return Results.Json(Issue(email, form["client_id"], null, null, refreshToken));
                    default:
                        return Results.BadRequest(new { error = "unsupported_grant_type" });
                }
            });

            app.MapGet("/identity/connect/userinfo", (HttpRequest request) =>
            {
                var account = BearerAccount(request);
                return account == null ? Results.Unauthorized() : Results.Json(new { sub = account.Email, email = account.Email, given_name = account.FirstName, family_name = account.LastName });
            });
        }

        private static string Authority(HttpRequest request) => $"{request.Scheme}://{request.Host}/identity";

        private static string NewSecret() => Base64Url.EncodeToString(RandomNumberGenerator.GetBytes(32));

        /// <summary>
        /// A new access token for the account, with a new refresh token unless one is given; with an authority, an identity
        /// token signed with the service's key too.
        /// </summary>
        private object Issue(string email, string clientId, string nonce, string authority, string refreshToken = null)
        {
            var accessToken = NewSecret();
            refreshToken ??= NewSecret();
            _accessTokens[accessToken] = new Token(email, DateTime.UtcNow.AddSeconds(AccessTokenSeconds));
            _refreshTokens[refreshToken] = email;
            string identityToken = null;
            if (authority != null)
            {
                var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                identityToken = Jwt(new { alg = "RS256", typ = "JWT", kid = _keyId },
                    new { iss = authority, sub = email, aud = clientId, iat = now, nbf = now, exp = now + AccessTokenSeconds, nonce, email });
            }

            return new
            {
                access_token = accessToken,
                id_token = identityToken,
                refresh_token = refreshToken,
                token_type = "Bearer",
                expires_in = AccessTokenSeconds
            };
        }

        private string Jwt(object header, object payload)
        {
            var signed = string.Join(".", new[] { header, payload }.Select(part => Base64Url.EncodeToString(JsonSerializer.SerializeToUtf8Bytes(part))));
            return signed + "." + Base64Url.EncodeToString(_key.SignData(Encoding.ASCII.GetBytes(signed), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
        }
    }
}
