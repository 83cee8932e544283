/*
 * Raised with the OIDC client's error text when LoginAsync gets a failed login result.
 */
using System;

namespace Zalvaren.App.Core.AuthenticationProvider
{
    public class OidcLoginException : Exception
    {
        public OidcLoginException(string message)
            : base(message)
        {
        }
    }
}
