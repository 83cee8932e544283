/*
 * Exception that carries only a caller-supplied message, passed on to the base Exception.
 */
using System;

namespace Zalvaren.App.Core.AuthenticationProvider
{
    public class OidcRefreshExeption : Exception
    {
        public OidcRefreshExeption(string message)
            : base(message)
        {
        }
    }
}
