/*
 * Identifies one certificate of a serial number by id, type and language ISO code.
 */
namespace Tools.Service.Contract.SerialNumber
{
    public class ToolsSerialNumberCertificate
    {
        public string CertificateId { get; set; }
        public string CertificateType { get; set; }
        public string CertificateLanguageIso { get; set; }
    }
}
