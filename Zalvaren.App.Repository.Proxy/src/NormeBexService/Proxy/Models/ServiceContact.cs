/*
 * Service contact details: a phone number with its description, a hotline and an email address,
 * all as plain strings.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
    [ExcludeFromCodeCoverage]
    public class ServiceContact
    {
        public string ServicePhone { get; set; }
        public string ServicePhoneDescription { get; set; }
        public string ServiceHotline { get; set; }
        public string Email { get; set; }
    }
}
