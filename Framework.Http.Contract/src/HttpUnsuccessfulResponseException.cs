using System;
using System.Runtime.Serialization;

namespace Framework.Http.Contract
{
    /// <summary>
    /// Thrown when a service responds with
    /// a status code indicating an unsuccessful request.
    /// </summary>
    [Serializable]
    public class HttpUnsuccessfulResponseException : Exception
    {
        /// <param name="httpResponse">
        /// Service response
        /// </param>
        public HttpUnsuccessfulResponseException(IHttpResponse httpResponse)
            : base(httpResponse.ErrorMessage)
        {
            // httpResponse must not be null: its ErrorMessage is read for the base message first.
            HttpResponse = httpResponse;
            // The status code is stored as its own value, set once here.
            StatusCode = httpResponse.StatusCode;
        }

        protected HttpUnsuccessfulResponseException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public IHttpResponse HttpResponse { get; }

        public int StatusCode { get; }
    }
}
