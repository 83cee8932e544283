/*
 * An exception type that adds no state of its own and passes its message and optional inner
 * exception straight to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Framework.Http.Contract.Exceptions
{
    [Serializable]
    public class RequestBodyNotAllowedException : Exception
    {
        public RequestBodyNotAllowedException(string message)
            :base(message)
        {

        }

        public RequestBodyNotAllowedException(string message, Exception innerException)
            :base(message, innerException)
        {

        }

        /// <summary>
        /// Rebuilds the exception from serialized data through the base class, which goes with the
        /// Serializable attribute above.
        /// </summary>
        protected RequestBodyNotAllowedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
