/*
 * Asks the exception's HttpResponse for its content typed as ErrorMessageResponse and hands back
 * that task without awaiting it, so callers await it themselves.
 */
using System.Threading.Tasks;
using Framework.Http.Contract;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;

namespace Zalvaren.App.View.Core.Shared
{
    internal static class ErrorMessageResponseHandler
    {
        public static Task<ErrorMessageResponse> ReadErrorMessageResponseAsync(
            HttpUnsuccessfulResponseException exception)
            => exception.HttpResponse.GetTypedContentAsync<ErrorMessageResponse>();
    }
}
