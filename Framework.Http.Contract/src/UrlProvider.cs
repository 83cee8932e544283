/*
 * Builds request URLs. SetServiceUrl must be called before Create, which joins the stored base
 * with a relative path. The returned builder fills "{name}" placeholders and collects query pairs.
 * Build rejects any placeholder left unfilled, then appends the query. Each value is written in
 * the invariant culture and escaped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Framework.Common.Assertion;
using Framework.Common.Logging.Contract;
using Framework.Http.Contract.Exceptions;

namespace Framework.Http.Contract
{
    /// <summary>
    /// Joins the service URL and a relative path, fills the path parameters and appends the query,
    /// every value escaped and written in the invariant culture (dates as ISO 8601).
    /// </summary>
    public class UrlProvider : IUrlProvider
    {
        private readonly ILogger<UrlProvider> _logger;
        /// <summary>
        /// Null until SetServiceUrl succeeds; Create refuses to work while it is null.
        /// </summary>
        private string _serviceUrl;

        public UrlProvider(ILogger<UrlProvider> logger)
        {
            Assert.NotNull(nameof(logger), logger);
            _logger = logger;
        }

        public void SetServiceUrl(string serviceUrl)
        {
            // Only absolute URLs pass. A relative path or any text that does not parse fails here,
            // and the old value is kept.
            if (!Uri.TryCreate(serviceUrl, UriKind.Absolute, out _))
            {
                throw new UrlProviderException($"The service url \"{serviceUrl}\" is not an absolute url.");
            }

            // A trailing slash is trimmed here and leading slashes of the relative path in Create,
            // so exactly one slash joins them, whichever side had one.
            _serviceUrl = serviceUrl.TrimEnd('/');
        }

        public IUrlBuilder Create(string relativePath)
        {
            if (_serviceUrl == null)
            {
                throw new UrlProviderException("No service url is set.");
            }

            Assert.NotNull(nameof(relativePath), relativePath);
            return new UrlBuilder(_logger, _serviceUrl + "/" + relativePath.TrimStart('/'));
        }

        private class UrlBuilder : IUrlBuilder
        {
            private readonly ILogger _logger;
            private readonly List<string> _query = new List<string>();
            private string _url;

            public UrlBuilder(ILogger logger, string url)
            {
                _logger = logger;
                _url = url;
            }

            public IUrlBuilder AddPathParameter(string name, object value)
            {
                var placeholder = "{" + name + "}";
                // A name with no placeholder in the path throws rather than being ignored, so a
                // misspelt name fails at once.
                if (!_url.Contains(placeholder))
                {
                    throw new UrlProviderException($"The url {_url} has no path parameter {name}.");
                }

                // Replace fills every occurrence of the placeholder. Values are escaped, so braces
                // in a value become %7B and %7D and cannot look like a placeholder to Build.
                _url = _url.Replace(placeholder, Format(value));
                return this;
            }

            public IUrlBuilder AddQueryParameter(string name, object value)
            {
                // A null value is skipped altogether, so optional filters can be passed without
                // checks. Pairs keep the order in which they were added.
                if (value != null)
                {
                    _query.Add(Uri.EscapeDataString(name) + "=" + Format(value));
                }

                return this;
            }

            public string Build()
            {
                // Matches a leftover "{...}" that contains no slash or closing brace, e.g. "{id}"
                // when AddPathParameter("id", …) was never called.
                var missing = Regex.Match(_url, "{[^}/]*}");
                if (missing.Success)
                {
                    throw new UrlProviderException($"The path parameter {missing.Value} of url {_url} is not given.");
                }

                // "?" is added only when at least one pair exists; pairs are joined with "&".
                var url = _query.Any() ? _url + "?" + string.Join("&", _query) : _url;
                _logger.Verbose("Built url {Url}", url);
                return url;
            }

            private static string Format(object value)
            {
                string text;
                switch (value)
                {
                    case null:
                        text = string.Empty;
                        break;
                    case DateTime dateTime:
                        // Dates use the round-trip "o" form, e.g. 2.5 hours after midnight becomes
                        // "…T02:30:00.0000000". Its colons are then escaped as %3A.
                        text = dateTime.ToString("o", CultureInfo.InvariantCulture);
                        break;
                    case IFormattable formattable:
                        // Numbers ignore the device culture, so 1.5 stays "1.5" and is never
                        // "1,5".
                        text = formattable.ToString(null, CultureInfo.InvariantCulture);
                        break;
                    default:
                        text = value.ToString();
                        break;
                }

                // Each value is escaped as a data string, so "/", "?", "&" and spaces cannot
                // change the URL's structure.
                return Uri.EscapeDataString(text);
            }
        }
    }
}
