using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML
{
    /// <summary>
    /// An XML document read from text. In paths the prefix "x" names the namespace of the root
    /// element, so FDT documents with a default namespace can be searched as "x:FDT/x:...".
    /// </summary>
    public class FdtXmlDocument
    {
        private readonly XmlDocument document = new XmlDocument();
        private readonly XmlNamespaceManager namespaces;

        public FdtXmlDocument(string xml)
        {
            document.LoadXml(xml);
            namespaces = new XmlNamespaceManager(document.NameTable);
            namespaces.AddNamespace("x", document.DocumentElement?.NamespaceURI ?? string.Empty);
        }

        /// <summary>
        /// The first element the path selects, or null.
        /// </summary>
        public FdtXmlElement SelectSingleElement(string xpath)
        {
            XmlElement element = document.SelectSingleNode(xpath, namespaces) as XmlElement;
            return element == null ? null : new FdtXmlElement(element, namespaces);
        }
    }
}
