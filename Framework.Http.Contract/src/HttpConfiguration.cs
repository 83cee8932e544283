/*
 * Holds the body media type and the headers for each request. The constructor copies the headers,
 * treating null as none, and rejects a key that appears twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework.Http.Contract.Exceptions;

namespace Framework.Http.Contract
{
    /// <summary>
    /// Media type of request bodies and headers sent with every request.
    /// </summary>
    public class HttpConfiguration
    {
        public HttpConfiguration(string mediaType, IEnumerable<Header> requestHeaders)
        {
            RequestHeaders = (requestHeaders ?? Enumerable.Empty<Header>()).ToArray();
            // Keys are grouped ignoring case, so "Accept" and "accept" count as the same header
            // and raise DuplicateRequestHeaderException.
            var duplicateKey = RequestHeaders.GroupBy(h => h.Key, StringComparer.OrdinalIgnoreCase)
                .FirstOrDefault(g => g.Count() > 1)?.Key;
            if (duplicateKey != null)
            {
                throw new DuplicateRequestHeaderException($"The request header {duplicateKey} is given more than once.");
            }

            MediaType = mediaType;
        }

        public string MediaType { get; }

        public IReadOnlyList<Header> RequestHeaders { get; }
    }
}
