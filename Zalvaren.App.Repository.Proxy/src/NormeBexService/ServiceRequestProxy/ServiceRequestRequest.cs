using System.ComponentModel.DataAnnotations;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.ServiceRequestProxy
{
    /// <summary>
    /// Sent as multipart form fields; Required marks the fields that must be present for validation
    /// to pass.
    /// </summary>
    public class ServiceRequestRequest
    {
        /// <summary>
        ///     Datetime as string of service request in current timezone
        /// </summary>
        [Required]
        public string ServiceRequestDateTimeAsString { get; set; }

        /// <summary>
        ///     Customer mail
        /// </summary>
        [Required]
        public string CustomerMailAddress { get; set; }

        /// <summary>
        ///     Supporting phone number
        /// </summary>
        [Required]
        public string CustomerPhoneNumber { get; set; }

        /// <summary>
        ///     Zalvaren serial number related to the service request
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        ///     Message of the customer
        /// </summary>
        [Required]
        public string Message { get; set; }

        /// <summary>
        ///     Additional mobile device information
        /// </summary>
        public string MobileDeviceInfos { get; set; }

        /// <summary>
        ///     Country code
        /// </summary>
        [Required]
        public string CountryCode { get; set; }

        /// <summary>
        ///     Language Code
        /// </summary>
        [Required]
        public string LanguageCode { get; set; }
    }
}
