/*
 * Describes one product record returned for a serial number. It holds product, order and delivery
 * identifiers, and flags for whether DTM and SIL replacement files exist. It also nests the
 * product features, test data, grouped documents and certificates, which SerialNumberResponse
 * lists per serial number.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
    [ExcludeFromCodeCoverage]
    public class SerialNumberInfo
    {
        public string ProductName { get; set; }
        public int ProductId { get; set; }
        public int ProductFamilyId { get; set; }
        public string ModelCode { get; set; }
        public int OrderId { get; set; }
        public int OrderItemDetailId { get; set; }
        public int OrderLanguageId { get; set; }
        public string ProceedingNumber { get; set; }
        public string ProceedingNumberCaption { get; set; }
        public string Tag { get; set; }
        public DateTime DeliveryDate { get; set; }
        /// <summary>
        /// The delivery date is carried both as a DateTime and as a preformatted string; the two
        /// are set independently.
        /// </summary>
        public string DeliveryDateAsString { get; set; }
        public bool HasDtmFile { get; set; }
        /// <summary>
        /// Nullable, unlike the other integer ids in this record.
        /// </summary>
        public int? CustomerId { get; set; }
        public SerialNumberProductFeatures ProductFeatures { get; set; }
        public SerialNumberTestData TestData { get; set; }
        public string HardwareVersion { get; set; }
        public IEnumerable<SerialNumberDocumentContainer> Documents { get; set; }
        public IEnumerable<SerialNumberCertificate> Certificates { get; set; }
        
        public int MandatorId { get; set; }
        public int OrderItemId { get; set; }
        public bool HasSilReplacementFile { get; set; }
        public int SupplierId { get; set; }
        public string ElectronicId { get; set; }
        public string OrderCode { get; set; }
    }
}
