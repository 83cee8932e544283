// Stands in for the Android head's HTTP client plugin (IHttpClient): JSON requests over System.Net.Http with a session cookie jar.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Zalvaren.App.Core.Extensions;
using Zalvaren.App.Core.HttpClient;

namespace JalvaVio.App.Host.Start
{
    public class HostHttpClient : IHttpClient
    {
        private const string JsonMediaType = "application/json";
        private CookieContainer _cookieContainer = new CookieContainer();

        public async Task<T> GetAsync<T>(Uri url, Dictionary<string, string> parameter = null) where T : new()
        {
            return await SendAsync<T>(HttpMethod.Get, UrlHelper.BuildGetUrl(url, parameter ?? new Dictionary<string, string>()), null);
        }

        public async Task<T> PostAsync<T>(Uri url, Dictionary<string, string> parameter = null, object postBodyObject = null) where T : new()
        {
            return await SendAsync<T>(HttpMethod.Post, UrlHelper.BuildGetUrl(url, parameter ?? new Dictionary<string, string>()), postBodyObject);
        }

        public void DeleteSession()
        {
            _cookieContainer = new CookieContainer();
        }

        private async Task<T> SendAsync<T>(HttpMethod method, Uri url, object body)
        {
            using (var client = new System.Net.Http.HttpClient(new HttpClientHandler { CookieContainer = _cookieContainer }) { Timeout = TimeSpan.FromSeconds(12) })
            using (var request = new HttpRequestMessage(method, url))
            {
                request.Headers.Accept.ParseAdd(JsonMediaType);
                if (body != null)
                {
                    request.Content = new StringContent(body.SerializeJson(), Encoding.UTF8, JsonMediaType);
                }

                try
                {
                    using (var response = await client.SendAsync(request))
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        return string.IsNullOrEmpty(content) ? default(T) : content.DeserializeJson<T>();
                    }
                }
                catch (Exception exception)
                {
                    Console.Error.WriteLine(exception.Message);
                    return default(T);
                }
            }
        }
    }
}
