/*
 * Downloads a configuration file over HTTP/1.1 and returns its body bytes, together with the file
 * name taken from the Content-Disposition header. The request carries any cookies the app's
 * web-view cookie manager holds for the URL's host. The request runs outside the try block, so a
 * failed call propagates to the caller. Only failures while reading the headers or the body are
 * turned into an empty array.
 */
using System;
using System.IO;
using System.Linq;
using Android.Webkit;
using Org.Apache.Http;
using Org.Apache.Http.Client.Methods;
using Org.Apache.Http.Impl.Client;

namespace JalvaVio.App.Droid.Plugins
{
    public class ConfigurationFileLoader : Zalvaren.App.Core.CrossPlatformPlugins.IConfigurationFileLoader
    {
        public byte[] LoadConfigurationFile(string url, out string fileName)
        {
            fileName = null;
            DefaultHttpClient httpClient = new DefaultHttpClient();
            httpClient.Params.SetParameter("http.protocol.version", HttpVersion.Http11);
            var httpRequest = new HttpGet(url);
            // Cookies are looked up by host name only, and the lookup yields null when
            // CookieManager.Instance is null.
            string cookies = GetCookieFromAppCookieManager(url);
            httpRequest.AddHeader("Cookie", cookies);
            IHttpResponse httpResponse = httpClient.Execute(httpRequest);

            try
            {
                Stream contentStream = httpResponse.Entity.Content;
                var contentDisposition = httpResponse.GetFirstHeader("Content-Disposition");
                var contentDispositionElements = contentDisposition.GetElements();
                // Takes the filename parameter of the first header element; a missing header or
                // parameter throws here, which ends in the empty-array return with fileName still
                // null.
                fileName = contentDispositionElements[0].GetParameterByName("filename").Value;

                return ReadFully(contentStream);
            }
            catch (Exception)
            {
                return new byte[0];
            }
        }

        private static byte[] ReadFully(Stream input)
        {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }

                return ms.ToArray();
            }
        }

        private static string GetCookieFromAppCookieManager(string url)
        {
            var cookieManager = CookieManager.Instance;
            if (cookieManager == null)
                return null;
            var uri = new Java.Net.URL(url);
            return cookieManager.GetCookie(uri.Host);
        }
    }
}
