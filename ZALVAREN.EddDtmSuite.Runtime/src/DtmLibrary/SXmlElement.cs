/*
 * Builds an XML fragment as a string. AddAttribute extends the opening tag, and AddElement appends
 * child lines to a body. The XML property closes the fragment when it is read. Because the text is
 * put together on read, attributes and children can be added in any order before XML is read.
 */
using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public class SXmlElement
    {
        private String name;
        private String xmlHdr;
        private String xmlElm;
        private int length;

        public SXmlElement(String name)
        {
            this.name = name;
            this.xmlHdr = "<" + name;
            this.xmlElm = "";
            this.length = 0;
        }

        /// <summary>
        /// Attributes appear in the order of the calls, and the content is inserted as given.
        /// </summary>
        public void AddAttribute(String name, String content)
        {
            this.xmlHdr = this.xmlHdr + " " + name + "=\"" + content + "\"";
        }

        public void AddElement(String xml)
        {
            this.xmlElm = this.xmlElm + xml + "\r\n";
            // Length counts the children added, not characters.
            this.length += 1;
        }

        public void AddElement(SXmlElement xml)
        {
            // Copies the child's XML text as it is at the time of the call; later changes to the
            // child do not show up here.
            this.xmlElm = this.xmlElm + xml.XML + "\r\n";
            this.length += 1;
        }

        public int Length
        {
            get { return this.length; }
        }
        
        /// <summary>
        /// XML-Liste
        /// </summary>
        public String XML
        {
            get {
                // With no children the result is self-closing, for example <Item a="1"/>.
                // Otherwise each child sits on its own CRLF-terminated line before </name>.
                if (this.xmlElm == "")
                {
                    return this.xmlHdr + "/>";
                }
                else
                {
                    return this.xmlHdr + ">\r\n" + this.xmlElm + "</" + this.name + ">";
                }
            }
        }
    }
}
