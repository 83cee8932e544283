/*
 * Declares message categories: one for progress and three for kinds of error.
 */
using System;

namespace DataSystemWebConnector
{
    public class MessageInfo
    {
        public enum MessageType
        {
            Progress,
            LoginError,
            NetworkError,
            ServerError,
        }
    }
}
