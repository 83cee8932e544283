/*
 * Holds the elements that FdtXmlElement.SelectElements collects and lets callers enumerate them
 * directly, since both enumerators hand out the List property's own enumerator.
 */
using System.Collections;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML
{
    /// <summary>
    /// The elements selected from an FdtXmlElement.
    /// </summary>
    public class FdtXmlElementList : IEnumerable<FdtXmlElement>
    {
        public List<FdtXmlElement> List { get; } = new List<FdtXmlElement>();

        public IEnumerator<FdtXmlElement> GetEnumerator()
        {
            return List.GetEnumerator();
        }

        /// <summary>
        /// The non-generic form defers to the generic one, so foreach through either interface
        /// walks List in the order the elements were added.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
