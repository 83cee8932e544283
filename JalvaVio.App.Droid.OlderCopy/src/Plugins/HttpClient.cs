/*
 * Sends JSON GET and POST requests through RestSharp and shares one cookie container, so a session
 * cookie set by one call is sent with the next. When a response is 401, DoAuthentication reads its
 * body: for an account-authentication demand it logs in again with the stored account, or as a
 * guest, and the request is sent once more only if that login succeeded. Failed automatic logins
 * are announced through the Xamarin MessagingCenter. On older Android versions a custom
 * certificate validation callback is installed for the whole process.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Collections.Generic;
using RestSharp;
using Zalvaren.App.Core.Extensions;
using Zalvaren.App.Core.HttpClient;
using Xamarin.Forms;
using Zalvaren.App.Core.Localization;
using Tools.Service.Contract;
using Tools.Service.Contract.Account;
using Tools.Service.Contract.Account.Enums;
using Zalvaren.App.Core.Ioc;
using JalvaVio.App.Core.Constants;
using JalvaVio.App.Core.ServiceHelper;
using Zalvaren.App.Core.CrossPlatformPlugins;

namespace JalvaVio.App.Droid.Plugins
{
    public class HttpClient : IHttpClient
    {
        #region Fields

        private const string AcceptHeader = "application/json";
        private const string ContentType = "application/json";

        private readonly IMyZalvarenServiceConnector _myZalvarenServiceConnector;
        private readonly IServiceUrlManager _serviceUrlManager;
        /// <summary>
        /// Replaced, not cleared, by DeleteSession; each new RestClient takes whichever container
        /// is current.
        /// </summary>
        private CookieContainer _cookieContainer;

        #endregion

        #region Constructor

        public HttpClient()
        {
            _cookieContainer = new CookieContainer();

            _serviceUrlManager = Ioc.Current.GetInstance<IServiceUrlManager>();

            _myZalvarenServiceConnector = Ioc.Current.GetInstance<IMyZalvarenServiceConnector>();

            // Per InfoService this flag is true below Android 5.0 (Lollipop). ServicePointManager
            // is process-wide, so the callback then applies to every connection in the app.
            if (Ioc.Current.GetInstance<IInfoService>().IsAndroidCertificateHackRequired)
            {
                ServicePointManager.ServerCertificateValidationCallback = MyRemoteCertificateValidationCallback;
            }
        }

        #endregion

        #region Implementation of IHttpClient

        /// <summary>
        /// Both async methods run the request synchronously on the calling thread and return an
        /// already completed task.
        /// </summary>
        public Task<T> GetAsync<T>(Uri url, Dictionary<string, string> parameter = null) where T : new()
        {
            return Task.FromResult(Get<T>(url, parameter));
        }

        public Task<T> PostAsync<T>(Uri url, Dictionary<string, string> parameter = null, object postBodyObject = null) where T : new()
        {
            return Task.FromResult(Post<T>(url, parameter, postBodyObject));
        }

        public void DeleteSession()
        {
            _cookieContainer = new CookieContainer();
        }

        public T Get<T>(Uri url, Dictionary<string, string> parameter = null) where T : new()
        {
            RestClient client = new RestClient(url) { CookieContainer = _cookieContainer };
            RestRequest request = new RestRequest(Method.GET);

            if (parameter != null)
            {
                foreach (KeyValuePair<string, string> item in parameter)
                {
                    request.AddParameter(item.Key, item.Value);
                }
            }

            request.AddHeader("Content-Type", ContentType);
            request.AddHeader("Accept", AcceptHeader);
            // 12000 ms, that is 12 seconds, per attempt; a retry after re-login gets its own 12
            // seconds.
            request.Timeout = 12000;

            try
            {
                var response = client.Execute(request);

                switch (response.StatusCode)
                {
                    case HttpStatusCode.Unauthorized:

                        // A retry follows only a successful re-login. The request is retried
                        // once, and its answer is used as is.
                        if (DoAuthentication(response.Content))
                        {
                            response = client.Execute(request);
                        }

                        break;
                }

                // For a reference type, default(T) is null even with the new() constraint, so
                // callers must handle null for an empty body or any exception.
                return response.Content == null ? default(T) : response.Content.DeserializeJson<T>();
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                return default(T);
            }
        }

        /// <summary>
        /// No errors gives true. A name mismatch or a missing certificate gives false at once.
        /// Otherwise each chain status other than RevocationStatusUnknown triggers a rebuild with
        /// online revocation checking over the whole chain, ignoring unknown revocation, with a
        /// one-minute fetch timeout; the first failed build gives false. If every status is
        /// RevocationStatusUnknown, or the list is empty, no build runs and the result stays true.
        /// </summary>
        public bool MyRemoteCertificateValidationCallback(Object sender, X509Certificate certificate,
                    X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            bool result = true;

            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }

            if ((sslPolicyErrors & (SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateNotAvailable)) != 0)
            {
                return false;
            }

            foreach (X509ChainStatus item in chain.ChainStatus)
            {
                if (item.Status != X509ChainStatusFlags.RevocationStatusUnknown)
                {
                    chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                    chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                    chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
                    chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown |
                                                          X509VerificationFlags.IgnoreEndRevocationUnknown |
                                                          X509VerificationFlags.IgnoreRootRevocationUnknown;

                    if (!chain.Build((X509Certificate2)certificate))
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Unlike Get, exceptions from Execute or the re-login pass to the caller; only a body that
        /// fails to deserialize is turned into default(T).
        /// </summary>
        public T Post<T>(Uri url, Dictionary<string, string> parameter = null, object postBodyObject = null) where T : new()
        {
            RestClient client = new RestClient(url) { CookieContainer = _cookieContainer };
            RestRequest request = new RestRequest(Method.POST);

            if (parameter != null)
            {
                foreach (KeyValuePair<string, string> item in parameter)
                {
                    request.AddParameter(item.Key, item.Value);
                }
            }

            if (postBodyObject != null)
            {
                // The object is serialized to JSON as the request body, next to any parameters
                // added above.
                request.AddJsonBody(postBodyObject);
            }

            request.AddHeader("Content-Type", ContentType);
            request.AddHeader("Accept", AcceptHeader);
            request.Timeout = 12000;

            var response = client.Execute(request);

            switch (response.StatusCode)
            {
                case HttpStatusCode.Unauthorized:

                    if (DoAuthentication(response.Content))
                    {
                        response = client.Execute(request);
                    }

                    break;
            }

            if (response.Content == null)
            {
                return default(T);
            }

            try
            {
                return response.Content.DeserializeJson<T>();
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        #endregion

        #region private Method
        /// <summary>
        /// The body text is searched for the name of the enum member, not parsed. A stored valid
        /// account is validated with its email, password and device identifier. If that fails, the
        /// failure is broadcast, the account is marked invalid and a guest login follows. A stored
        /// invalid account broadcasts an AccountNotFound result, then logs in as a guest. With no
        /// account, only the guest login runs. A user-authentication demand or any other body gives
        /// false, so no retry happens.
        /// </summary>
        private bool DoAuthentication(string content)
        {
            if (content.Contains(nameof(RequireAuthentication.AccountAuthentication)))
            {
                var accountStoreManager = Ioc.Current.GetInstance<IAccountStoreManager>();
                var infoService = Ioc.Current.GetInstance<IInfoService>();

                if (accountStoreManager.IsAccountStoredAndValid())
                {
                    var url = _myZalvarenServiceConnector.GetAccountValidateWithDeviceIdentificationUrl(_serviceUrlManager.GetBaseUrl());

                    var validateResponse = Post<AccountValidateResponse>(url,
                        postBodyObject: new AccountValidateWithDeviceIdentificationRequest
                        {
                            Email = accountStoreManager.GetAccountEmail(),
                            Password = accountStoreManager.GetAccountPassword(),
                            DeviceType = DeviceType.Android,
                            DeviceName = infoService.DeviceName,
                            DeviceIdentifier = accountStoreManager.GetDeviceIdentifier().ToString()
                        });

                    // A null response, from an empty or unparseable body, gives false without
                    // falling back to the guest login.
                    if (validateResponse == null)
                    {
                        return false;
                    }

                    if (!validateResponse.Success)
                    {
                        MessagingCenter.Send<IHttpClient, AccountValidateResponse>(this, NormeBexConstants.MessagingCenter.AutomaticUserLoginDidFailed, validateResponse);

                        accountStoreManager.SetAccountNotValid();
                        return DoGuestLogin();
                    }

                    // Always true at this point, since failure returned above.
                    return validateResponse.Success;
                }
                else if (accountStoreManager.IsAccountStored())
                {
                    AccountValidateResponse response = new AccountValidateResponse
                    {
                        AccountError = AccountValidationFrontendResult.AccountNotFound,
                        Success = false
                    };

                    MessagingCenter.Send<IHttpClient, AccountValidateResponse>(this, NormeBexConstants.MessagingCenter.AutomaticUserLoginDidFailed, response);
                    return DoGuestLogin();
                }

                return DoGuestLogin();
            }
            else if (content.Contains(nameof(RequireAuthentication.UserAuthentication)))
            {
                return false;
            }

            return false;
        }

        private bool DoGuestLogin()
        {
            var localize = Ioc.Current.GetInstance<ILocalize>();
            string langCode = localize.GetCurrentTwoLetterIsoLanguageName();
            string countryCode = localize.GetCurrentTwoLetterIsoRegionName();
            var url = _serviceUrlManager.GetUrlByAction(ControllerType.Account, ActionType.ValidateWithCountryAndLanguage);
            // The dictionary is the third argument, so it goes out as the JSON body with
            // languageCode and countryCode, not as request parameters.
            var response = Post<AccountValidateResponse>(url, null, new Dictionary<string, string>() { { "languageCode", langCode }, { "countryCode", countryCode } });

            return response != null && response.Success;
        }

        #endregion
    }
}
