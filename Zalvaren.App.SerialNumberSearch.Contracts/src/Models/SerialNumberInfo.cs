using System;
using System.Collections.Generic;
using Tools.Service.Contract.SerialNumber;
using Zalvaren.App.SerialNumberSearch.Contracts.Enums;

namespace Zalvaren.App.SerialNumberSearch.Contracts.Models
{
    /// <summary>
    /// One delivered item of a serial number, with its documents, certificates and features.
    /// </summary>
    public class SerialNumberInfo
    {
        public int? CustomerId { get; set; }
        public DateTime DeliveryDate { get; set; }
        public string DeliveryDateAsString { get; set; }
        public string ElectronicId { get; set; }
        public bool HasDtmFile { get; set; }
        public bool HasSilReplacementFile { get; set; }
        public int MandatorId { get; set; }
        public string ModelCode { get; set; }
        public string OrderCode { get; set; }
        public int OrderId { get; set; }
        public int OrderItemDetailId { get; set; }
        public int OrderItemId { get; set; }
        public int OrderLanguageId { get; set; }
        public string ProceedingNumber { get; set; }
        public string ProceedingNumberCaption { get; set; }
        public int ProductFamilyId { get; set; }
        public int ProductId { get; set; }
        public string ProductName { get; set; }
        public int SupplierId { get; set; }
        public string Tag { get; set; }
        public string HardwareVersion { get; set; }
        public ToolsSerialNumberTestData TestData { get; set; }
        public List<ToolsSerialNumberCertificate> Certificates { get; set; }
        public ProductFeatures ProductFeatures { get; set; }
        public List<ToolsSerialNumberDocumentContainer> Documents { get; set; }
        public List<FlatDocument> FlatDocuments { get; set; }
        public string OrderTypeImage { get; set; }

        /// <summary>
        /// The product line whose name the product name holds, e.g. "SWING 61" gives Swing.
        /// </summary>
        public ProductTypeEnum ProductType
        {
            get
            {
                foreach (ProductTypeEnum type in Enum.GetValues(typeof(ProductTypeEnum)))
                {
                    if (type != ProductTypeEnum.Unknown &&
                        ProductName?.IndexOf(type.ToString(), StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        return type;
                    }
                }

                return ProductTypeEnum.Unknown;
            }
        }

        /// <summary>
        /// Whether the device may be proof tested under SIL; known only with the feature information
        /// (see SerialNumberInfoSwing).
        /// </summary>
        public virtual bool IsSil => false;

        /// <summary>
        /// Whether the device may be proof tested under WHG; known only with the feature information.
        /// </summary>
        public virtual bool IsWhg => false;
    }
}
