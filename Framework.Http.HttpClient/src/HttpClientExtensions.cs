/*
 * Translates the framework's own HTTP method enum into System.Net.Http method objects, which the
 * request service needs to build an HttpRequestMessage.
 */
using System;
using System.Net.Http;

namespace Framework.Http.HttpClient
{
    internal static class HttpClientExtensions
    {
        internal static HttpMethod Map(this Http.Contract.HttpMethod method)
        {
            switch (method)
            {
                case Http.Contract.HttpMethod.Get:
                    return HttpMethod.Get;
                case Http.Contract.HttpMethod.Put:
                    return HttpMethod.Put;
                case Http.Contract.HttpMethod.Post:
                    return HttpMethod.Post;
                case Http.Contract.HttpMethod.Delete:
                    return HttpMethod.Delete;
                // Only Get, Put, Post and Delete are mapped; any other value, including an
                // undefined integer cast to the enum, throws here before a request is built.
                default:
                    throw new NotSupportedException($"The HTTP Method: {method} is not supported");
            }
        }
    }
}
