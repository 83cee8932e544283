using System;
using System.Runtime.Serialization;

namespace Framework.Http.Contract.Exceptions
{
    /// <summary>
    /// Thrown when multiple headers with the same key are added to a request
    /// </summary>
    [Serializable]
    public class DuplicateRequestHeaderException : Exception
    {
        public DuplicateRequestHeaderException(string message)
            :base(message)
        {

        }

        /// <summary>
        /// Use this overload to keep the error that revealed the duplicate key as InnerException.
        /// </summary>
        public DuplicateRequestHeaderException(string message, Exception innerException)
            :base(message, innerException)
        {

        }

        /// <summary>
        /// Needed by [Serializable]; the base restores message and inner exception.
        /// </summary>
        protected DuplicateRequestHeaderException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
