using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// What the device screens (ZALVAREN.EddDtmSuite.APP) read of a page: its picture, its picture generator, the extra
    /// texts the page search finds it by, and a property without device context.
    /// </summary>
    public partial class Page
    {
        /// <summary>Name of the static picture shown with the page.</summary>
        [XmlAttribute]
        public string PictureId { get; set; }

        /// <summary>Name of the PagePictureFiles method that makes the page's picture.</summary>
        [XmlAttribute]
        public string PictureGenerator { get; set; }

        /// <summary>Texts the page search also finds the page by.</summary>
        [XmlArrayItem(typeof(SearchText))]
        public List<SearchText> SearchTextList = new List<SearchText>();

        /// <summary>
        /// The property without device context: a constant's value, a method's function name, a
        /// reference's variable; defaultReturn when the page does not have it.
        /// </summary>
        public object GetPropertyValue(string name, object defaultReturn)
        {
            ElementProperty property = this.PropertyList.GetItemByName(name);
            if (property is ElementPropertyConst)
            {
                return property.GetValue(null, null, null, "", 0, null) ?? defaultReturn;
            }
            if (property is ElementPropertyMethod)
            {
                return ((ElementPropertyMethod) property).Function;
            }
            if (property is ElementPropertyReference)
            {
                return ((ElementPropertyReference) property).VariableReference;
            }
            return defaultReturn;
        }
    }

    /// <summary>A search text of a page, shown only when its visibility function (if any) says so.</summary>
    public class SearchText
    {
        /// <summary>Dictionary id of the text.</summary>
        [XmlAttribute]
        public string TextId { get; set; }

        /// <summary>Name of the device method that tells whether the text is offered.</summary>
        [XmlAttribute]
        public string VisibleFunction { get; set; }
    }
}
