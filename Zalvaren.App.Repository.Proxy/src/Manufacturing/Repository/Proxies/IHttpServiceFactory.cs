/*
 * Supplies an IHttpService and a raw HttpClient to proxy code.
 */
using System.Net.Http;
using Framework.Http.Contract;

namespace Manufacturing.Repository.Proxies
{
    public interface IHttpServiceFactory
    {
        IHttpService GetHttpService();
        HttpClient GetHttpClient();
    }
}
