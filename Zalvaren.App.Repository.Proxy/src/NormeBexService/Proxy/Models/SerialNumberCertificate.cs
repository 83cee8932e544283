/*
 * Describes one certificate for a serial number by its id, type and language ISO code.
 */
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
    [ExcludeFromCodeCoverage]
    public class SerialNumberCertificate
    {
        public string CertificateId { get; set; }
        public string CertificateType { get; set; }
        public string CertificateLanguageIso { get; set; }
    }
}
