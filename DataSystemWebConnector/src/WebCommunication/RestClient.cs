/*
 * Wraps HTTP GET and POST calls to a JSON web API and returns each result together with a
 * TransferState. Requests go to "api/{language}/{path}", and parameters are either filled into
 * placeholders or appended as a query string. Optional compression runs the body or the response
 * string through StringCompression. On a 401 response the client posts its credentials to
 * "api/account/login" and, if that succeeds, repeats the request once. A static semaphore shared
 * by all instances makes requests wait while a login is running.
 */
using DataSystemWebConnector.Enumerations;
using DataSystemWebConnector.Helper;
using Newtonsoft.Json;
using System;
using System.Collections.Specialized;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace DataSystemWebConnector.WebCommunication
{
    /// <summary>
    /// Instances share the HttpClient, the last login time and the semaphore through static
    /// members, so a login in one instance also holds back requests in the others while it runs.
    /// </summary>
    public class RestClient
    {
        /// <summary>
        /// Shared by all instances; a new instance with a different base address replaces it for
        /// instances created later, while each instance keeps the client it was created with.
        /// </summary>
        private static HttpClient Client { get; set; } = null;
        private HttpClient MyClient { get; set; } = null;
        /// <summary>
        /// Set in UTC after each successful login and shared by all instances; it starts as
        /// DateTime.MinValue.
        /// </summary>
        private static DateTime LastLogin;
        private IVdsLogger Logger { get; set; }
        private LanguageCode Language { get; set; }
        /// <summary>
        /// Filled from the configuration in the constructor and serialized as the login body, so
        /// its property names become the JSON field names.
        /// </summary>
        private LoginRequest LoginRequest { get; set; } = new LoginRequest();
        /// <summary>
        /// One slot shared by all instances: Login holds it for the length of a login call, and
        /// GetClient passes through it, so requests started meanwhile wait for the login to end.
        /// </summary>
        private static SemaphoreSlim mySemaphore = new SemaphoreSlim(1, 1);

        public RestClient(Configuration config)
        {
            LoginRequest.Email = config.MyZalvarenUsername;
            LoginRequest.Password = config.MyZalvarenPassword;
            Logger = config.Logger;
            Language = config.Language;
            // A new HttpClient is built only when none exists yet or the configured base address
            // differs; otherwise the existing one is reused.
            if (Client == null || Client.BaseAddress != config.BaseAdress)
            {
                Client = new HttpClient();
                Client.BaseAddress = config.BaseAdress;
                // 15 seconds; a request that runs longer throws and is reported as ErrorNetwork by
                // the catch blocks below.
                Client.Timeout = new TimeSpan(0, 0, 15);
                Client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            }
            MyClient = Client;
        }

        /// <summary>
        /// The four public methods differ only in verb and compression; each starts with retryed
        /// false, so one login-and-retry is allowed per call.
        /// </summary>
        public async Task<(T, TransferState)> GetAsync<T>(string path, NameValueCollection parameters)
        {
            return await GetAsync<T>(path, parameters, false, false);
        }

        public async Task<(T, TransferState)> GetCompressedAsync<T>(string path, NameValueCollection parameters)
        {
            return await GetAsync<T>(path, parameters, true, false);
        }

        public async Task<(T, TransferState)> PostAsync<T>(string path, NameValueCollection parameters, object contentObject)
        {
            return await PostAsync<T>(path, parameters, contentObject, false, false);
        }

        public async Task<(T, TransferState)> PostCompressedAsync<T>(string path, NameValueCollection parameters, object contentObject)
        {
            return await PostAsync<T>(path, parameters, contentObject, true, false);
        }

        /// <summary>
        /// Acquiring the semaphore and releasing it at once makes the caller wait for a running
        /// login without holding up other requests afterwards.
        /// </summary>
        private async Task<HttpClient> GetClient()
        {
            await mySemaphore.WaitAsync();
            mySemaphore.Release();
            return MyClient;
        }

        /// <summary>
        /// Returns default(T) with Undefined when the login after a 401 fails, since neither the
        /// retry nor any other branch then sets the state.
        /// </summary>
        private async Task<(T, TransferState)> GetAsync<T>(string path, NameValueCollection parameters, bool useCompression, bool retryed)
        {
            T returnObject = default;
            TransferState state = TransferState.Undefined;

            HttpClient client = await GetClient();
            if (client != null)
            {
                try
                {
                    // The enum name fills the language segment, e.g. Language en and path
                    // "devices" give "api/en/devices" before parameters are added.
                    string uri = GetPathWithIntegratedParameters(string.Format("api/{0}/{1}", Language, path), parameters);
                    HttpResponseMessage response = await client.GetAsync(uri);
                    switch (response.StatusCode)
                    {
                        case System.Net.HttpStatusCode.OK:
                            string responseValue = await response.Content.ReadAsStringAsync();
                            // Compression applies only when T is string: the body is a JSON string
                            // holding Base64 text from StringCompression.Compress, which is
                            // decoded back to the original text. For any other T the flag is
                            // ignored and the body is parsed as plain JSON.
                            if (useCompression && typeof(T) == typeof(string))
                            {
                                returnObject = (T)Convert.ChangeType(StringCompression.Decompress(JsonConvert.DeserializeObject<string>(responseValue)), Type.GetTypeCode(typeof(T)));
                            }
                            else
                            {
                                returnObject = JsonConvert.DeserializeObject<T>(responseValue);
                            }
                            state = TransferState.Ok;
                            break;

                        case System.Net.HttpStatusCode.NoContent:
                            state = TransferState.NoContent;
                            break;

                        case System.Net.HttpStatusCode.Unauthorized:
                            if (!retryed)
                            {
                                // The repeated call passes retryed true, so a second 401 yields
                                // ErrorLogin instead of another login.
                                if (await Login())
                                {
                                    (returnObject, state) = await GetAsync<T>(path, parameters, useCompression, true);
                                }
                            }
                            else
                            {
                                state = TransferState.ErrorLogin;
                            }
                            break;

                        default:
                            state = TransferState.Error;
                            Logger.Log(LogInfo.LogLevel.Error, string.Format("DataSystemRestClient - RestClient - GetAsync() - Unerwarteter Status! URI:{0}{1} Status:{2}", client.BaseAddress, uri, response.StatusCode));
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception lands here, including timeouts and JSON parse errors, and each
                    // is mapped to ErrorNetwork.
                    state = TransferState.ErrorNetwork;
                    Logger.Log(LogInfo.LogLevel.Critical, "DataSystemRestClient - RestClient - GetAsync() - " + ex.Message);
                }
            }

            return (returnObject, state);
        }

        /// <summary>
        /// Same flow as GetAsync; it also returns Undefined when the login after a 401 fails.
        /// </summary>
        private async Task<(T, TransferState)> PostAsync<T>(string path, NameValueCollection parameters, object contentObject, bool useCompression, bool retryed)
        {
            T returnObject = default;
            TransferState state = TransferState.Undefined;

            HttpClient client = await GetClient();
            if (client != null)
            {
                try
                {
                    StringContent myContent = null;
                    // A null contentObject sends the POST with no body and no content type.
                    if (contentObject != null)
                    {
                        if (useCompression)
                        {
                            // Strings are compressed as given, and other objects are serialized to
                            // JSON first. Either way the Base64 result is serialized again, so the
                            // body is a quoted JSON string.
                            if(contentObject.GetType() == typeof(string))
                            {
                                myContent = new StringContent(JsonConvert.SerializeObject(StringCompression.Compress((string)contentObject)));
                            }
                            else
                            {
                                myContent = new StringContent(JsonConvert.SerializeObject(StringCompression.Compress(JsonConvert.SerializeObject(contentObject))));
                            }
                        }
                        else
                        {
                            myContent = new StringContent(JsonConvert.SerializeObject(contentObject));
                        }
                        // StringContent defaults to text/plain, so the type is replaced with
                        // application/json.
                        myContent.Headers.ContentType = new MediaTypeWithQualityHeaderValue("application/json");
                    }

                    string uri = GetPathWithIntegratedParameters(string.Format("api/{0}/{1}", Language, path), parameters);
                    HttpResponseMessage response = await client.PostAsync(uri, myContent);
                    switch (response.StatusCode)
                    {
                        // 201 Created is handled exactly like 200 OK.
                        case System.Net.HttpStatusCode.OK:
                        case System.Net.HttpStatusCode.Created:
                            string responseValue = await response.Content.ReadAsStringAsync();
                            state = TransferState.Ok;
                            // An empty body counts as success only when T is bool, where it means
                            // true; for any other T it becomes Error, since there is nothing to
                            // deserialize.
                            if (responseValue != "")
                            {
                                returnObject = JsonConvert.DeserializeObject<T>(responseValue);
                            }
                            else
                            {
                                if (typeof(T) == typeof(bool))
                                {
                                    returnObject = (T)Convert.ChangeType(true, TypeCode.Boolean);
                                }
                                else
                                {
                                    state = TransferState.Error;
                                    Logger.Log(LogInfo.LogLevel.Error, string.Format("DataSystemRestClient - RestClient - PostAsync - Fehlerhafte Antwort! URI:{0}{1} Status:{2}", client.BaseAddress, uri, response.StatusCode));
                                }
                            }
                            break;

                        case System.Net.HttpStatusCode.NoContent:
                            state = TransferState.NoContent;
                            break;

                        case System.Net.HttpStatusCode.Unauthorized:
                            if (!retryed)
                            {
                                if (await Login())
                                {
                                    (returnObject, state) = await PostAsync<T>(path, parameters, contentObject, useCompression, true);
                                }
                            }
                            else
                            {
                                state = TransferState.ErrorLogin;
                            }
                            break;

                        default:
                            state = TransferState.Error;
                            Logger.Log(LogInfo.LogLevel.Error, string.Format("DataSystemRestClient - RestClient - PostAsync - Unerwarteter Status! URI:{0}{1} Status:{2}", client.BaseAddress, uri, response.StatusCode));
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // As in GetAsync, every exception, including a failure to serialize
                    // contentObject, maps to ErrorNetwork.
                    state = TransferState.ErrorNetwork;
                    Logger.Log(LogInfo.LogLevel.Critical, "DataSystemRestClient - RestClient - PostAsync() - " + ex.Message);
                }
            }

            return (returnObject, state);
        }

        /// <summary>
        /// Posts the stored credentials and returns true only on 200 OK; every failure is logged
        /// and also reported through Logger.Message with LoginError.
        /// </summary>
        private async Task<bool> Login()
        {
            bool state = false;
            // When this holds, no request is sent: the method only waits until the semaphore is
            // free and reports success.
            if ((LastLogin - DateTime.UtcNow) >= new TimeSpan(0, 0, 10))
            {
                while (mySemaphore.CurrentCount == 0)
                {
                    Thread.Sleep(10);
                }
                state = true;
            }
            else
            {
                // Callers that got a 401 at the same time queue here, and each then sends its own
                // login, one after another.
                await mySemaphore.WaitAsync();

                // Empty credentials fail without any network call.
                if (string.IsNullOrEmpty(LoginRequest.Email) || string.IsNullOrEmpty(LoginRequest.Password))
                {
                    Logger.Log(LogInfo.LogLevel.Error, "DataSystemRestClient - RestClient - Login(): Benutzername/Passwort leer");
                    Logger.Message(MessageInfo.MessageType.LoginError);
                }
                else
                {
                    try
                    {
                        if (MyClient != null)
                        {
                            StringContent myContent = new StringContent(JsonConvert.SerializeObject(LoginRequest));
                            myContent.Headers.ContentType = new MediaTypeWithQualityHeaderValue("application/json");
                            // Uses MyClient directly rather than GetClient, because GetClient
                            // would wait on the semaphore this method already holds and never
                            // return.
                            HttpResponseMessage response = await MyClient.PostAsync("api/account/login", myContent);
                            switch (response.StatusCode)
                            {
                                case System.Net.HttpStatusCode.OK:
                                    state = true;
                                    // Recorded only on success.
                                    LastLogin = DateTime.UtcNow;
                                    break;

                                case System.Net.HttpStatusCode.Unauthorized:
                                    Logger.Log(LogInfo.LogLevel.Error, "DataSystemRestClient - RestClient - Login(): Nicht Authorisiert");
                                    Logger.Message(MessageInfo.MessageType.LoginError);
                                    break;

                                default:
                                    Logger.Log(LogInfo.LogLevel.Error, "DataSystemRestClient - RestClient - Login(): Fehler beim Login");
                                    Logger.Message(MessageInfo.MessageType.LoginError);
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(LogInfo.LogLevel.Error, "DataSystemRestClient - RestClient - Login(): Fehler bei myZALVAREN Login: " + ex.Message);
                        Logger.Message(MessageInfo.MessageType.LoginError);
                    }
                }

                // Reached on every path of this branch, because the try/catch above handles
                // exceptions from the login call.
                mySemaphore.Release();
            }

            return state;
        }

        /// <summary>
        /// Fills "{key}" placeholders in the path with the first value of the matching key and
        /// appends the other keys as a query string; e.g. "api/en/devices/{id}" with id=7 and
        /// page=2 gives "api/en/devices/7?page=2".
        /// </summary>
        private string GetPathWithIntegratedParameters(string additionalPath, NameValueCollection parameters)
        {
            if (parameters != null && parameters.Count > 0)
            {
                StringBuilder tempUri = new StringBuilder(additionalPath);
                StringBuilder tempUriParameter = new StringBuilder();
                for (int i = 0; i < parameters.Count; i++)
                {
                    string tempParameter = "{" + parameters.GetKey(i) + "}";
                    // Placeholders are searched for in the original path, not in the partly
                    // replaced one.
                    if (additionalPath.Contains(tempParameter))
                    {
                        tempUri = tempUri.Replace(tempParameter, parameters.GetValues(i)[0]);
                    }
                    else
                    {
                        // The first query parameter starts with "?", later ones with "&".
                        if (tempUriParameter.Length == 0)
                        {
                            tempUriParameter.Append("?");
                        }
                        else
                        {
                            tempUriParameter.Append("&");
                        }
                        tempUriParameter.Append(parameters.GetKey(i));
                        tempUriParameter.Append("=");
                        tempUriParameter.Append(parameters.GetValues(i)[0]);
                    }
                }
                return tempUri.ToString() + tempUriParameter.ToString();
            }
            else
            {
                // Null or empty parameters leave the path unchanged.
                return additionalPath;
            }

        }
    }
}
