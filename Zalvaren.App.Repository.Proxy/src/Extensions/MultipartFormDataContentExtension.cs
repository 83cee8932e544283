/*
 * Flattens an object's public properties into text parts of a multipart form. Build walks the
 * properties recursively, joins nested names with dots and collects each leaf as a string in a
 * dictionary. The extension method then adds every non-null entry as a StringContent named by its
 * path.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using Framework.Common.Assertion;

namespace Zalvaren.App.Repository.Proxy.Extensions
{
    public static class MultipartFormDataContentExtension
    {
        /// <summary>
        /// Returns the same instance it was given, so calls can be chained.
        /// </summary>
        public static MultipartFormDataContent ConvertToMultipartFormDataStringContent<T>(this T request, MultipartFormDataContent multipartFormDataContent)
        {
            Assert.NotNull(nameof(multipartFormDataContent), multipartFormDataContent);
            
            var stringContent = new Dictionary<string, string>();
            Build(request, stringContent, "");

            foreach (var keyValuePair in stringContent)
            {
                // Null leaves are skipped, so they are not sent as empty parts.
                if(keyValuePair.Value == null) continue;
                multipartFormDataContent.Add(new StringContent(keyValuePair.Value), keyValuePair.Key);
            }

            return multipartFormDataContent;
        }
        
        private static void Build(object request, IDictionary<string,string> stringContent, string parentObjectName)
        {
            if (request == null) return;
            var requestType = request.GetType();
            foreach (var childProperty in requestType.GetProperties())
            {
                var propertyValue = childProperty.GetValue(request, null);
                // A property counts as a nested object when its type comes from the same assembly
                // as the current object's runtime type and is not an enum. Anything else, such as
                // string or int, is a leaf.
                if (childProperty.PropertyType.Assembly == requestType.Assembly && !childProperty.PropertyType.IsEnum)
                {
                    var newParentName = childProperty.Name;
                    if (!string.IsNullOrWhiteSpace(parentObjectName))
                    {
                        newParentName = parentObjectName + "." + newParentName;
                    }
                    // For example, a request whose Address property holds Street "X" yields the
                    // key "Address.Street". A null Address adds no keys at all.
                    Build(propertyValue, stringContent, newParentName);
                }
                else
                {
                    var currentPropertyName = childProperty.Name;
                    if (!string.IsNullOrWhiteSpace(parentObjectName))
                    {
                        currentPropertyName = parentObjectName + "." + currentPropertyName;
                    }
                    stringContent.Add(currentPropertyName, propertyValue?.ToString());
                }
            }
        }
    }
}
