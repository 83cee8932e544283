using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML
{
    /// <summary>
    /// An element of an FdtXmlDocument.
    /// </summary>
    public class FdtXmlElement
    {
        private readonly XmlElement element;
        private readonly XmlNamespaceManager namespaces;

        internal FdtXmlElement(XmlElement element, XmlNamespaceManager namespaces)
        {
            this.element = element;
            this.namespaces = namespaces;
        }

        /// <summary>
        /// The attribute's value; an empty string when the element has no such attribute.
        /// </summary>
        public string GetAttribute(string name)
        {
            return element.GetAttribute(name);
        }

        /// <summary>
        /// The elements the path selects, in document order; "Page" gives the child elements named
        /// Page.
        /// </summary>
        public FdtXmlElementList SelectElements(string xpath)
        {
            FdtXmlElementList list = new FdtXmlElementList();
            foreach (XmlNode node in element.SelectNodes(xpath, namespaces))
            {
                if (node is XmlElement child)
                    list.List.Add(new FdtXmlElement(child, namespaces));
            }
            return list;
        }
    }
}
