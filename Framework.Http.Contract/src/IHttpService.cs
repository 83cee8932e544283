using System.Threading.Tasks;

namespace Framework.Http.Contract
{
    /// <summary>
    /// Makes HTTP requests; an unsuccessful response raises <see cref="HttpUnsuccessfulResponseException"/>.
    /// </summary>
    public interface IHttpService
    {
        Task<IHttpResponse> GetAsync(string url);

        /// <param name="data">The body, serialized by the service; null sends no body.</param>
        Task<IHttpResponse> PostAsync(string url, object data);

        /// <param name="data">The body, serialized by the service; null sends no body.</param>
        Task<IHttpResponse> PutAsync(string url, object data);
    }
}
