// Stands in for the Android head's ChromeCustomTabsBrowser: a headless browser that follows the sign-in redirects until the app's callback address.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.OidcClient.Browser;

namespace JalvaVio.App.Host.Start
{
    public class HostBrowser : IBrowser
    {
        private static readonly HttpClient Http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = true });

        public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
        {
            var url = new Uri(options.StartUrl);
            for (var hop = 0; hop < 20; hop++)
            {
                if (url.AbsoluteUri.StartsWith(options.EndUrl, StringComparison.OrdinalIgnoreCase))
                    return new BrowserResult { ResultType = BrowserResultType.Success, Response = url.AbsoluteUri };

                HttpResponseMessage response;
                try
                {
                    response = await Http.GetAsync(url, cancellationToken).ConfigureAwait(false);
                }
                catch (HttpRequestException e)
                {
                    return new BrowserResult { ResultType = BrowserResultType.HttpError, Error = e.Message };
                }

                using (response)
                {
                    if (response.Headers.Location == null)
                        break;
                    url = new Uri(url, response.Headers.Location);
                }
            }

            // No one is there to sign in: the sign-in ends as cancelled by the user.
            return new BrowserResult { ResultType = BrowserResultType.UserCancel };
        }
    }
}
