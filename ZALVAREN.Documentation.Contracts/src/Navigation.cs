using System.Collections.Generic;

namespace ZALVAREN.Documentation.Contracts
{
    /// <summary>
    /// A documentation as handed to the report renderer: the device data rows, the pages and the
    /// pictures they refer to. It is written out with the XmlSerializer.
    /// </summary>
    public class Navigation
    {
        public List<ElementResult> DeviceData { get; set; } = new List<ElementResult>();

        public List<NavPage> Items { get; set; } = new List<NavPage>();

        public List<Picture> Pictures { get; set; } = new List<Picture>();

        /// <summary>
        /// File name the finished document is saved under; empty leaves the choice to the caller.
        /// </summary>
        public string DocumentFileName { get; set; }
    }
}
