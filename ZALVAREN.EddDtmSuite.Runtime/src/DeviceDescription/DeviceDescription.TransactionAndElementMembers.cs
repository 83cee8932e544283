using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// Members of the device description the device model (ZALVAREN.EddDtmSuite) sets when it adds transactions and
    /// page elements of its own.
    /// </summary>
    public partial class VvoTransaction
    {
        [XmlAttribute]
        public string Protocol { get; set; }
    }

    public partial class TransactionContent
    {
        [XmlAttribute]
        public int Version { get; set; }
    }

    public partial class PageElement
    {
        public bool Editable { get; set; } = true;

        public int Format { get; set; }
    }

    public static class PageElementListExtensions
    {
        public static PageElement GetItemByName(this List<PageElement> elements, string id)
        {
            return elements.FirstOrDefault(e => e != null && e.ID == id);
        }
    }
}
