/*
 * An exception type with no extra members, which passes a message and an optional inner exception
 * through to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Framework.Http.Contract.Exceptions
{
    [Serializable]
    public class UrlProviderException : Exception
    {
        public UrlProviderException(string message)
            :base(message)
        {

        }

        public UrlProviderException(string message, Exception innerException)
            :base(message, innerException)
        {

        }

        /// <summary>
        /// Used when deserializing; all stored state is restored by the base constructor.
        /// </summary>
        protected UrlProviderException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
