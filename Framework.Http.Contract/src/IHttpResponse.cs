/*
 * One response from the HTTP service, giving its status, error text, content as a typed object,
 * string or stream, and headers. Dispose it after reading.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace Framework.Http.Contract
{
    /// <summary>
    /// A service's response; disposing it releases its content.
    /// </summary>
    public interface IHttpResponse : IDisposable
    {
        string Url { get; }

        int StatusCode { get; }

        /// <summary>
        /// Failing responses reach callers only inside HttpUnsuccessfulResponseException, because
        /// HttpService throws it when this is false.
        /// </summary>
        bool Ok { get; }

        string ErrorMessage { get; }

        Task<T> GetTypedContentAsync<T>();

        Task<string> GetStringContentAsync();

        Task<Stream> GetStreamContentAsync();

        Header[] GetContentHeaders();

        Header[] GetHeaders();
    }
}
