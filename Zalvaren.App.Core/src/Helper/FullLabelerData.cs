using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zalvaren.App.Core.Helper
{
    /// <summary>
    /// Labeler data of the FullLabeler edition: the rebranding data plus the company colour and
    /// further devices that are listed although their manufacturer id does not match.
    /// </summary>
    [DataContract]
    public class FullLabelerData : PrivateLabelerData
    {
        [DataMember(Name = "CompanyColor")]
        public string CompanyColor { get; set; }

        [DataMember(Name = "AdditionalDevices")]
        public List<AdditionalDevice> AdditionalDevices { get; set; }
    }

    [DataContract]
    public class AdditionalDevice
    {
        [DataMember(Name = "DeviceName")]
        public string DeviceName { get; set; }

        [DataMember(Name = "ManufacturerId")]
        public ManufacturerIdPattern ManufacturerId { get; set; }
    }
}
