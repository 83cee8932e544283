// Stands in for the maker's account service: registration, the password check with the device, the session's account details, password reset requests and single sign-on keys for the configurator; accounts are kept in the data folder, passwords as salted hashes.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Tools.Service.Contract.Account;

namespace JalvaVio.CloudService
{
    /// <summary>
    /// An account as the app registers it (the contract's register request), with what the service keeps of it; the same
    /// shape carries the app's email and password checks.
    /// </summary>
    public class Account : AccountRegisterRequest
    {
        public string PasswordHash { get; set; }
        public string PasswordSalt { get; set; }
        // The devices the account was used on: identifier and name.
        public Dictionary<string, string> Devices { get; set; } = new Dictionary<string, string>();
        public string PasswordResetKey { get; set; }
    }

    public class Accounts
    {
        private const string SessionCookie = "JalvaVioSession";
        private readonly string _file;
        private readonly Registration _registration;
        private readonly List<Account> _accounts;
        private readonly ConcurrentDictionary<string, string> _sessions = new ConcurrentDictionary<string, string>();
        private readonly ConcurrentDictionary<string, string> _singleSignOnKeys = new ConcurrentDictionary<string, string>();

        public Accounts(string file, Registration registration)
        {
            _file = file;
            _registration = registration;
            _accounts = File.Exists(file) ? JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(file)) : new List<Account>();
        }

        /// <summary>
        /// The account a request's bearer token names. Those tokens come from the sign-in stand-in (Identity).
        /// </summary>
        public Func<HttpRequest, Account> BearerAccount { get; set; } = request => null;

        /// <summary>
        /// The email of the account that last passed the password check: the one the sign-in stand-in signs in.
        /// </summary>
        public string LastChecked { get; private set; }

        public Account Find(string email)
        {
            lock (_accounts)
                return _accounts.FirstOrDefault(a => string.Equals(a.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The account whose password this is, or null.
        /// </summary>
        public Account Check(string email, string password)
        {
            var account = Find(email);
            return account != null && password != null &&
                   CryptographicOperations.FixedTimeEquals(Hash(password, Convert.FromBase64String(account.PasswordSalt)), Convert.FromBase64String(account.PasswordHash))
                ? account
                : null;
        }

        /// <summary>
        /// The account that a single sign-on key was issued for; a key signs in once.
        /// </summary>
        public Account RedeemSingleSignOnKey(string key) =>
            key != null && _singleSignOnKeys.TryRemove(key, out var email) ? Find(email) : null;

        public void Map(WebApplication app)
        {
            app.MapGet("/Account/RegisterAccountCommonData", (string languageCode, string countryCode) => _registration.CommonData(languageCode, countryCode));

            // AccountRegisterError: 1 the email exists already.
            app.MapPost("/Account/RegisterAccount", (Account request) =>
            {
                if (string.IsNullOrWhiteSpace(request.Email) || string.IsNullOrEmpty(request.Password))
                    return new { Success = false, AccountRegisterError = 0 };
                lock (_accounts)
                {
                    if (Find(request.Email) != null)
                        return new { Success = false, AccountRegisterError = 1 };
                    var salt = RandomNumberGenerator.GetBytes(16);
                    request.Email = request.Email.Trim();
                    request.PasswordSalt = Convert.ToBase64String(salt);
                    request.PasswordHash = Convert.ToBase64String(Hash(request.Password, salt));
                    request.Password = null;
                    Remember(request, request.DeviceIdentifier, request.DeviceName);
                    request.DeviceIdentifier = null;
                    request.DeviceName = null;
                    _accounts.Add(request);
                    Save();
                }

                return new { Success = true, AccountRegisterError = 0 };
            });

            // AccountError: 1 the email and password name no account. A passed check opens a session for the account's details, and the sign-in stand-in signs the account in.
            app.MapPost("/Account/ValidateWithDeviceIdentification", (Account request, HttpContext context) =>
            {
                var account = Check(request.Email, request.Password);
                if (account == null)
                    return new { Success = false, AccountError = 1 };
                lock (_accounts)
                {
                    Remember(account, request.DeviceIdentifier, request.DeviceName);
                    Save();
                }

                LastChecked = account.Email;
                var session = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
                _sessions[session] = account.Email;
                context.Response.Cookies.Append(SessionCookie, session, new CookieOptions { Path = "/", HttpOnly = true });
                return new { Success = true, AccountError = 0 };
            });

            // The confirmation mail is resent for a known email.
            app.MapGet("/Account/ReSendConfirmDeviceMail", (string email) => Find(email) != null);

            // A known email gets a new reset key, which the reset mail would carry.
            app.MapPost("/Account/ForgotPassword", (Account request) =>
            {
                var account = Find(request.Email);
                if (account == null)
                    return new { Success = false };
                lock (_accounts)
                {
                    account.PasswordResetKey = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
                    Save();
                }

                return new { Success = true };
            });

            app.MapGet("/Account/Details", (HttpContext context) =>
            {
                var account = context.Request.Cookies.TryGetValue(SessionCookie, out var session) && _sessions.TryGetValue(session, out var email) ? Find(email) : null;
                if (account == null)
                    return Results.Unauthorized();
                return Results.Ok(Details(account));
            });

            app.MapPost("/Account/GetSingleSignOnKey", (Account request) =>
            {
                var account = Check(request.Email, request.Password);
                if (account == null)
                    return new { Success = false, SingleLoginKey = (string)null };
                var key = Guid.NewGuid().ToString("N");
                _singleSignOnKeys[key] = account.Email;
                return new { Success = true, SingleLoginKey = key };
            });
        }

        /// <summary>
        /// The account's details, its mandator, language and country named from the registration lists.
        /// </summary>
        public object Details(Account account) => new
        {
            account.FirstName, account.LastName, account.Email, account.Organization, account.Street, account.PostalCode,
            account.Locality, account.PhoneNumber, account.MandatorId, account.AddressCountryId, account.LanguageId,
            Mandator = _registration.Mandators.FirstOrDefault(m => m.Id == account.MandatorId)?.Description,
            Language = _registration.Languages.FirstOrDefault(l => l.Id == account.LanguageId)?.Description,
            AddressCountry = _registration.Countries.FirstOrDefault(c => c.CountryId == account.AddressCountryId)?.CountryDescription,
            AddressCountryCode = _registration.CountryCodeOf(account.AddressCountryId),
            IsKeySharingActive = false,
            account.TimeZoneId, account.State
        };

        private static byte[] Hash(string password, byte[] salt) => Rfc2898DeriveBytes.Pbkdf2(password, salt, 100000, HashAlgorithmName.SHA256, 32);

        // The device a request came from joins the account's devices.
        private static void Remember(Account account, string deviceIdentifier, string deviceName)
        {
            if (!string.IsNullOrEmpty(deviceIdentifier))
                account.Devices[deviceIdentifier] = deviceName;
        }

        private void Save() => File.WriteAllText(_file, JsonSerializer.Serialize(_accounts, Program.DataFileOptions));
    }
}
