/*
 * Holds the single sign-in key read from the identity service's create response.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.IdentityService.Proxy.Models
{
    [ExcludeFromCodeCoverage]
    public class CreateSingleSignInKeyResponse
    {
        public Guid SingleSignInKey { get; set; }
    }
}
