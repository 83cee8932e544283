/*
 * Maps text ids to strings loaded from XML through IXmlSerializable; only reading is supported.
 * ReadXml walks the child elements of the collection element and hands each one to ReadItem, and
 * GetText returns null for an unknown id.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.Text
{
    public class TextCollection : Dictionary<string, string>, System.Xml.Serialization.IXmlSerializable
    {
        public TextCollection()
        {
        }

        #region IXmlSerializable

        public XmlSchema GetSchema()
        {
            return null;
        }

        public string GetText( string id )
        {
            if( ContainsKey( id ))
            {
                return this[id];
            }

            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // An empty collection element has no end tag to consume, so it is only stepped over
            // and the collection stays empty.
            bool isEmpty = reader.IsEmptyElement;
            reader.Read();
            if (isEmpty)
                return ;

            try
            {
                while( reader.NodeType != XmlNodeType.EndElement )
                {
                    ReadItem( reader );
                    // MoveToContent skips whitespace, comments and processing instructions, so the
                    // loop test sees either the next item element or the closing tag.
                    reader.MoveToContent();
                }
            }
            finally
            {
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Reads one element: its Id attribute becomes the key and its text content the value. For a
        /// duplicate Id the first text is kept. Any exception is swallowed.
        /// </summary>
        private void ReadItem( XmlReader reader )
        {
            try
            {
                string id = reader.GetAttribute("Id");
                // Read steps from the item's start tag into its content, and ReadEndElement then
                // leaves the item so the outer loop starts at the next sibling.
                reader.Read();
                string text = reader.ReadContentAsString();
                TryAdd( id, text );
                reader.ReadEndElement();
            }
            catch
            {
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            throw new NotSupportedException();
        }

        #endregion IXmlSerializable

    }
}
