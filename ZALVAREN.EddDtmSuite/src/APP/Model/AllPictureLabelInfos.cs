using System.Collections.Generic;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// The label overlays of all device pictures, one PictureLabelInfos per picture.
    /// </summary>
    public class AllPictureLabelInfos
    {
        [XmlElement("PictureLabelInfos")]
        public List<PictureLabelInfos> Items { get; set; } = new List<PictureLabelInfos>();
    }
}
