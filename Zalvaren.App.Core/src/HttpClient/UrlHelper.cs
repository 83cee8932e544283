/*
 * Appends URL-escaped key/value pairs to a URI's query string, keeping any query it already has.
 */
namespace Zalvaren.App.Core.HttpClient
{
    using System;
    using System.Collections.Generic;

    public class UrlHelper
    {
        #region Methods
        /// <summary>The build get url.</summary>
        /// <param name="url">The url.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>The builded <see cref="Uri"/>.</returns>
        public static Uri BuildGetUrl(Uri url, Dictionary<string, string> parameter)
        {
            var uriBuilder = new UriBuilder(url);
            // parameter must not be null; an empty dictionary returns the URL unchanged.
            foreach (KeyValuePair<string, string> p in parameter)
            {
                // A null value becomes empty, giving "key=".
                var parameterString = string.Format("{0}={1}", Uri.EscapeDataString(p.Key), Uri.EscapeDataString(p.Value ?? string.Empty));
                // Query includes its leading '?', which Substring(1) drops before appending;
                // "?a=1" plus b=2 gives "a=1&b=2".
                if (uriBuilder.Query != null && uriBuilder.Query.Length > 1)
                {
                    uriBuilder.Query = uriBuilder.Query.Substring(1) + "&" + parameterString;
                }
                else
                {
                    uriBuilder.Query = parameterString;
                }
            }

            return uriBuilder.Uri;
        }
        #endregion
    }
}
